/*
 * On entering a run, sizes this object and toggles its particle effect according to whether the
 * player's magnet boost is active.
 */
using ObroVik;
using UnityEngine;

namespace ObroVik
{
	public class MagnetHolder : TTBehaviour
	{
		public GameObject magnetParticles;
					
		private void Start ()
        {
			magnetParticles.SetActive(false);
        }
		
		#region Events
		public override void OnRunEnter()
		{
			// Without the boost the scale is reset to one, so a boosted size from an earlier run
			// does not carry over.
			Vector3 scale = Vector3.one;

			if (playerState.isMagnetBoostActive)
			{
				// Z stays 1 so only X and Y grow; for example, a multiplier of 2 gives a scale of
				// (2, 2, 1).
				scale = new Vector3(dataHolder.currentGeneralData.boostMagnetScaleMultiplier, 
										dataHolder.currentGeneralData.boostMagnetScaleMultiplier, 1);

				magnetParticles.SetActive(true);
			}
            else{
				magnetParticles.SetActive(false);
			}

			transform.localScale = scale;

		}

		public override void OnRunExit(){ 
		}

	    public override void OnRunStart(){ }

	    public override void OnRunPause(){ }

	    public override void OnRunResume(){ }

	    public override void OnRunEnd(){ }

	    public override void OnRunLose(){ }

	    public override void OnRunContinue(){ }

	    public override void OnRunStartSwitchLevel(){ }

	    public override void OnRunEndSwitchLevel(){ }
		#endregion Events
  }
}
