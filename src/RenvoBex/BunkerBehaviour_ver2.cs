/*
 * Enemy that alternates between armoured phases and a turn and forward push toward the quarry. The
 * animator's armour events arrive through ArmorOver, which toggles shieldObject. Switching the
 * shield on starts a timer tween that ends by playing the armour-off animation. Switching it off
 * turns the enemy toward the quarry with a random offset and pushes it forward, then armour-on
 * plays again.
 */
using System;
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class BunkerBehaviour_ver2 : EnemyBehaviour
    {
        public AnimationCurve rotateCurve;
        public float randomAngleRange = 30.0f;
        public AnimationCurve advanceCurve;
        public float rotateTime = 0.5f;
        public float bunkerTime = 0.5f;
        public float advanceTime = 0.25f;
        public float advanceMaxSpeed = 0.1f;


        public GameObject shieldObject;

        private void ChooseAction()
        {
            var relativeAngle = GetRelativeAngle(quarry);

            // Offsets the aim randomly within ±randomAngleRange/2; e.g. with 30, an angle of 350
            // becomes 335 to 365. A value of 360 or more takes the second branch as a small turn.
            relativeAngle = new Vector3(0.0f, 0.0f, relativeAngle.z - randomAngleRange * 0.5f + UnityEngine.Random.value * randomAngleRange);

            if (relativeAngle.z < 180.0f)
            {
                RotateToChosen(relativeAngle.z, Math.Abs(rotateTime * relativeAngle.z / 180.0f));
            }
            else
            {
                RotateToChosen(relativeAngle.z - 360.0f, Math.Abs(rotateTime * (relativeAngle.z - 360.0f) / 180.0f));
            }
        }

        protected override void Reset()
        {
            // Clears pending work and starts unshielded; the armour-on animation's event then
            // reaches ArmorOver and switches the shield on.
            CancelInvoke();
            LeanTween.cancel(this.gameObject);
            shieldObject.SetActive(false);
            ActivateBunker();
        }

        private void ActivateBunker()
        {
            PlaySound("ShieldOn");
            animator.SetTrigger("ArmorOn");
        }
        private void DeactivateBunker()
        {
            PlaySound("ShieldOff");
            animator.SetTrigger("ArmorOff");
        }

        protected override void ArmorOver()
        {
            if(!this.gameObject.activeSelf)
            {
                return;
            }
            if (shieldObject.activeSelf)
            {
                shieldObject.SetActive(false);
                ChooseAction();
            }
            else
            {
                shieldObject.SetActive(true);
                SetBunkerTween();
            }
        }

        /// <summary>
        /// Left empty so that shield hits do not interrupt the armour cycle with the base class's
        /// cancel-and-restart.
        /// </summary>
        protected override void EnemyCollideBehaviour_ShieldHit(GameObject obj)
        {
        }

        private void SetBunkerTween()
        {
            // UpdateBunker does nothing, so the tween only times the bunkerTime-second shielded
            // phase.
            actionTween = LeanTween.value(this.gameObject, UpdateBunker, 0.0f, 1.0f, bunkerTime).setOnComplete(DeactivateBunker);
        }

        private void RotateToChosen(float angle, float time)
        {
            actionTween = LeanTween.rotateAround(this.gameObject, Vector3.forward, angle, time);
            actionTween.setEase(rotateCurve).setOnComplete(SetAdvance);
        }

        private void SetAdvance()
        {
            actionTween = LeanTween.value(this.gameObject, UpdateSpeed, 0.0f, advanceMaxSpeed, advanceTime);
            actionTween.setEase(advanceCurve).setOnComplete(ActivateBunker);
        }

        private void UpdateSpeed(float speed)
        {
            // The tween value is added to velocity every frame, so the push builds up along the
            // facing.
            enemyMover.velocity += transform.up * speed;
        }

        private void UpdateBunker(float value)
        {
        }

    }
}
