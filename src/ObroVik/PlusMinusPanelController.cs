/*
 * Turns plus and minus clicks into debugManager increase and decrease calls for one parameter. The
 * parameter's name is the GameObject name with "PlusMinusPanel" removed, and the run hooks take no
 * action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace ObroVik
{
    public class PlusMinusPanelController : TTBehaviour
    {
        #region TTBehaviour overrides
		public override void OnRunEnter()
		{
		}

		public override void OnRunStart()
		{
		}

		public override void OnRunEnd()
		{
		}

		public override void OnRunExit()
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

        public void PlusButtonClicked()
        {
            // A panel named "SpeedPlusMinusPanel" targets "Speed"; Replace removes every
            // occurrence of the text, not just a suffix.
            string param = gameObject.name.Replace("PlusMinusPanel", string.Empty);
            debugManager.IncreaseParam(param);
        }

        public void MinusButtonClicked()
        {          
            string param = gameObject.name.Replace("PlusMinusPanel", string.Empty);
            // Same name rule as the plus button, so both buttons always act on one parameter.
            debugManager.DecreaseParam(param);
        }
    }
}
