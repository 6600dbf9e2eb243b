/*
 * Reacts to collisions for the play scene. It subscribes to static CollisionReporter2D and
 * EnemyCollideBehaviour events and routes each report by the tags of the reporting object and the
 * other object. Blade contacts hit enemies, push shields, collect rewards and apply damage through
 * SpinAbility, after which zero health either spends an extra life or ends the run. Magnet and
 * reward killer triggers magnetize or remove pickups, and enemy death and dust events spawn pooled
 * particles.
 */
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
    public class PlayManager : ObroVik.TTBehaviour
    {

        private SpinAbility spinAbility;
        public GameObject deathParticles;
        public GameObject dustParticles;
        public GameObject hitParticles;
        public GameObject reviveParticles;
        public GameObject extraLifeIndicator;

        void Awake()
        {
            base.Awake();
            // Cached once. The damage and heal calls below go through this component.
            spinAbility = playerState.spinner.GetComponent<SpinAbility>();
        }

        void Start()
        {
            SetListeners();
        }

        void SetListeners()
        {

            // These are static events, so OnDestroy detaches the handlers again.
            CollisionReporter2D.TouchEnter2D += this.CollisionReporter2D_TouchEnter2D;
            CollisionReporter2D.TouchExit2D += this.CollisionReporter2D_TouchExit2D;
            CollisionReporter2D.TouchStay2D += this.CollisionReporter2D_TouchStay2D;

            EnemyCollideBehaviour.EnemyDeathParticles += this.EnemyCollideBehaviour_EnemyDeathParticles;
            EnemyCollideBehaviour.EnemyDustParticles += this.EnemyCollideBehaviour_EnemyDustParticles;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            CollisionReporter2D.TouchEnter2D -= this.CollisionReporter2D_TouchEnter2D;
            CollisionReporter2D.TouchExit2D -= this.CollisionReporter2D_TouchExit2D;
            CollisionReporter2D.TouchStay2D -= this.CollisionReporter2D_TouchStay2D;

            EnemyCollideBehaviour.EnemyDeathParticles -= this.EnemyCollideBehaviour_EnemyDeathParticles;
            EnemyCollideBehaviour.EnemyDustParticles -= this.EnemyCollideBehaviour_EnemyDustParticles;
        }

        void EnemyCollideBehaviour_EnemyDustParticles(GameObject obj)
        {
            GameObject particles = SimplePool.Spawn(dustParticles, obj.transform.position, obj.transform.rotation);
            // Moved to the scene root, so the particles stay where they spawned instead of
            // following a parent.
            particles.transform.SetParent(null);
        }

        void EnemyCollideBehaviour_EnemyDeathParticles(GameObject obj)
        {
            GameObject particles = SimplePool.Spawn(deathParticles, obj.transform.position, Quaternion.identity);
            particles.transform.SetParent(null);
        }

        /// <summary>
        /// Runs on every physics step while two colliders touch, so flesh hits and shield pushes
        /// repeat for as long as contact lasts. Shield contact here deals no damage and plays no
        /// sound.
        /// </summary>
        void CollisionReporter2D_TouchStay2D(GameObject reporter, GameObject other)
        {

            if (!IsPlaying())
            {
                return;
            }

            if (reporter.tag == "PlayerBlade")
            {

                if (other.tag == "EnemyFlesh")
                {
                    other.GetComponentInParent<EnemyCollideBehaviour>().EnemyHitByPlayer();
                }

                if (other.tag == "EnemyShield")
                {

                    // Shields that are not active in the hierarchy are not pushed.
                    if (other.gameObject.activeInHierarchy)
                    {
                        other.GetComponentInParent<EnemyCollideBehaviour>().SetShieldPush(reporter);

                    }
                }
                else if (other.tag == "RewardCoins" || other.tag == "RewardEnergy")
                {
                    this.TryToCollectReward(other);
                }

            }
            else if (reporter.tag == "EnemyPersonalSpace")
            {
                if (other.tag == "EnemyPersonalSpace")
                {

                    // Two enemies' personal space zones overlap, and the reporter's enemy is
                    // handed the other zone so it can give way.
                    reporter.GetComponentInParent<EnemyCollideBehaviour>().GivePersonalSpace(other);
                }
            }
            else if (reporter.tag == "Magnet")
            {
                if (other.tag == "RewardCoins" || other.tag == "RewardEnergy")
                {

                    // Magnetize ignores the call while the pickup is still flying, so a touching
                    // magnet retries on each step until the pickup lands.
                    other.GetComponent<RewardHolder>().Magnetize(reporter);

                }

            }
            else if (reporter.tag == "RewardKiller")
            {
                if (other.tag == "RewardCoins" || other.tag == "RewardEnergy")
                {


                    // Pickups touching a reward killer are despawned at once.
                    other.GetComponent<RewardHolder>().Deactivate();

                }
            }
        }


        void CollisionReporter2D_TouchExit2D(GameObject reporter, GameObject other)
        {

            // This check comes before the IsPlaying test, so a spear leaving a wall is reported
            // even outside play.
            if (reporter.tag == "Spear" && other.tag == "Wall")
            {

                reporter.GetComponent<ThrownSpearBehaviour>().OnExitWall();
            }

            if (!IsPlaying())
            {
                return;
            }
        }

        void CollisionReporter2D_TouchEnter2D(GameObject reporter, GameObject other)
        {

            // Enter fires once per new contact, and that is where damage and one-off effects
            // happen.
            if (!IsPlaying())
            {
                return;
            }

            if (reporter.tag == "PlayerBlade")
            {

                if (other.tag == "EnemyFlesh")
                {
                    other.GetComponentInParent<EnemyCollideBehaviour>().EnemyHitByPlayer();
                }
                else if (other.tag == "EnemyShield")
                {

                    if (other.gameObject.activeInHierarchy)
                    {
                        other.GetComponentInParent<EnemyCollideBehaviour>().SetShieldPush(reporter);

                    }

                    // Shield contact plays the sound, shows particles and damages the spinner by
                    // the enemy's shieldDamage, whether or not the shield was active enough to
                    // push.
                    PlaySound("DrawSpear");
                    CreateHitParticles(reporter, other);
                    spinAbility.DecreaseHealth(other.GetComponentInParent<EnemyCollideBehaviour>().shieldDamage);
                }
                else if (other.tag == "RewardCoins" || other.tag == "RewardEnergy")
                {
                    this.TryToCollectReward(other);
                }
                else if (other.tag == "Spear")
                {

                    PlaySound("SpearHit");

                    CreateHitParticles(reporter, other);
                    other.GetComponent<ThrownSpearBehaviour>().OnHitPlayer();
                    // The damage is read from the spear, which SpearBehaviour set when it threw
                    // it.
                    spinAbility.DecreaseHealth(other.GetComponent<ThrownSpearBehaviour>().spearDamage);

                }
                else if (other.tag == "Bomb")
                {

                    // A bomb only explodes here. Its damage comes from the later contact with its
                    // Explosion.
                    other.GetComponentInParent<ThrownBombBehaviour>().Explode();

                }
                else if (other.tag == "Explosion")
                {

                    CreateHitParticles(reporter, other);
                    spinAbility.DecreaseHealth(other.GetComponent<ExplosionBehaviour>().explosionDamage);
                }

                // Runs after every blade contact, whatever the other object's tag was.
                if (playerState.Health == 0)
                {

                    if (playerState.isExtraLifeBoostActive)
                    {
                        // An extra life refills health to maxHealth and hides the indicator
                        // instead of ending the run.
                        playerState.UseExtraLife();
                        extraLifeIndicator.SetActive(false);

                    }
                    else
                    {
                        // EndRun comes first, and then the death animation gets the object that
                        // dealt the last blow.
                        gameFlow.EndRun();
                        playerState.spinner.GetComponent<SpinAbility>().StartDeathAnimation(other);
                    }
                }

            }
            else if (reporter.tag == "Magnet")
            {
                if (other.tag == "RewardCoins" || other.tag == "RewardEnergy")
                {

                    other.GetComponent<RewardHolder>().Magnetize(reporter);

                }

            }
            else if (reporter.tag == "RewardKiller")
            {
                if (other.tag == "RewardCoins" || other.tag == "RewardEnergy")
                {

                    other.GetComponent<RewardHolder>().Deactivate();

                }
            }
        }

        void CreateHitParticles(GameObject obj1, GameObject obj2)
        {
            Vector3 obj1ToObj2 = (obj2.transform.position - obj1.transform.position).normalized;
            // A point on the spinner's edge facing the other object. With a local scale of 1, a
            // spinnerSizeFactor of 1.2 and the other object straight to the right, the particles
            // appear 0.6 units right of the spinner.
            Vector3 particPos = obj1.transform.position + obj1ToObj2 * obj1.transform.localScale.x * 0.5f * dataHolder.currentGeneralData.spinnerSizeFactor;

            SimplePool.Spawn(hitParticles, particPos, Quaternion.identity);
        }

        void TryToCollectReward(GameObject rewardObject)
        {

            RewardHolder rewardHolder = rewardObject.GetComponent<RewardHolder>();

            // Skips pickups that are still flying, already collected or inactive.
            if (!rewardHolder.IsCollectible())
            {
                return;
            }


            // Marked before paying, so a second touch in the same step finds the pickup no longer
            // collectible.
            rewardHolder.Collect();

            if (rewardObject.tag == "RewardCoins")
            {

                PlaySound("CollectCoins");

                // The double coin boost doubles the payout: a value of 5 earns 10.
                int finalAmount = rewardHolder.value * (playerState.isDoubleCoinBoostActive ? 2 : 1);
                EarnCurrency(finalAmount);
            }
            else if (rewardObject.tag == "RewardEnergy")
            {


                PlaySound("CollectEnergy");
                // Energy pickups heal the spinner by their value.
                spinAbility.IncreaseHealth(rewardHolder.value);

            }
        }


        #region IMPLEMENTED METHODS


        public override void OnRunEnter()
        {
            // Sets Unity's global time scale for the run.
            Time.timeScale = dataHolder.currentGeneralData.gameSpeed;

            // The indicator shows whether an extra life is held when the run begins.
            extraLifeIndicator.SetActive(playerState.isExtraLifeBoostActive);

        }


        public override void OnRunExit()
        {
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

        public override void OnRunContinue()
        {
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



        #endregion


    }
}
