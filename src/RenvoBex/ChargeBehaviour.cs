/*
 * Enemy that turns until the quarry lies within chargeAngleRange of straight ahead, then charges,
 * raising dust and pushing forward along its facing. ChooseAction is both the entry point and the
 * completion callback of every tween, so turning and charging repeat for as long as the run is
 * playing.
 */
using System;
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class ChargeBehaviour : EnemyBehaviour
    {
        public AnimationCurve rotateCurve;
        public float chargeAngleRange = 15.0f;
        public float rotateTime = 0.5f;
        public float chargeTime = 0.5f;
        public float chargeMaxSpeed = 1.0f;
        public float secondDustTime = 0.1f;
        public AnimationCurve chargeCurve;
        float chargeStartTime;
        LTDescr tween;
        
        public override void ChooseAction()
        {
            // Ends the loop while not playing; the base ResumeSelf calls ChooseAction again when
            // no tween is left.
            if (!IsPlaying())
            {
                return;
            }
            var relativeAngle = GetRelativeAngle(quarry);

            if(relativeAngle.z > chargeAngleRange && relativeAngle.z < 360.0f - chargeAngleRange)
            {
                if (relativeAngle.z < 180.0f)
                {
                    // The turn time is proportional to the angle; e.g. with rotateTime 0.5, a
                    // 90-degree turn takes 0.25 s.
                    RotateToQuarry(relativeAngle.z, Math.Abs(rotateTime * relativeAngle.z / 180.0f));
                }
                else
                {
                    RotateToQuarry(relativeAngle.z - 360.0f, Math.Abs(rotateTime * (relativeAngle.z - 360.0f) / 180.0f));
                }
            }
            else
            {
                SetChargeQuarry();
            }
        }

        private void RotateToQuarry(float angle, float time)
        {
            tween = LeanTween.rotateAround(this.gameObject, Vector3.forward, angle, time);
            tween.setEase(rotateCurve).setOnComplete(ChooseAction);
        }

        private void SetChargeQuarry()
        {
            if (!this.gameObject.activeSelf)
            {
                return;
            }
            enemyCollideBehaviour.CreateDust();
            chargeStartTime = Time.time;
            // For chargeTime seconds, each frame adds chargeMaxSpeed shaped by chargeCurve to the
            // velocity.
            tween = LeanTween.value(this.gameObject, UpdateSpeed, 0.0f, chargeMaxSpeed, chargeTime);
            tween.setEase(chargeCurve).setOnComplete(ChooseAction);
        }

        private void UpdateSpeed(float speed)
        {
            enemyMover.velocity += transform.up * speed;
        }
    }
}
