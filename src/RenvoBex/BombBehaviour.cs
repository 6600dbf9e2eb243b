/*
 * Enemy that turns to face the quarry, keeps within throwing distance of it, throws a pooled bomb
 * and then reloads after a delay. ChooseAction is the decision loop, and every rotate or speed
 * tween ends by calling it again. A throw only starts an animation: the animator's throw event
 * reaches ReleaseItem, which spawns the bomb. A later reload event reaches ItemReloaded, which
 * shows the held bomb again. hasBomb links these steps.
 */
using System;
using ObroVik;
using UnityEngine;
using Random = UnityEngine.Random;

namespace RenvoBex
{
    public class BombBehaviour : EnemyBehaviour
    {
        public AnimationCurve rotateCurve;
        public float advanceAngleRange = 15.0f;
        public float rotateTime = 0.5f;
        public float bombReloadTime = 2.0f;
        public float bombMinRange = 0.5f;
        public float bombMaxRange = 1.25f;
        public float bombDamage = 20.0f;
        public float maxbombSpeed;
        public AnimationCurve advanceCurve;
        public float advanceTime = 0.25f;
        public float advanceMaxSpeed = 0.1f;
        /// <summary>
        /// Whether the held bomb is ready; a throw clears it and ItemReloaded sets it again.
        /// </summary>
        bool hasBomb = true; 

        public GameObject bombPrefab;
        public GameObject mybomb;


        private void OnEnable()
        {
            base.OnEnable();
            hasBomb = true;
        }

        private void ResumeSelf()
        {
            base.ResumeSelf();
            // The reload is restarted here because PauseSelf cancels pending Invoke calls.
            if(!hasBomb)
            {
                Invoke("GetNewBomb", bombReloadTime);
            }
        }

        private void ChooseAction()
        {
            var relativeAngle = GetRelativeAngle(quarry);

            // Angles outside the ±advanceAngleRange cone around straight ahead trigger a turn.
            // Above 180 the turn goes the other way as a negative angle, and its time scales with
            // its size: with rotateTime 0.5, an angle of 270 becomes -90 over 0.25 s.
            if (relativeAngle.z > advanceAngleRange && relativeAngle.z < 360.0f - advanceAngleRange)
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
                // Measures the gap to the spinner's edge rather than its centre by subtracting its
                // scaled radius.
                distanceQ -= TTBehaviour.playerState.spinnerRadius * TTBehaviour.dataHolder.currentGeneralData.spinnerSizeFactor;
                // Too close retreats, too far advances and in range throws; without a bomb the
                // enemy keeps retreating until it has reloaded.
                if (hasBomb)
                {
                    if (distanceQ < bombMinRange)
                    {
                        SetRetreat();
                    }
                    else if (distanceQ > bombMaxRange)
                    {
                        SetAdvance();
                    }
                    else
                    {
                        StartThrowAnimation();
                    }
                } else
                {
                    SetRetreat();
                }
            }
        }

        private void RotateToQuarry(float angle, float time)
        {
            LeanTween.rotateAround(this.gameObject, Vector3.forward, angle, time).setEase(rotateCurve).setOnComplete(ChooseAction);
        }

        public void StartThrowAnimation()
        {
            PlaySound("BombThrow");
            animator.SetTrigger("Throw");
        }

        protected override void ReleaseItem()
        {
            ThrowBomb();
        }

        protected override void ItemReloaded()
        {
            mybomb.GetComponent<SpriteRenderer>().enabled = true;
            hasBomb = true;
        }


        private void GetNewBomb()
        {
            animator.SetTrigger("NewItem");
        }


        private void ThrowBomb()
        {
            // An inactive enemy spawns no bomb and does not restart its loop.
            if(!this.gameObject.activeSelf)
            {
                return;
            }
            var go = SimplePool.Spawn(bombPrefab, mybomb.transform.position, mybomb.transform.rotation);
            // Detaches the bomb from any parent so it moves on its own.
            go.transform.SetParent(null);
            var thrownBomb = go.GetComponent<ThrownBombBehaviour>();
            thrownBomb.bombDamage = bombDamage;
            thrownBomb.maxBombSpeed = maxbombSpeed;
            thrownBomb.ThrowBomb();

            mybomb.GetComponent<SpriteRenderer>().enabled = false;
            hasBomb = false;
            Invoke("GetNewBomb", bombReloadTime);
            // Restarts the decision loop at once; with hasBomb now false, it retreats.
            ChooseAction();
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
        /// Called each tween frame and added to the mover's velocity along the facing, so the curve
        /// shapes a push rather than setting the speed.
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
