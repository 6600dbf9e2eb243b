/*
 * Forwards a dropdown choice to debugManager. The parameter is keyed by the panel's GameObject
 * name with "DropListPanel" removed, and the run hooks take no action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace ObroVik
{
    public class DropDownPanelController : TTBehaviour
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

		public void ValueChanged(int index)
		{
            // A panel named "SpeedDropListPanel" writes to parameter "Speed"; Replace removes
            // every occurrence, not only a suffix.
            string param = gameObject.name.Replace("DropListPanel", string.Empty); 
            // The parameter is first cleared to an empty string, then set to the chosen option's
            // text.
            debugManager.SetParam(param, string.Empty);
           
            // index comes from the Dropdown child; an index outside its options throws.
            var val = transform.FindChild("Dropdown").gameObject.GetComponent<Dropdown>();
            debugManager.SetParam(param, val.options[index].text);
        }
    }
}
