/*
 * Entry points for powerup purchases, called from the UI. PurchaseMagnet sets isMagnetBoostActive
 * on the shared playerState, and nothing in this class clears it, so the flag stays set across run
 * hooks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik
{
    public class PowerupManager : TTBehaviour
    {

        #region TTBehaviour overrides

        public override void OnRunEnter()
        {

        }

        public override void OnRunExit()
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


        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }
        #endregion

        void Start()
        {

        }


        public void OpenDialog()
        {
        }

        public void PurchaseMagnet()
        {
            // No cost is checked or deducted here, and the flag is set on every call.
            playerState.isMagnetBoostActive = true;
        }

        public void PurchaseExtraLife()
        {
        }

        public void PurcahseDoubleCoins()
        {
        }

    }
}
