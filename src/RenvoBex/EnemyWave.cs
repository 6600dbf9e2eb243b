using System;
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    /// <summary>
    /// A pooled group of spawn points. Each point spawns its enemy when its time comes; after the
    /// last one the wave returns itself to the pool, which lets EnemyManager start the next wave.
    /// </summary>
    public class EnemyWave : MonoBehaviour
    {
        public static event Action<GameObject> EnemyBirth = delegate { };

        public float waveTime = 10f;

        int pointsLeft;

        public void InitiateWave()
        {
            EnemySpawnPoint[] points = GetComponentsInChildren<EnemySpawnPoint>();
            pointsLeft = points.Length;
            foreach (EnemySpawnPoint point in points)
                point.InitiateSpawn();
        }

        public void CreateEnemy(EnemySpawnPoint point)
        {
            Quaternion rotation = point.transform.rotation;
            if (point.startingRotationMode == EnemySpawnPoint.StartingRotationMode.Random)
            {
                rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
            }
            else if (point.startingRotationMode == EnemySpawnPoint.StartingRotationMode.TowardsPlayer)
            {
                // Enemies face along their up vector.
                rotation = Quaternion.FromToRotation(Vector3.up, TTBehaviour.playerState.spinner.transform.position - point.transform.position);
            }

            GameObject enemy = SimplePool.Spawn(point.enemyPrefab, point.transform.position, rotation);
            enemy.transform.SetParent(null);
            EnemyBirth(enemy);

            pointsLeft--;
            if (pointsLeft <= 0)
                SimplePool.Despawn(gameObject);
        }
    }
}
