/*
 * Enemy that alternates between armoured phases and short moves toward the quarry. The animator's
 * armour events arrive through ArmorOver, which toggles shieldObject. Switching the shield on
 * starts a timed tween that ends by playing the armour-off animation. Switching it off turns the
 * enemy toward the quarry with a random offset and pushes it forward, then armour-on plays again.
 * While the shield is active, Update also steps the enemy straight at the quarry every frame.
 */
using System;
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class BunkerBehaviour : EnemyBehaviour
    {
        public AnimationCurve rotateCurve;
        public float randomAngleRange = 30.0f;
        public AnimationCurve advanceCurve;
        public float rotateTime = 0.5f;
        public float bunkerTime = 0.5f;
        public float advanceTime = 0.25f;
        public float advanceMaxSpeed = 0.1f;
        public float armoredMoveSpeed;

        public GameObject shieldObject;

        private void ChooseAction()
        {
            var relativeAngle = GetRelativeAngle(quarry);

            // Offsets the aim randomly within ±randomAngleRange/2; e.g. with 30, an angle of 10
            // becomes anywhere from -5 to 25. A negative result takes the first branch, and
            // Math.Abs keeps the time positive.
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
            // Clears pending work and starts unshielded, then plays the armour-on animation, whose
            // event reaches ArmorOver.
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
        /// Left empty so that shield hits do not cancel and restart the current action, as the base
        /// class would.
        /// </summary>
        protected override void EnemyCollideBehaviour_ShieldHit(GameObject obj)
        {
        }

        private void SetBunkerTween()
        {
            // UpdateBunker does nothing, so this tween only acts as a bunkerTime-second timer.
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
            enemyMover.velocity += transform.up * speed;
        }

        private void UpdateBunker(float value)
        {
        }

        private void Update()
        {
            if (!IsPlaying())
            {
                return;
            }

            if (shieldObject.activeInHierarchy)
            {
                // Steps armoredMoveSpeed units per frame along the unit direction to the quarry.
                transform.position += (quarry.transform.position - transform.position).normalized * armoredMoveSpeed;
            }
        }

    }
}
