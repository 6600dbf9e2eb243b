/*
 * Passes free-text input from the UI to debugManager as a parameter value. The parameter name is
 * the GameObject name with "FreeParamPanel" removed, and the run hooks take no action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


namespace ObroVik
{
    public class FreeParamPanelController : TTBehaviour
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

        public void ValueChanged(string value)
        {
            // A panel named "LivesFreeParamPanel" sets "Lives"; the text goes through unchanged,
            // including an empty string.
            string param = gameObject.name.Replace("FreeParamPanel", string.Empty);
            debugManager.SetParam(param, value);
        }
    }
}
