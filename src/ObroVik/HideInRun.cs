/*
 * Does the inverse of HideInMenu: the target is shown at Start and on run exit, and hidden while a
 * run is entered.
 */
using ObroVik;
using UnityEngine;

namespace ObroVik
{
	public class HideInRun: TTBehaviour
	{	
		public GameObject target;
				

		public HideInRun()
		{
		}

		#region Unity Events
		private void Start()
		{
			// Showing it at Start means the object is visible in the menu before any run event
			// fires.
			target.SetActive(true);
		}
		#endregion Unity Events

		public override void OnRunEnter()
		{
			target.SetActive(false);
		}

		public override void OnRunExit()
		{
			target.SetActive(true);
		}

	    public override void OnRunStart(){ }

	    public override void OnRunPause(){ }

	    public override void OnRunResume(){ }

	    public override void OnRunEnd(){ }

	    public override void OnRunLose(){ }

	    public override void OnRunContinue(){ }

	    public override void OnRunStartSwitchLevel(){ }

	    public override void OnRunEndSwitchLevel(){ }
	}
}
