// Stand-in for LeanTween's LTDescr (one running tween and its chained setters).
using System;
using UnityEngine;

public class LTDescr
{
    internal enum Kind { Value, Move, MoveX, MoveY, Scale, RotateAround, Alpha }

    public int uniqueId;
    internal Kind kind;
    internal GameObject go;
    internal Action<float> onUpdate;
    internal Action onComplete;
    internal float from, to, time, delay, elapsed;
    internal Vector3 fromV, toV;
    internal Quaternion fromRot;
    internal AnimationCurve curve;
    internal bool sine, pingPong, started, paused, done;
    internal int legs = 1, leg;   // legs < 0: forever

    public LTDescr setEase(AnimationCurve curve)
    {
        this.curve = curve;
        sine = false;
        return this;
    }

    public LTDescr setEaseInOutSine()
    {
        curve = null;
        sine = true;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setRepeat(int repeat)
    {
        pingPong = false;
        legs = repeat < 0 ? -1 : Math.Max(repeat, 1);
        return this;
    }

    public LTDescr setLoopPingPong(int loops)
    {
        pingPong = true;
        legs = loops < 0 ? -1 : Math.Max(loops, 1) * 2;
        return this;
    }

    /// <summary>
    /// Eases only by a curve, by in-out sine or linearly, while LeanTween's LTDescr also has
    /// setters such as setEaseOutQuad and setEaseLinear.
    /// </summary>
    internal float Ease(float p)
    {
        if (curve != null)
            return curve.Evaluate(p);
        if (sine)
            return (float)(1.0 - Math.Cos(Math.PI * p)) * 0.5f;
        return p;
    }
}
