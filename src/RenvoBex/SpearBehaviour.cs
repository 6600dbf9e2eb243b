/*
 * Drives a spear-throwing enemy as a loop of decisions. ChooseAction turns toward the quarry,
 * steps forward or back, or starts the throw animation. Each rotate or move tween calls
 * ChooseAction again when it finishes, and so does ThrowSpear. ReleaseItem launches a pooled spear
 * and schedules GetNewSpear after spearReloadTime, and ItemReloaded marks the spear back in hand.
 * hasSpear is reset on enable, so reused copies start armed.
 */
using UnityEngine;
using System;
using ObroVik;


namespace RenvoBex
{
    public class SpearBehaviour : EnemyBehaviour
    {

        private bool hasSpear = true;

        public AnimationCurve rotateCurve;
        public AnimationCurve advanceCurve;
        public GameObject spearPrefab;

        public GameObject mySpear;

        public float advanceAngleRange = 15f;
        public float rotateTime = 0.5f;
        public float spearReloadTime = 2f;
        public float spearMinRange = 0.5f;
        public float spearMaxRange = 1.25f;
        public float spearDamage = 20f;
        public float maxSpearSpeed;
        public float minSpearSpeed;
        public float advanceTime = 0.25f;
        public float advanceMaxSpeed = 0.1f;




        #region PUBLIC METHODS



        #endregion


        #region PRIVATE METHODS

        void OnEnable()
        {
            base.OnEnable();
            hasSpear = true;
        }

        void ResumeSelf()
        {

            base.ResumeSelf();

            // When resuming without a spear, the reload is scheduled again.
            if (!hasSpear)
            {
                Invoke("GetNewSpear", spearReloadTime);
            }
        }

        void ChooseAction()
        {

            Vector3 quarryAngle = GetRelativeAngle(quarry);

            // Facing within advanceAngleRange counts as aimed: with a range of 15, the enemy turns
            // for angles above 15 and below 345.
            if (quarryAngle.z > advanceAngleRange && quarryAngle.z < 360 - advanceAngleRange)
            {

                // Turns the short way, so 300 becomes -60. The time scales with the turn: with a
                // rotateTime of 0.5, a 90 degree turn takes 0.25 s and a -60 degree turn takes
                // about 0.17 s.
                if (quarryAngle.z < 180)
                {
                    RotateToQuarry(quarryAngle.z, Math.Abs(rotateTime * quarryAngle.z / 180));
                }
                else
                {
                    RotateToQuarry(quarryAngle.z - 360, Math.Abs(rotateTime * (quarryAngle.z - 360) / 180));
                }
            }
            else
            {

                float dist = (transform.position - quarry.transform.position).magnitude;
                // Measures distance to the spinner's edge rather than its centre. At 2.0 away,
                // with a radius of 0.3 and a size factor of 1.5, this gives 1.55, above the
                // default max range of 1.25, so the enemy advances.
                dist -= playerState.spinnerRadius * dataHolder.currentGeneralData.spinnerSizeFactor;

                if (hasSpear)
                {

                    if (dist < spearMinRange)
                    {
                        SetRetreat();
                    }
                    else if (dist > spearMaxRange)
                    {

                        SetAdvance();

                    }
                    else
                    {
                        StartThrowAnimation();

                    }
                }
                else
                {
                    // Without a spear, the enemy backs away until it is reloaded.
                    SetRetreat();
                }
            }
        }

        void RotateToQuarry(float angle, float time)
        {

            LeanTween.rotateAround(gameObject, Vector3.forward, angle, time).setEase(rotateCurve).setOnComplete(ChooseAction);

        }

        public void StartThrowAnimation()
        {
            PlaySound("ThrowSpear");
            animator.SetTrigger("Throw");
        }

        protected override void ReleaseItem()
        {
            ThrowSpear();
        }

        protected override void ItemReloaded()
        {
            hasSpear = true;
        }

        void GetNewSpear()
        {

            animator.SetTrigger("NewItem");

        }

        void ThrowSpear()
        {

            // An inactive enemy throws nothing and schedules no reload.
            if (!gameObject.activeSelf)
            {
                return;
            }

            GameObject spearInst = SimplePool.Spawn(spearPrefab, mySpear.transform.position, mySpear.transform.rotation);

            // The thrown spear takes the pose of the held one and is moved to the scene root, so
            // it no longer follows this enemy.
            spearInst.transform.SetParent(null);

            ThrownSpearBehaviour thrownSpear = spearInst.GetComponent<ThrownSpearBehaviour>();
            // The spear carries this enemy's damage and speed limits, and PlayManager reads
            // spearDamage when the spear hits.
            thrownSpear.spearDamage = spearDamage;
            thrownSpear.maxSpearSpeed = maxSpearSpeed;
            thrownSpear.minSpearSpeed = minSpearSpeed;

            thrownSpear.ThrowSpear();

            hasSpear = false;

            // hasSpear stays false until the reload animation leads to ItemReloaded.
            Invoke("GetNewSpear", spearReloadTime);

            ChooseAction();
        }

        void SetRetreat()
        {

            // Speed ramps from 0 to -advanceMaxSpeed along advanceCurve, and actionTween holds the
            // running tween.
            actionTween = LeanTween.value(gameObject, UpdateSpeed, 0, -advanceMaxSpeed, advanceTime);
            actionTween.setEase(advanceCurve).setOnComplete(ChooseAction);

        }

        void SetAdvance()
        {

            actionTween = LeanTween.value(gameObject, UpdateSpeed, 0, advanceMaxSpeed, advanceTime);
            actionTween.setEase(advanceCurve).setOnComplete(ChooseAction);
        }

        void UpdateSpeed(float speed)
        {
            // Adds to the velocity on each tween update, so the push builds up rather than being
            // set.
            enemyMover.velocity += transform.up * speed;
        }

        void UpdateSideSpeed(float speed)
        {
            enemyMover.velocity += transform.right * speed;
        }



        #endregion

    }
}
