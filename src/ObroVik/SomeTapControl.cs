/*
 * A concrete tap control whose run hooks are all empty. Its OnTap checks IsPlaying first, so a tap
 * outside active play stops there.
 */
using UnityEngine;

namespace ObroVik
{
public class SomeTapControl : ATapControl {

    public override void OnRunEnter() { }

    public override void OnRunStart() { }

    public override void OnRunEnd() { }

    public override void OnRunExit() { }

    public override void OnRunPause() { }

    public override void OnRunResume() { }

    public override void OnRunContinue() { }

    public override void OnRunLose() { }

    public override void OnRunStartSwitchLevel() { }

    public override void OnRunEndSwitchLevel() { }

    protected override void OnTap() {
        if(!IsPlaying()) return;
	}
}
}
