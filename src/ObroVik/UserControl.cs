using UnityEngine;

namespace ObroVik
{
public abstract class UserControl : TTBehaviour
{	
	protected abstract void TouchStart();
	protected abstract void TouchMoveDist(float x, float y);
	protected abstract void TouchMovePos(float x, float y);
	protected abstract void TouchStop();
		
	private Vector3 lp;
	private Vector3 cp;
		
	protected void Update () {
		if(Input.GetKeyDown(KeyCode.Space))	TouchStart();
		if(Input.GetKeyUp(KeyCode.Space)) TouchStop();
		// Keyboard axes are divided by 10 to send a small per-frame step in place of a finger
		// drag.
		if(Input.GetAxis("Horizontal") != 0) TouchMoveDist(Input.GetAxis("Horizontal")/10, 0);
		if(Input.GetAxis("Vertical") != 0) TouchMoveDist(0, Input.GetAxis("Vertical")/10);
		
		// Touch handling needs exactly one finger; multi-touch frames are skipped, but for the first
		// finger lifting or being cancelled, which still stops the control.
		if (Input.touchCount != 1) {
			if (Input.touchCount > 1 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)) TouchStop();
			return;
		}
		Touch touch = Input.GetTouch(0);
		if (touch.phase == TouchPhase.Began) {
			lp = touch.position;
			cp = touch.position;
			TouchStart();
		} 
		else if (touch.phase == TouchPhase.Moved) {
			cp = touch.position;	
			float dx = (cp.x-lp.x);
			float dy = (cp.y-lp.y);
			
			// lp is moved to the current point so each call gets the change since the last frame,
			// not since the touch began.
			lp = cp;
	        TouchMoveDist(dx, dy);
			TouchMovePos(cp.x, cp.y);
		}
		else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
			cp = touch.position;
			TouchStop();
		}
	}
	

	
	#region Unity Events
	private void FixedUpdate()
	{
		
	}
	#endregion Unity Events

	public override void OnRunEnter(){ }

	public override void OnRunExit(){ }

	public override void OnRunStartSwitchLevel(){ }
	}
}
