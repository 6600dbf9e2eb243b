/*
 * Reacts to an enemy's contacts. A player hit kills the enemy: it gives score, raises the static
 * death events, spawns a reward and returns the object to the pool. A shield contact pushes the
 * enemy away along a curve-shaped tween and makes it immune until the tween ends. Contact with
 * another enemy gives a short push that fades each frame. Both pushes only add to the sibling
 * EnemyMover's velocity, which the mover applies and clears. All contact is ignored until the
 * ShadowAppearBehaviour on the same object raises ShadowOver, and OnEnable resets that gate
 * because pooled enemies are enabled again on reuse.
 */
using System;
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class EnemyCollideBehaviour : TTBehaviour
    {
        /// <summary>
        /// The personal-space push starts at PSpushMagnitude, is multiplied by PSpushDrag once per
        /// Update, and is cut to zero once it falls to PSpushMin or below.
        /// </summary>
        public float PSpushMagnitude = 0.01f;
        public float PSpushDrag = 0.9f;
        public float PSpushMin = 0.001f;

        public AnimationCurve shieldPushCurve;

        public float shieldDamage = 20f;
        /// <summary>
        /// Set by SetShieldPush and cleared by FinishShieldPush, OnRunExit or OnRunContinue. While
        /// it is set, player hits are ignored and further shield contacts raise no ShieldHit.
        /// </summary>
        private bool immune = false;

        public GameObject deathParticles;

        public Animator animator;

        public EnemyAnimator enemyAnimator;

        public bool dying = false;

        private bool initialized = false;
        /// <summary>
        /// Stays false after each enable until ShadowOver arrives, so GivePersonalSpace,
        /// EnemyHitByPlayer and SetShieldPush do nothing before then.
        /// </summary>
        private bool isActive = false;
        public float shieldPushTime = 0.25f;
        public float shieldPushMaxspeed = 0.1f;
        public int score = 1;
        public int lootAmount = 5;

        public RewardGenerator rewardGeneratorPrefab;

        public event Action<GameObject> ShieldHit = delegate { };

        public event Action<GameObject> StartDying = delegate { };

        /// <summary>
        /// Static, so one subscription hears every enemy. EnemyManager uses EnemyDeath to drop the
        /// enemy from its active list.
        /// </summary>
        public static event Action<GameObject> EnemyDeath = delegate { };

        public static event Action<GameObject> EnemyDeathParticles = delegate { };

        public static event Action<GameObject> EnemyDustParticles = delegate { };

        /// <summary>
        /// Runs only once per component. A pooled object is enabled many times, and subscribing to
        /// ShadowOver again would add a second handler.
        /// </summary>
        void Init()
        {
            initialized = true;
            GetComponent<ShadowAppearBehaviour>().ShadowOver += ShadowAppearBehaviour_ShadowOver;

            enemyMover = GetComponent<EnemyMover>();
        }

        public void CreateDust()
        {
            EnemyDustParticles(gameObject);
        }

        void ShadowAppearBehaviour_ShadowOver(GameObject obj)
        {
            isActive = true;
        }

        void OnEnable()
        {
            if (!initialized)
            {
                Init();
            }
            dying = false;
            isActive = false;

            // A reused enemy starts with no leftover personal-space push.
            currentShieldPushMagnitude = 0f;
            currentPSpushMagnitude = 0f;
        }

        public void EnemyHitByPlayer()
        {
            // Guards run in this order: not yet active, shield-immune, then dying. Any one of them
            // makes the hit do nothing.
            if (!isActive) return;
            if (immune) return;
            if (dying) return;

            GiveScore(score);
            PlaySound("EnemyDeath");
            EnemyDeath(gameObject);
            EnemyDeathParticles(gameObject);

            // The reward is created at the enemy's position before the despawn. Activate is then
            // called on the local reference, so it does not depend on this object still being
            // active.
            var rewardGenerator = Instantiate(rewardGeneratorPrefab, transform.position, Quaternion.identity);
            SimplePool.Despawn(gameObject);

            rewardGenerator.Activate(lootAmount);

        }

        Vector3 PSpushVector;

        float currentPSpushMagnitude;

        /// <summary>
        /// Sets the push direction to point away from the other object and restarts it at full
        /// strength. A new contact replaces the old push instead of adding to it.
        /// </summary>
        public void GivePersonalSpace(GameObject other)
        {
            if (!isActive) return;

            PSpushVector = (transform.position - other.transform.position).normalized;
            currentPSpushMagnitude = PSpushMagnitude;
        }

        /// <summary>
        /// Per-frame, so the fade depends on frame rate. With the defaults it goes 0.01, 0.009,
        /// 0.0081, and so on; 0.01·0.9^k first reaches 0.001 or less at k = 22, so the push lasts
        /// about 22 frames.
        /// </summary>
        public void UpdatePersonalSpacePush()
        {
            if (currentPSpushMagnitude > 0)
            {
                enemyMover.velocity += PSpushVector * currentPSpushMagnitude;
                currentPSpushMagnitude *= PSpushDrag;
                if (currentPSpushMagnitude <= PSpushMin)
                {
                    currentPSpushMagnitude = 0;
                }
            }
        }

        Vector3 shieldPushVector;

        float currentShieldPushMagnitude;

        LTDescr shieldPushTween;


        public void SetShieldPush(GameObject other)
        {
            if (!isActive) return;

            // ShieldHit fires only on the first contact of an immune period. A contact during the
            // push re-aims and restarts the push silently.
            if (!immune)
            {
                ShieldHit(gameObject);
            }

            immune = true;
             shieldPushVector = (transform.position - other.transform.position).normalized;
            
            // Tweens speed from shieldPushMaxspeed down to 0 over shieldPushTime, shaped by
            // shieldPushCurve. Immunity lasts until the tween completes; a restart cancels the
            // earlier push so the two do not stack.
            if (shieldPushTween != null)
                LeanTween.cancel(gameObject, shieldPushTween.uniqueId);
            shieldPushTween = LeanTween.value(gameObject, UpdateShieldPush, shieldPushMaxspeed, 0, shieldPushTime)
                .setEase(shieldPushCurve)
                .setOnComplete(FinishShieldPush);
        }

        /// <summary>
        /// Called by the tween on each update with the current eased speed. The mover clears
        /// velocity after applying it, so each value counts for one frame only.
        /// </summary>
        public void UpdateShieldPush(float speed)
        {
            enemyMover.velocity += shieldPushVector * speed;
        }

        void FinishShieldPush()
        {
            immune = false;
        }

        EnemyMover enemyMover;

        void Update()
        {
            UpdatePersonalSpacePush();
        }

        public override void OnRunEnter()
        {
            
        }

        /// <summary>
        /// Raises EnemyDeath even though the enemy was not killed, so EnemyManager removes it from
        /// its list before it goes back to the pool.
        /// </summary>
        public override void OnRunExit()
        {
            immune = false;

            EnemyDeath(gameObject);

            SimplePool.Despawn(gameObject);
        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {
        }

        public override void OnRunPause()
        {
          
        }

        public override void OnRunResume()
        {
        }

        /// <summary>
        /// Does the same cleanup as OnRunExit: it clears immunity, reports the death and despawns
        /// the enemy.
        /// </summary>
        public override void OnRunContinue()
        {
            immune = false;

            EnemyDeath(gameObject);

            SimplePool.Despawn(gameObject);
        }

        public override void OnRunLose()
        {
        }

        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }
    }
}
