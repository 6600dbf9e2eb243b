/*
 * Passes a setup string from the UI to debugManager.Save. The run hooks take no action, so saving
 * behaves the same in every run state.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ObroVik
{
    public class SavePanelControl : TTBehaviour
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

        public void Save(string setup)
        {
            // The setup string is forwarded unchanged.
            debugManager.Save(setup);
        }
    }
}
