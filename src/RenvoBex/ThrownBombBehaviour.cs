/*
 * A pooled bomb that is thrown, slows to a stop, arms and then explodes. ThrowBomb tweens the
 * speed from maxBombSpeed to 0, moving and spinning the bomb on each tween step inside the
 * playerState bounds. When the tween ends, ArmBomb plays the fuse sound and schedules Explode
 * after bombTimer seconds. Explode, also reached through OnHitPlayer, spawns a pooled explosion
 * carrying bombDamage and returns the bomb to the pool. Pause hooks freeze the tween and drop the
 * timer, and resuming restarts a full fuse if the bomb was armed.
 */
using UnityEngine;
using System;
using ObroVik;
using Random = UnityEngine.Random;

namespace RenvoBex
{
    public class ThrownBombBehaviour : TTBehaviour
    {
        public float maxBombSpeed;
        public float currentBombSpeed;
        public float BombThrownTime = 0.5f;
        public float bombDamage = 20;
        public float bombTimer = 1;
        public AnimationCurve bombThrowTime;
        public float bombSpinSpeed = 5;
        public float bombSpinDirection = -1;
        private bool bombActive;
        private bool bombArmed;
        public GameObject bombObject;
        public GameObject explosionPrefab;

        /// <summary>
        /// Pooled objects are enabled again on reuse, so each spawn clears the flags, stops
        /// leftover tweens and resets the model's rotation.
        /// </summary>
        void OnEnable()
        {
            bombArmed = false;
            bombActive = false;
            LeanTween.cancel(gameObject);
            bombSpinDirection = -1f;
            bombObject.transform.localRotation = Quaternion.identity;
            // Picks a spin direction of -1 or 1 with even odds.
            if (Random.value < 0.5f)
                bombSpinDirection = 1;
        }

        public void ThrowBomb()
        {
            bombActive = true;
            LeanTween.value(gameObject, UpdateBombSpeed, maxBombSpeed, 0, BombThrownTime)
                .setEase(bombThrowTime).setOnComplete(ArmBomb);

        }

        public void UpdateBombSpeed(float speed)
        {
            // Movement happens in the tween callback, so each step is per tween update, not per
            // second: a speed of 0.3 moves 0.3 units along transform.up in that update.
            bombObject.transform.Rotate(new Vector3(0, 0, bombSpinSpeed * bombSpinDirection));
            currentBombSpeed = speed;
            transform.position += transform.up * currentBombSpeed;
            // Clamps x and y to the playerState bounds and sets z to 0.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, playerState.minX, playerState.maxX),
                Mathf.Clamp(transform.position.y, playerState.minY, playerState.maxY), 0); 

        }

        void ArmBomb()
        {
            PlaySound("BombFuze");
            bombArmed = true;
            // Explode is scheduled by its name, so the method name must stay "Explode".
            Invoke("Explode", bombTimer);
        }

        public void Explode()
        {
            // Outside play the bomb neither explodes nor despawns.
            if (!IsPlaying())
                return;

            PlaySound("BombExplosion");
            // Cancels a pending fuse, so a bomb hit before the timer fires does not explode twice.
            CancelInvoke();
            LeanTween.cancel(gameObject);


            var explosion = SimplePool.Spawn(explosionPrefab, transform.position,Quaternion.identity);
            explosion.GetComponent<ExplosionBehaviour>().explosionDamage = bombDamage;
            // Moved to the scene root so it has no parent when the bomb despawns.
            explosion.transform.SetParent(null);


            bombArmed = false;
            bombActive = false;
            SimplePool.Despawn(gameObject);
        }

        public void OnHitPlayer()
        {
            Explode();
        }


        public void OnDisable()
        {
            CancelInvoke();
            bombActive = false;
        }

        #region TT Behaviour Overrides

        public override void OnRunEnter()
        {
            CancelInvoke();
        }

        public override void OnRunExit()
        {
            CancelInvoke();
            // Every bomb returns to the pool when the run is exited.
            SimplePool.Despawn(gameObject);
        }

        void PauseSelf()
        {
            CancelInvoke();
            LeanTween.pause(gameObject);
        }

        void ResumeSelf()
        {
            LeanTween.resume(gameObject);
            // Invoke timers are cancelled, not paused, so an armed bomb restarts its fuse from the
            // full bombTimer and replays the fuse sound.
            if (bombArmed)
                ArmBomb();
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
            PauseSelf();
        }

        public override void OnRunEndSwitchLevel()
        {
            ResumeSelf();
        }

        #endregion

    }

}
