/*
 * Tracks live enemies through the static EnemyBirth and EnemyDeath events and decides when the
 * next wave comes. When the list empties and no wave object is active, it either starts the level
 * switch (if levelIsWon) or schedules CreateNewEnemyWave after enemyWaveInterval. Each new wave
 * also starts a timer for the wave's waveTime. The timer is paused by subtracting the elapsed time
 * and resumed with the remainder, so the next wave can arrive before the enemies are cleared.
 * CancelInvoke clears every pending invoke on this component, so the interval call and the timer
 * call never both stay pending.
 */
using System.Collections.Generic;
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class EnemyManager : TTBehaviour
    {
        public List<GameObject> activeEnemies = new List<GameObject>();

        public GameObject lastEnemyKilled;

        public bool levelIsWon = false;

        public float enemyWaveInterval = 1f;

        public float nextWaveTime = 0;

        /// <summary>
        /// Set by OnRunStart so that the first wave of a new run is always firstWavePrefab.
        /// </summary>
        bool newGame = false;

        /// <summary>
        /// The events are static, so OnDestroy must unsubscribe. Otherwise the destroyed manager
        /// would keep receiving them.
        /// </summary>
        void Start()
        {
            EnemyCollideBehaviour.EnemyDeath += EnemyCollideBehaviour_EnemyDeath;
            EnemyWave.EnemyBirth += EnemyWave_EnemyBirth;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EnemyCollideBehaviour.EnemyDeath -= EnemyCollideBehaviour_EnemyDeath;
            EnemyWave.EnemyBirth -= EnemyWave_EnemyBirth;
        }

        float waveStartTime;

        float remainingTimeInWave;

        void EnemyWave_EnemyBirth(GameObject obj)
        {
            activeEnemies.Add(obj);
        }

        void EnemyCollideBehaviour_EnemyDeath(GameObject obj)
        {
            activeEnemies.Remove(obj);

            // A death can complete the board, so the win/next-wave check runs right away.
            UpdateEnemies();
        }

        void Update()
        {
        }

        void UpdateEnemies()
        {
            if (!IsPlaying()) return;

           // While the spawned wave object is still active, nothing is scheduled here; the wave
           // timer alone brings the next wave.
           if (activeWave != null)
            {
                if (activeWave.activeSelf)
                {
                    return;
                }
            }

            if (activeEnemies.Count <= 0)
            {
                if (levelIsWon)
                {
                    levelIsWon = false;
                    gameFlow.StartSwitchLevel();
                }
                else
                {
                    // Invoke looks the method up by its name string, so renaming
                    // CreateNewEnemyWave would make this call fail without a compile error.
                    Invoke("CreateNewEnemyWave", enemyWaveInterval);
                }
            }
        }

        public GameObject activeWave;

        public GameObject firstWavePrefab;

        void CreateNewEnemyWave()
        {
            // Drops both the interval call and the running wave timer, so one wave creation cannot
            // be followed by a second pending one.
            CancelInvoke();
            var wavePrefab = dataHolder.currentLevel.GetNewEnemyWavePrefab();
            var retries = 0;
            if (wavePrefab == null)
            {
                Debug.LogError("CreateNewEnemyWave - wave missing from level");
            }
            // Asks the level up to 10 more times. If all attempts return null, it falls back to
            // firstWavePrefab.
            while (wavePrefab == null && retries < 10)
            {
                retries ++;
                wavePrefab = dataHolder.currentLevel.GetNewEnemyWavePrefab();

            }

            if (wavePrefab == null)
            {
                wavePrefab = firstWavePrefab;
            }

            Debug.Log(wavePrefab);
            // Applied after the lookup, so a new run always starts with firstWavePrefab whatever
            // the level returned.
            if(newGame)
            {
                wavePrefab = firstWavePrefab;
                newGame = false;
            }

           var go =  SimplePool.Spawn(wavePrefab, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(null);
            go.GetComponent<EnemyWave>().InitiateWave();
            activeWave = go;
            waveStartTime = Time.time;
            // The full wave time is the budget for the timer. For example, waveTime 30 paused 12
            // seconds in leaves 18, and the resume schedules the next wave 18 seconds later.
            remainingTimeInWave = go.GetComponent<EnemyWave>().waveTime;

            SetWaveTimer();
        }

        /// <summary>
        /// Restarts the stretch that the next PauseWaveTimer measures, so a second pause within one
        /// wave does not count the first stretch again.
        /// </summary>
        public void SetWaveTimer()
        {
            waveStartTime = Time.time;
            Invoke("CreateNewEnemyWave", remainingTimeInWave);
        }

        /// <summary>
        /// Subtracts the time since the last SetWaveTimer from the remaining budget, then cancels
        /// every pending invoke, including a pending interval call.
        /// </summary>
        public void PauseWaveTimer()
        {
            remainingTimeInWave = remainingTimeInWave - (Time.time - waveStartTime);

            CancelInvoke();
        }

        public override void OnRunEnter()
        {
            levelIsWon = false;
        }

        public override void OnRunExit()
        {
           
        }

        public override void OnRunStart()
        {
            newGame = true;
            UpdateEnemies();
        }

        public override void OnRunEnd()
        {
            PauseWaveTimer();
           
        }

        public override void OnRunPause()
        {
            PauseWaveTimer();
        }

        /// <summary>
        /// Rechecks for an empty board and then restarts the wave timer with the remaining time.
        /// </summary>
        public override void OnRunResume()
        {
            UpdateEnemies();
            SetWaveTimer();
        }

        public override void OnRunContinue()
        {
            UpdateEnemies();
            SetWaveTimer();
        }

        /// <summary>
        /// Cancels without saving the remaining time, so nothing resumes on its own after a loss.
        /// </summary>
        public override void OnRunLose()
        {
            CancelInvoke();
        }

        public override void OnRunStartSwitchLevel()
        {
            PauseWaveTimer();
        }

        public override void OnRunEndSwitchLevel()
        {
            // Clears the win flag before the check so the new level schedules a wave instead of
            // switching again.
            levelIsWon = false;
            UpdateEnemies();
            SetWaveTimer();
        }
    }
}
