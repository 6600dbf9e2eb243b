/*
 * Spins the target about its Y axis while the game is in the menu, and hides it for the length of
 * a run.
 */
using ObroVik;
using UnityEngine;

namespace ObroVik
{
	public class RotateInMenu: TTBehaviour
	{	
		public GameObject target;
		
		private float rotateY;

		public RotateInMenu()
		{
		}

		private void Start()
		{
			// Time scale is reset to 1 because Unity stops calling FixedUpdate while it is zero,
			// which would freeze the spin.
			Time.timeScale = 1;
			rotateY = 0;
			target.SetActive(true);
		}

		public override void OnRunEnter()
		{
			target.SetActive(false);
		}

		public override void OnRunExit()
		{
			target.SetActive(true);
		}

#region Unity Events
		public void FixedUpdate()
		{
			if ( !IsInMenu()) return;

			// Each fixed step subtracts 45 times the step length, so the object turns 45 degrees
			// per second in the negative direction; at a 0.02 s step that is 0.9 degrees.
			rotateY += -45f*Time.fixedDeltaTime;

			// X and Z are read back so that only Y is overwritten.
			Vector3 v = target.transform.localEulerAngles;

			target.transform.localEulerAngles = new Vector3(v.x, rotateY, v.z);
		}
#endregion Unity Events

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
