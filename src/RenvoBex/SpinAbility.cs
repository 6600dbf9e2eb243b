/*
 * Drives the player's spin animation and health. The animator's "Speed" float is blended between
 * minBlendSpeed and maxBlendSpeed by the health fraction, with zeroBlendSpeed used while paused.
 * LeanTween tweens ramp that speed in when spinning resumes and dip it after a hit, each finishing
 * in SetSpinBlend. StartDeathAnimation pushes the player away from the killer, then calls
 * gameFlow.LoseRun. The run hooks pause on end, pause, lose and exit, resume on resume, and reset
 * health on start and continue, resuming at once only on continue.
 */
using System;
using UnityEngine;
using ObroVik;
using TabTale;

namespace RenvoBex
{
    public class SpinAbility : TTBehaviour
    {
        private Animator _animator;

        public float spinSpeed;
        public float menuSize = 2;
        public float spinAccelSpeed = 0.1f;
        public float spinMaxSpeed = 120;
        public float maxBlendSpeed = 6;
        public float minBlendSpeed = 2;
        public float zeroBlendSpeed = 1;
        public float startSpinTime = 0.25f;
        public float hitTime = 0.2f;
        public float dieTime = 0.5f;
        public float dieDistance = 2;
        public AnimationCurve hitCurve;
        public AnimationCurve startspinCurve;
        public AnimationCurve dieCurve;

        private LTDescr _spinTween;

        public Animator spinAnimator
        {
            get
            {
                // Finds the Animator again when the cached one is missing or inactive, so a
                // swapped active child model is picked up; the result is null if none is found.
                if (_animator == null || !_animator.gameObject.activeInHierarchy)
                    _animator = GetComponentInChildren<Animator>();
                return _animator;
            }
        }

        void Start()
        {
            // Sets the animator to zeroBlendSpeed before any run and fills health from the current
            // general data.
            PauseSpinning();
            playerState.Health = dataHolder.currentGeneralData.maxHealth;
        }

        private void Reset(bool resumeSpinning)
        {
            transform.rotation = Quaternion.identity;
            playerState.Health = dataHolder.currentGeneralData.maxHealth;

            if (resumeSpinning)
                ResumeSpinning();
        }

        public void ResumeSpinning()
        {
            PlaySound("StartSpin");
            // Tweens a factor from 0 to 1 over startSpinTime, so the blend climbs from
            // minBlendSpeed to the health-based speed; SetSpinBlend then sets the exact final
            // value. The handle is kept so PauseSpinning can cancel just this tween.
            _spinTween = LeanTween.value(gameObject, ChangeSpeedWithoutHealth, 0, 1, startSpinTime)
                .setEase(startspinCurve).setOnComplete(SetSpinBlend);
        }

        private void PauseSpinning()
        {
            // Cancels only the start-spin tween; a running hit tween keeps going.
            if (_spinTween != null)
                LeanTween.cancel(gameObject, _spinTween.uniqueId);
            spinAnimator.SetFloat("Speed", zeroBlendSpeed);
        }

        public void StartDeathAnimation(GameObject killer)
        {
            PlaySound("StopSpin");
            PauseSpinning();
            // Picks a random z rotation, then moves dieDistance units directly away from the
            // killer: player at (0,0), killer at (0,-1) and distance 2 ends at (0,2).
            transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.value * 360);
            LeanTween.move(gameObject, transform.position + ((transform.position - killer.transform.position).normalized * dieDistance), dieTime)
                .setEase(dieCurve).setOnComplete(DeathAnimationOver);
        }

        private void DeathAnimationOver()
        {
            gameFlow.LoseRun();
        }

        public void DecreaseHealth(float decreaseAmount)
        {
            // In invincible mode a hit neither costs health nor changes the animation.
            if (dataHolder.currentGeneralData.invincibleMode)
                return;

            playerState.DescreaseHealth(decreaseAmount);
            SetSpinBlend();
            // Cancels every tween on this GameObject, including a start-spin ramp, before the hit
            // dip.
            LeanTween.cancel(this.gameObject);

            // The dip runs only above 10% health: 15 of 100 dips, while 10 of 100 keeps the blend
            // just set. The factor runs from 1 to 0, dropping toward minBlendSpeed, and ends in
            // SetSpinBlend.
            if (playerState.Health / dataHolder.currentGeneralData.maxHealth > 0.1f)
                LeanTween.value(gameObject, ChangeSpeedWithoutHealth, 1, 0, hitTime)
                .setEase(hitCurve).setOnComplete(SetSpinBlend);
        }

        public void IncreaseHealth(float increaseAmount)
        {
            // Health is capped at maxHealth: 95 plus 10 with a max of 100 gives 100.
            if (playerState.Health < dataHolder.currentGeneralData.maxHealth)
                playerState.Health = Mathf.Min(playerState.Health + increaseAmount, dataHolder.currentGeneralData.maxHealth);

            SetSpinBlend();
        }

        private void SetSpinBlend()
        {
            Debug.Log("set Blend Speed");

            // With min 2, max 6 and half health, the blend is 2 + 4 * 0.5 = 4.
            var blendFactor = minBlendSpeed + (maxBlendSpeed - minBlendSpeed) * (playerState.Health / dataHolder.currentGeneralData.maxHealth);
            spinAnimator.SetFloat("Speed", blendFactor);
        }

        private void ChangeSpeedWithoutHealth(float speedFactor)
        {
            // Scales only the health part: half health and a factor of 0.5 give 2 + 4 * 0.5 * 0.5
            // = 3.
            var blendFactor = minBlendSpeed + (maxBlendSpeed - minBlendSpeed) * (playerState.Health / dataHolder.currentGeneralData.maxHealth) * speedFactor;
            spinAnimator.SetFloat("Speed", blendFactor);
        }


        #region TTBehaviour overrides

        public override void OnRunEnter()
        {
        }

        public override void OnRunExit()
        {
            transform.rotation = Quaternion.identity;
            PauseSpinning();
        }

        public override void OnRunStart()
        {
            // Restores rotation and full health without starting the spin; OnRunContinue differs
            // only in resuming at once.
            Reset(false);
        }

        public override void OnRunEnd()
        {
            PauseSpinning();
        }

        public override void OnRunPause()
        {
            PauseSpinning();
        }

        public override void OnRunResume()
        {
            ResumeSpinning();
        }

        public override void OnRunContinue()
        {
            Reset(true);
        }

        public override void OnRunLose()
        {
            PauseSpinning();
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
