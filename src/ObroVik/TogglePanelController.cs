/*
 * Reports a UI toggle as a debug parameter, named from the GameObject with "TogglePanel" removed;
 * the run hooks take no action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ObroVik
{    
    public class TogglePanelController : TTBehaviour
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

        public void ToggleValueChanged(bool value)
        {
            string param = gameObject.name.Replace("TogglePanel", string.Empty);
            // The value goes as the text "True" or "False"; a null debugManager is checked for
            // here, and the change is then dropped.
            if (debugManager != null)
                debugManager.SetParam(param, value ? "True" : "False");
        }


    }

}
