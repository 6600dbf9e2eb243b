/*
 * Runs a one-shot, pausable countdown that asks the parent EnemyWave to create an enemy for this
 * point. InitiateSpawn starts the countdown at time seconds. Pause subtracts the elapsed time and
 * cancels; resume invokes again with what is left. A timeLeft of zero or less marks the point as
 * done, and both pause and resume then do nothing.
 */
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class EnemySpawnPoint : TTBehaviour
    {
        public GameObject enemyPrefab;
        public float time;

        /// <summary>
        /// Remaining delay before spawning. It is set to 0 once CreateEnemy has run.
        /// </summary>
        float timeLeft;

        float timeInvokeStarted;

        public enum StartingRotationMode { Random, TowardsPlayer, SpawnPointRotation};

        public StartingRotationMode startingRotationMode = StartingRotationMode.Random;

        /// <summary>
        /// Cancels any pending spawn first, so calling this again restarts the countdown from the
        /// full time.
        /// </summary>
        public void InitiateSpawn()
        {
            CancelInvoke();
            timeLeft = time;
            ResumeInvoke();
        }

        public void PauseInvoke()
        {

            // Skips a point that has already spawned, so its timeLeft stays at 0 and a later
            // resume does not spawn twice.
            if(timeLeft <= 0)
            {
                return;
            }
            // For example, time 5 paused 2 seconds after the invoke started leaves 3, and the
            // resume invokes CreateEnemy after 3 seconds.
            timeLeft -= Time.time - timeInvokeStarted;

           CancelInvoke();
        }

        public void ResumeInvoke()
        {
            if (timeLeft <= 0)
            {
                return;
            }

            timeInvokeStarted = Time.time;

            Invoke("CreateEnemy", timeLeft);
        }

        void CreateEnemy()
        {
            // Marks the point as done before handing the spawn to the parent wave.
            timeLeft = 0f;
            GetComponentInParent<EnemyWave>().CreateEnemy(this);
        }

        /// <summary>
        /// A disabled point leaves no pending spawn behind.
        /// </summary>
        private void OnDisable()
        {
            CancelInvoke();
        }

        void Update()
        {
        }

        public override void OnRunEnter()
        {
        }

        public override void OnRunExit()
        {
        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {
            PauseInvoke();
        }

        public override void OnRunPause()
        {
            PauseInvoke();
        }

        public override void OnRunResume()
        {
            ResumeInvoke();
        }

        public override void OnRunContinue()
        {
            ResumeInvoke();
        }

        public override void OnRunLose()
        {
            PauseInvoke();
        }

        public override void OnRunStartSwitchLevel()
        {
          
        }

        public override void OnRunEndSwitchLevel()
        {
          
        }

        
    }
}
