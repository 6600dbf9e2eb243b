/*
 * Enemy that faces the quarry and keeps between sideWalkMinRange and sideWalkMaxRange from the
 * spinner's edge, strafing sideways while it is inside that band. Each decision starts one tween
 * whose completion calls ChooseAction again. Turning, retreating, advancing and strafing therefore
 * follow one another without a per-frame update.
 */
using System;
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class EncircleBehaviour : EnemyBehaviour
    {
        public AnimationCurve rotateCurve;
        public float advanceAngleRange = 15.0f;
        public float rotateTime = 0.5f;
        public AnimationCurve sideWalkCurve;
        public float sideWalkTime = 0.5f;
        public float sideWalkMaxSpeed = 1.0f;
        public float sideWalkMinRange = 0.5f;
        public float sideWalkMaxRange = 1.25f;
        public AnimationCurve advanceCurve;
        public float advanceTime = 0.25f;
        public float advanceMaxSpeed = 0.1f;

        private void ChooseAction()
        {
            var relativeAngle = GetRelativeAngle(quarry);

            // Angles beyond ±advanceAngleRange from straight ahead force a turn first; angles over
            // 180 turn the short way as negatives.
            if(relativeAngle.z > advanceAngleRange && relativeAngle.z < 360.0f - advanceAngleRange)
            {
                if(relativeAngle.z < 180.0f)
                {
                    RotateToQuarry(relativeAngle.z, Math.Abs(rotateTime * relativeAngle.z / 180.0f));
                }
                else
                {
                    RotateToQuarry(relativeAngle.z - 360.0f, Math.Abs(rotateTime * (relativeAngle.z - 360.0f) / 180.0f));
                }
            }
            else
            {
                var distanceQ = (this.transform.position - quarry.transform.position).magnitude;
                // Distance is measured to the spinner's edge: the radius times the size factor is
                // subtracted from the centre distance.
                distanceQ -= TTBehaviour.playerState.spinnerRadius * TTBehaviour.dataHolder.currentGeneralData.spinnerSizeFactor;
                if(distanceQ < sideWalkMinRange)
                {
                    SetRetreat();
                }
                else if (distanceQ > sideWalkMaxRange)
                {
                    SetAdvance();
                }
                else
                {
                    SetSideWalk();
                }
            }
        }

        private void RotateToQuarry(float angle, float time)
        {
            actionTween = LeanTween.rotateAround(this.gameObject, Vector3.forward, angle, time);
            actionTween.setEase(rotateCurve).setOnComplete(ChooseAction);
        }

        private void SetSideWalk()
        {
            // Sweeps sideways speed from -max to +max, so the net drift during one strafe depends
            // on sideWalkCurve.
            actionTween = LeanTween.value(this.gameObject, UpdateSideSpeed, -sideWalkMaxSpeed, sideWalkMaxSpeed, sideWalkTime);
            actionTween.setEase(sideWalkCurve).setOnComplete(ChooseAction);
        }

        private void SetRetreat()
        {
            actionTween = LeanTween.value(this.gameObject, UpdateSpeed, 0.0f, -advanceMaxSpeed, advanceTime);
            actionTween.setEase(advanceCurve).setOnComplete(ChooseAction);
        }

        private void SetAdvance()
        {
            actionTween = LeanTween.value(this.gameObject, UpdateSpeed, 0.0f, advanceMaxSpeed, advanceTime);
            actionTween.setEase(advanceCurve).setOnComplete(ChooseAction);
        }

        /// <summary>
        /// Adds the tween value each frame instead of assigning it, so velocity accumulates along
        /// the facing.
        /// </summary>
        private void UpdateSpeed(float speed)
        {
            enemyMover.velocity += transform.up * speed;
        }

        private void UpdateSideSpeed(float speed)
        {
            enemyMover.velocity += transform.right * speed;
        }
    }
}
