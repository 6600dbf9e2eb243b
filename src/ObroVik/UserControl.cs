using UnityEngine;

namespace ObroVik
{
public abstract class UserControl : TTBehaviour
{	
	protected abstract void TouchStart();
	protected abstract void TouchMoveDist(float x, float y);
	protected abstract void TouchMovePos(float x, float y);
	protected abstract void TouchStop();
		
	private Vector3 lastPosition;
	private Vector3 currentPosition;
		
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
			lastPosition = touch.position;
			currentPosition = touch.position;
			TouchStart();
		} 
		else if (touch.phase == TouchPhase.Moved) {
			currentPosition = touch.position;	
			float dx = (currentPosition.x-lastPosition.x);
			float dy = (currentPosition.y-lastPosition.y);
			
			// lastPosition is moved to the current point so each call gets the change since the last
			// frame, not since the touch began.
			lastPosition = currentPosition;
	        TouchMoveDist(dx, dy);
			TouchMovePos(currentPosition.x, currentPosition.y);
		}
		else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
			currentPosition = touch.position;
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
