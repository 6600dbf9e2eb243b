/*
 * Shows the player's health as a dial angle, a percentage text and a background flash when health
 * drops. It follows the static PlayerState.OnHealthUpdated event from Start until OnDestroy, and
 * rereads health directly when a run starts or continues.
 */
using ObroVik;
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik
{
	public class SpeedMeter: TTBehaviour
	{	
		public float minAngle;
		public float maxAngle;

		public float currentAngle;

		public GameObject dialCenter;
		public Text speedText;

		public Image bg;

		public SpeedMeter()
		{
		}

		private void Start()
		{
			AddListeners();
		}

		private void AddListeners()
		{
			PlayerState.OnHealthUpdated += PlayerState_OnHealthUpdated;
		}


		private void PlayerState_OnHealthUpdated(float health, bool didIncrease)
		{
			if ( !IsPlaying() && !IsInLoseDialog()) return;

			// Health maps linearly onto the dial: with maxHealth 100, health 25, minAngle 0 and
			// maxAngle 180, the ratio is 0.25, the angle 45 and the text "25".
			float ratio = health / dataHolder.currentGeneralData.maxHealth; 
			float angle = minAngle + (maxAngle - minAngle)*ratio;
			currentAngle = angle;

			dialCenter.transform.localEulerAngles = new Vector3(0, 0, currentAngle);

			speedText.text = Mathf.Round(ratio*100f) + "";

			if ( !didIncrease) ShowHitEffect();
		}

		private void ReadHealth()
		{
			SetBGAlpha(0);
			// This clears the flash and passes didIncrease as true, so a direct reread never
			// triggers the hit effect.
			PlayerState_OnHealthUpdated(playerState.Health, true);
		}

		private void ShowHitEffect()
		{
			if ( LeanTween.isTweening(gameObject) ) return;

			LeanTween.cancel(gameObject);
			SetBGAlpha(0);
			// Alpha rises to 1 over 0.15 s and ping-pongs back once, leaving the background
			// transparent again.
			LeanTween.alpha(bg.rectTransform, 1, 0.15f).setEaseInOutSine().setLoopPingPong(1);
		}

		private void SetBGAlpha(float a)
		{
			Color col = bg.color;
			col.a = a;
			bg.color = col;
		}


		private void RemoveListeners()
		{
			PlayerState.OnHealthUpdated -= PlayerState_OnHealthUpdated;
		}



		public override void OnDestroy()
		{
			base.OnDestroy();

			RemoveListeners();
		}

	    public override void OnRunEnter(){ }

	    public override void OnRunExit(){ }

	    public override void OnRunStart(){
	    	ReadHealth();
	    }

	    public override void OnRunPause(){ }

	    public override void OnRunResume(){ }

	    public override void OnRunEnd(){ }

	    public override void OnRunLose(){ }

	    public override void OnRunContinue(){
	    	ReadHealth();
	    }

	    public override void OnRunStartSwitchLevel(){ }

	    public override void OnRunEndSwitchLevel(){ }
	}
}
