/*
 * Turns the input that UserControl forwards (Space key down or a one-finger touch beginning) into
 * a single tap event for subclasses; stops and moves are ignored.
 */
using UnityEngine;

namespace ObroVik
{
public abstract class ATapControl : UserControl
{	
	public enum Control {
		TapToShrink,
		TapToExpand,
		DoubleTap,
		DragHorizontal,
		DragVertical
	}
	
	public Control control;
	
	protected abstract void OnTap();
	
	/// <summary>
	/// Each touch start calls the subclass's OnTap first, then logs.
	/// </summary>
	protected override void TouchStart()
	{
		OnTap();
        Debug.Log("Tap");
	}
	
	protected override void TouchStop()
	{
	}
	
	protected override void TouchMoveDist (float x, float y)
	{
	}
	
	protected override void TouchMovePos (float x, float y)
	{
	}

	public override void OnRunEnter(){ }

	public override void OnRunExit(){ }

	public override void OnRunStartSwitchLevel(){ }
}
}
