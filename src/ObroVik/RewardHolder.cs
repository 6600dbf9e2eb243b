/*
 * Drives one pooled pickup through its life: it flies to a random nearby point, sits still, blinks
 * and then despawns. Activate sets the blink and kill times and starts a LeanTween move, whose
 * completion calls EndMove and makes the pickup collectible. FixedUpdate checks those times,
 * toggles the image while blinking and pulls the pickup toward a magnet. Pausing or losing records
 * the time, and resuming or continuing shifts both deadlines by the gap.
 */
using System;
using UnityEngine;

namespace ObroVik
{
    public class RewardHolder : TTBehaviour
    {


        public GameObject rewardImage;
        public GameObject magnetTarget;

        /// <summary>
        /// Amount paid on collection. PlayManager doubles it for coins while the double coin boost
        /// is on.
        /// </summary>
        public int value;

        public AnimationCurve moveCurve;
        public AnimationCurve magnetSpeedCurve;

        private Vector3 moveTarget = new Vector3();
        private float moveStep;

        private float steadyDuration;
        private float blinkDuration;

        /// <summary>
        /// Deadlines are on the wall clock (DateTime.Now), so Time.timeScale does not stretch them.
        /// </summary>
        private DateTime timeBlink;
        private DateTime timeKill;

        private DateTime timePause;

        private bool isBlinking;
        private bool isActive;

        private bool isMoving;
        private bool isCollected;
        private bool isMagnetized;

        private int blinkFrameCount;







        #region PUBLIC METHODS


        /// <summary>
        /// False during the flight, and after Collect or Deactivate.
        /// </summary>
        public bool IsCollectible()
        {
            return (isActive && !isMoving && !isCollected);
        }

        public void Activate(int newValue)
        {

            value = newValue;

            // With a move time of 0.5, a steady time of 3 and a blink time of 2, blinking starts
            // 3.5 s after Activate and the pickup despawns at 5.5 s.
            timeBlink = DateTime.Now.AddSeconds(dataHolder.currentGeneralData.rewardMoveTime + dataHolder.currentGeneralData.rewardSteadyTime);
            timeKill = timeBlink.AddSeconds(dataHolder.currentGeneralData.rewardBlinkTime);

            isActive = true;
            isBlinking = false;
            isCollected = false;
            isMagnetized = false;

            // The distance is random between the min and max move settings. The direction is a
            // whole degree from 0 to 359, since the int overload of Random.Range excludes its
            // maximum.
            float moveAmount = UnityEngine.Random.Range(dataHolder.currentGeneralData.rewardMinMove, dataHolder.currentGeneralData.rewardMaxMove);
            float moveAngle = UnityEngine.Random.Range(0, 360);

            float fMoveAngle = Mathf.Deg2Rad * moveAngle;

            moveTarget.x = this.transform.position.x + moveAmount * Mathf.Cos(fMoveAngle);
            moveTarget.y = this.transform.position.y + moveAmount * Mathf.Sin(fMoveAngle);

            moveTarget.z = this.transform.position.z;

            // Keeps the target inside PlayerState's arena bounds, so a pickup spawned near a wall
            // lands against it.
            moveTarget.x = Mathf.Clamp(moveTarget.x, playerState.minX, playerState.maxX);
            moveTarget.y = Mathf.Clamp(moveTarget.y, playerState.minY, playerState.maxY);

            moveStep = (1.0f / dataHolder.currentGeneralData.rewardMoveTime) * Time.fixedDeltaTime;

            isMoving = true;
            rewardImage.SetActive(true);

            LeanTween.move(gameObject, moveTarget, dataHolder.currentGeneralData.rewardMoveTime
            ).setEase(moveCurve).setOnComplete(EndMove);
        }

        /// <summary>
        /// Also marks the reward collected, so a late touch in the same step pays nothing. Its
        /// tweens stop, so a copy reused from the pool does not go on with the old flight.
        /// </summary>
        public void Deactivate()
        {
            LeanTween.cancel(gameObject);
            isActive = false;
            isCollected = true;
            isMagnetized = false;
            SimplePool.Despawn(gameObject);
        }

        public void Collect()
        {
            isCollected = true;
        }

        public void Magnetize(GameObject target)
        {
            // Magnets are ignored during the flight and while not playing. Once set, isMagnetized
            // stays on until Deactivate.
            if (isMoving)
            {
                return;
            }

            if (!IsPlaying())
            {
                return;
            }

            magnetTarget = target;
            isMagnetized = true;
        }



        #endregion



        #region PRIVATE METHODS



        


        #region IMPLEMENTED METHODS


        public void FixedUpdate()
        {

            if (!IsPlaying() || !isActive)
            {
                return;
            }

            // The kill time is checked before blinking, so the last step despawns the pickup
            // without another toggle.
            if (DateTime.Now >= timeKill)
            {
                Deactivate();
                return;
            }

            if (DateTime.Now >= timeBlink)
            {
                isBlinking = true;
            }

            // The image toggles each time the counter reaches rewardBlinkFrames: with a setting of
            // 5 it flips on every fifth fixed step.
            if (isBlinking)
            {
                blinkFrameCount += 1;
                if (blinkFrameCount == dataHolder.currentGeneralData.rewardBlinkFrames)
                {
                    blinkFrameCount = 0;
                    rewardImage.SetActive(!rewardImage.activeSelf);

                }
            }

            // Each fixed step while magnetized starts another value tween on this object, and each
            // of those tweens calls UpdateSpeed.
            if (isMagnetized)
            {
                LeanTween.value(gameObject, UpdateSpeed, 0, 1,
                dataHolder.currentGeneralData.rewardMagnetizedMoveTime).setEase(magnetSpeedCurve);
            }
        }

        /// <summary>
        /// Moves a param fraction of the remaining distance. At 4 units away, a param of 0.5 moves
        /// 2 units, and a param of 1 lands on the target.
        /// </summary>
        public void UpdateSpeed(float param)
        {
            transform.position = Vector3.MoveTowards(transform.position, magnetTarget.transform.position,
            Vector3.Distance(transform.position, magnetTarget.transform.position) * param);
        }


        public void EndMove()
        {
            isMoving = false;
        }

        public override void OnRunEnter()
        {

        }

        /// <summary>
        /// Leaving the run removes the pickup.
        /// </summary>
        public override void OnRunExit()
        {

            Deactivate();
        }

        public override void OnRunStart()
        {



        }

        public override void OnRunPause()
        {
            timePause = DateTime.Now;
        }

        public override void OnRunResume()
        {
            // A 2 s pause pushes both the blink and kill times 2 s later, so paused time does not
            // count.
            TimeSpan elapsedTime = DateTime.Now - timePause;
            timeBlink = timeBlink.Add(elapsedTime);
            timeKill = timeKill.Add(elapsedTime);
        }

        public override void OnRunEnd()
        {
            Deactivate();
        }

        public override void OnRunLose()
        {
            timePause = DateTime.Now;
        }

        public override void OnRunContinue()
        {
            // Applies the same shift as OnRunResume, covering the time between losing and
            // continuing.
            TimeSpan elapsedTime = DateTime.Now - timePause;
            timeBlink = timeBlink.Add(elapsedTime);
            timeKill = timeKill.Add(elapsedTime);
        }

        public override void OnRunStartSwitchLevel()
        {

        }

        public override void OnRunEndSwitchLevel()
        {

        }

        #endregion

        #endregion
    }
}
