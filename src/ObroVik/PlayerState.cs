/*
 * Holds the player's run state: health, the three purchasable boosts and the arena's bounds. Every
 * health change goes through the Health setter, which raises the static OnHealthUpdated event
 * before it stores the value. Awake loads the boost flags from TTPlayerPrefs and derives the arena
 * rectangle and the spinner radius, which other behaviours read. A purchase stores a boost flag
 * and sets the matching field, and OnRunExit clears both, so a bought boost lasts until the run is
 * exited or, for the extra life, until it is used.
 */
using UnityEngine;
using System;

namespace ObroVik

{
    public class PlayerState : TTBehaviour
    {

        /// <summary>
        /// Starts with an empty handler, so it can be raised with no subscribers. The float is the
        /// new health, and the bool is true only when health rose.
        /// </summary>
        public static event Action<float, bool> OnHealthUpdated = delegate (float f, bool b) { };
                
        /// <summary>
        /// Half the x scale of the spinner's "Collider" child, set in Awake: a scale of 0.6 gives
        /// 0.3. SpearBehaviour subtracts it to measure distance to the spinner's edge.
        /// </summary>
        public float spinnerRadius;

        private float health;
        public GameObject spinner;
        public RectTransform arena;




        #region ADVANCE PROPERTIES



        public bool isMagnetBoostActive;
        public bool isExtraLifeBoostActive;
        public bool isDoubleCoinBoostActive;






        #endregion



        #region COMPUTED PROPERTIES

        /// <summary>
        /// True when at least one of the three boosts is on.
        /// </summary>
        public bool isBoostActive
        {
            get
            {
                return (isMagnetBoostActive || isExtraLifeBoostActive || isDoubleCoinBoostActive);
            }
        }



        public float Health
        {
            // The event fires before health is stored, so a handler that reads Health still sees
            // the old value. Setting an equal value passes false.
            set
            {
                bool isGainingHealth = value > health;
                OnHealthUpdated(value, isGainingHealth);
                health = value;
            }
            get
            {
                return health;
            }
        }

        #endregion


        #region PUBLIC METHODS


        public void DescreaseHealth(float amount)
        {

            // Does nothing once health has reached zero or less, so a dead player neither vibrates
            // nor raises the event again.
            if (health > 0)
            {

                if (TTUserSettings.VibratesOn)
                {
                    Handheld.Vibrate();
                }

                // Clamps at zero: with 15 health and 20 damage the result is 0, the exact value
                // PlayManager tests for.
                Health = Mathf.Max(health - amount, 0);

            }

        }

        public void IncreaseHealth(float amount, float max)
        {

        }

        public void Awake()
        {
            base.Awake();

            isMagnetBoostActive = TTPlayerPrefs.GetBool("MagnetBoostActive", false);
            isExtraLifeBoostActive = TTPlayerPrefs.GetBool("ExtraLifeBoostActive", false);
            isDoubleCoinBoostActive = TTPlayerPrefs.GetBool("DoubleCoinBoostActive", false);


            // Treats the arena as a rectangle centred on its position, with its scale as width and
            // height. At x 0 with scale 10, minX is -5 and maxX is 5. RewardHolder clamps reward
            // targets to these bounds.
            minX = arena.position.x + arena.localScale.x * -0.5f;
            maxX = arena.position.x + arena.localScale.x * 0.5f;
            minY = arena.position.y + arena.localScale.y * -0.5f;
            maxY = arena.position.y + arena.localScale.y * 0.5f;

            spinnerRadius = spinner.transform.Find("Collider").localScale.x * 0.5f;
        }

        public void PurchaseMagnet()
        {
            // The currency is paid first, and then the flag is stored so that Awake reads it back.
            PayCurrency(dataHolder.currentGeneralData.boostCostMagnet);
            TTPlayerPrefs.SetBool("MagnetBoostActive", true);
            isMagnetBoostActive = true;
        }

        public void PurchaseExtraLife()
        {
            PayCurrency(dataHolder.currentGeneralData.boostCostExtraLife);
            TTPlayerPrefs.SetBool("ExtraLifeBoostActive", true);
            isExtraLifeBoostActive = true;
        }

        public void PurchaseDoubleCoins()
        {
            PayCurrency(dataHolder.currentGeneralData.boostCostDoubleCoin);
            TTPlayerPrefs.SetBool("DoubleCoinBoostActive", true);
            isDoubleCoinBoostActive = true;
        }

        public void UseExtraLife()
        {

            // Goes through the setter, so listeners see a health gain. The boost is then spent and
            // cleared from storage.
            Health = dataHolder.currentGeneralData.maxHealth;
            TTPlayerPrefs.SetBool("ExtraLifeBoostActive", false);
            isExtraLifeBoostActive = false;

        }

        #endregion



        #region PRIVATE METHODS




        #endregion







        #region IMPLEMENTED METHODS


        public override void OnRunEnter()
        {

        }

        public override void OnRunStart()
        {

        }

        public override void OnRunPause()
        {

        }

        public override void OnRunResume()
        {
        }

        public override void OnRunEnd()
        {

        }

        public override void OnRunLose()
        {
        }

        public override void OnRunContinue()
        {
        }

        public override void OnRunExit()
        {

            // Only stored flags that are on are cleared, and then all three fields are reset, so
            // boosts do not carry into the next run.
            if (isMagnetBoostActive)
            {
                TTPlayerPrefs.SetBool("MagnetBoostActive", false);
            }

            if (isExtraLifeBoostActive)
            {
                TTPlayerPrefs.SetBool("ExtraLifeBoostActive", false);
            }

            if (isDoubleCoinBoostActive)
            {
                TTPlayerPrefs.SetBool("DoubleCoinBoostActive", false);
            }

            isMagnetBoostActive = false;
            isExtraLifeBoostActive = false;
            isDoubleCoinBoostActive = false;

        }

        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }




        #endregion


        /// <summary>
        /// Arena bounds, filled in Awake from the arena transform.
        /// </summary>
        public float minX;
        public float maxX;
        public float minY;
        public float maxY;


    }
}
