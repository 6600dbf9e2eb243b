/*
 * Hides the target at Start and whenever a run pauses, and shows it on resume. No other event
 * shows it, so it stays hidden until the first resume.
 */
using ObroVik;
using UnityEngine;

namespace ObroVik
{
	public class HideInPause: TTBehaviour
	{	
		/// <summary>
		/// Start and the pause hooks call SetActive on it directly, so it has to be assigned.
		/// </summary>
		public GameObject target;

		public HideInPause()
		{
		}

		private void Start()
		{
			target.SetActive(false);
		}

		public override void OnRunEnter(){ }

		public override void OnRunExit(){ }

	    public override void OnRunStart(){ }

	    public override void OnRunPause(){ 
			target.SetActive(false);
	    }

	    public override void OnRunResume(){ 
			target.SetActive(true);
	    }

	    public override void OnRunEnd(){ }

	    public override void OnRunLose(){ }

	    public override void OnRunContinue(){ }

	    public override void OnRunStartSwitchLevel(){ }

	    public override void OnRunEndSwitchLevel(){ }
	}
}
