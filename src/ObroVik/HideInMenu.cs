/*
 * Keeps the target object hidden outside a run: Start and OnRunExit deactivate it, and only
 * OnRunEnter activates it.
 */
using ObroVik;
using UnityEngine;

namespace ObroVik
{
	public class HideInMenu: TTBehaviour
	{	
		/// <summary>
		/// Start and both run hooks call SetActive on it directly, so it has to be set in the
		/// Inspector.
		/// </summary>
		public GameObject target;

		public HideInMenu()
		{
		}

		private void Start()
		{
			target.SetActive(false);
		}

		public override void OnRunEnter()
		{
			target.SetActive(true);
		}

		public override void OnRunExit()
		{
			target.SetActive(false);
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
