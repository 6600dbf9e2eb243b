/*
 * A pooled spear that flies along its up axis once thrown. ThrowSpear marks it active and tweens
 * its speed from maxSpearSpeed down to minSpearSpeed, and Update moves it by the current speed
 * each frame while playing. Hitting the player, leaving through a wall or exiting the run returns
 * it to the pool.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
    public class ThrownSpearBehaviour : TTBehaviour
    {
        public float maxSpearSpeed;
        public float minSpearSpeed;
        public float currentSpearSpeed;
        public float spearChangeSpeedTime = 0.5f;
        public float spearDamage = 20;
        public AnimationCurve spearChangeSpeedtimeCurve;
        private bool spearActive;

        void OnEnable()
        {
            spearActive = false;
            // Reset on each reuse from the pool: the spear stays inactive until thrown, with no
            // leftover tween.
            LeanTween.cancel(gameObject);
        }

        public void ThrowSpear()
        {
            spearActive = true;
            // No completion callback is set, so after spearChangeSpeedTime the speed stays at
            // minSpearSpeed until the spear despawns.
            LeanTween.value(gameObject, UpdateSpearSpeed, maxSpearSpeed, minSpearSpeed, spearChangeSpeedTime)
                .setEase(spearChangeSpeedtimeCurve);
        }

        public void UpdateSpearSpeed(float speed)
        {
            currentSpearSpeed = speed;
        }

        void Update()
        {
            if (!IsPlaying())
                return;

            // The step is per frame, not scaled by deltaTime: a speed of 0.1 moves 0.1 units every
            // rendered frame.
            if (spearActive)
                transform.position += transform.up * currentSpearSpeed;
        }

        public void OnHitPlayer()
        {
            SimplePool.Despawn(gameObject);
        }

        public void OnExitWall()
        {
            SimplePool.Despawn(gameObject);
        }

        #region TT Behaviour Overrides

        public override void OnRunEnter()
        {

        }

        public override void OnRunExit()
        {
            SimplePool.Despawn(gameObject);
        }

        void PauseSelf()
        {
            // Freezes only the speed tween; Update's IsPlaying check governs the movement itself.
            LeanTween.pause(gameObject);

        }

        void ResumeSelf()
        {
            LeanTween.resume(gameObject);
           
        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {

        }

        public override void OnRunPause()
        {
            PauseSelf();
        }

        public override void OnRunResume()
        {
            ResumeSelf();
        }

        public override void OnRunContinue()
        {
            ResumeSelf();
        }

        public override void OnRunLose()
        {
            PauseSelf();
        }

        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }

        #endregion

    }

}
