// Stand-in for the LeanTween library's static API: tweens advanced once per frame by scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    /// <summary>
    /// An unbounded list in this stub, whereas LeanTween keeps a fixed pool of tween slots sized by
    /// LeanTween.init.
    /// </summary>
    private static List<LTDescr> tweens;
    private static int lastId;

    static LeanTween()
    {
        tweens = new List<LTDescr>();
        // Unsubscribe first: the host's reset re-runs this constructor.
        EngineHost.LateFrame -= Tick;
        EngineHost.LateFrame += Tick;
        EngineHost.Resetting -= Clear;
        EngineHost.Resetting += Clear;
    }

    public static LTDescr value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time)
    {
        LTDescr t = Add(gameObject, LTDescr.Kind.Value, time);
        t.onUpdate = onUpdate;
        t.from = from;
        t.to = to;
        return t;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr t = Add(gameObject, LTDescr.Kind.Move, time);
        t.toV = to;
        return t;
    }

    public static LTDescr moveX(GameObject gameObject, float x, float time)
    {
        LTDescr t = Add(gameObject, LTDescr.Kind.MoveX, time);
        t.to = x;
        return t;
    }

    public static LTDescr moveY(GameObject gameObject, float y, float time)
    {
        LTDescr t = Add(gameObject, LTDescr.Kind.MoveY, time);
        t.to = y;
        return t;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr t = Add(gameObject, LTDescr.Kind.Scale, time);
        t.toV = to;
        return t;
    }

    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float degrees, float time)
    {
        LTDescr t = Add(gameObject, LTDescr.Kind.RotateAround, time);
        t.toV = axis;
        t.to = degrees;
        return t;
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        LTDescr t = Add(rectTransform == null ? null : rectTransform.gameObject, LTDescr.Kind.Alpha, time);
        t.to = to;
        return t;
    }

    public static void cancel(GameObject gameObject)
    {
        Remove(t => ReferenceEquals(t.go, gameObject));
    }

    public static void cancel(GameObject gameObject, int uniqueId)
    {
        Remove(t => ReferenceEquals(t.go, gameObject) && t.uniqueId == uniqueId);
    }

    public static void pause(GameObject gameObject)
    {
        foreach (LTDescr t in tweens)
            if (ReferenceEquals(t.go, gameObject))
                t.paused = true;
    }

    public static void resume(GameObject gameObject)
    {
        foreach (LTDescr t in tweens)
            if (ReferenceEquals(t.go, gameObject))
                t.paused = false;
    }

    public static bool isTweening(GameObject gameObject)
    {
        return tweens.Exists(t => !t.done && ReferenceEquals(t.go, gameObject));
    }

    private static LTDescr Add(GameObject go, LTDescr.Kind kind, float time)
    {
        LTDescr t = new LTDescr();
        t.go = go;
        t.kind = kind;
        t.time = time;
        t.uniqueId = ++lastId;
        tweens.Add(t);
        return t;
    }

    private static void Remove(Predicate<LTDescr> match)
    {
        foreach (LTDescr t in tweens)
            if (match(t))
                t.done = true;
        tweens.RemoveAll(t => t.done);
    }

    private static void Clear()
    {
        Remove(t => true);
    }

    /// <summary>
    /// Tweens advance here from EngineHost.LateFrame, whereas LeanTween drives them from the Update
    /// of a GameObject it makes for itself.
    /// </summary>
    private static void Tick()
    {
        float dt = Time.deltaTime;
        var finishedNow = new List<LTDescr>();
        // Tweens added by callbacks during this pass start on the next tick.
        foreach (LTDescr t in tweens.ToArray())
        {
            if (t.done || t.paused)
                continue;
            if (t.go == null)
            {
                t.done = true;
                continue;
            }
            float step = dt;
            if (t.delay > 0)
            {
                t.delay -= step;
                if (t.delay > 0)
                    continue;
                step = -t.delay;
                t.delay = 0;
            }
            if (!t.started)
            {
                Begin(t);
                t.started = true;
            }
            t.elapsed += step;
            while (t.time > 0 && t.elapsed >= t.time && (t.legs < 0 || t.leg < t.legs - 1))
            {
                t.elapsed -= t.time;
                t.leg = t.legs < 0 ? (t.leg + 1) % 2 : t.leg + 1;
            }
            if (t.time <= 0 && t.legs > 0)
                t.leg = t.legs - 1;
            bool finished = t.legs > 0 && t.leg == t.legs - 1 && t.elapsed >= t.time;
            float p = finished || t.time <= 0 ? 1f : t.elapsed / t.time;
            if (t.pingPong && t.leg % 2 == 1)
                p = 1f - p;
            try
            {
                Apply(t, t.Ease(p));
            }
            catch (Exception e)
            {
                // A throwing update drops its tween and leaves the others running.
                EngineHost.LogException(e);
                t.done = true;
            }
            if (finished && !t.done)
            {
                t.done = true;
                finishedNow.Add(t);
            }
        }
        tweens.RemoveAll(t => t.done);
        // Every tween takes this frame's value before any end callback runs.
        foreach (LTDescr t in finishedNow)
        {
            if (t.onComplete != null)
                t.onComplete();
        }
    }

    private static void Begin(LTDescr t)
    {
        Transform tr = t.go.transform;
        switch (t.kind)
        {
            case LTDescr.Kind.Move: t.fromV = tr.position; break;
            case LTDescr.Kind.MoveX: t.from = tr.position.x; break;
            case LTDescr.Kind.MoveY: t.from = tr.position.y; break;
            case LTDescr.Kind.Scale: t.fromV = tr.localScale; break;
            case LTDescr.Kind.RotateAround: t.fromRot = tr.rotation; break;
            case LTDescr.Kind.Alpha:
                Image img = t.go.GetComponent<Image>();
                t.from = img != null ? img.color.a : 0f;
                break;
        }
    }

    private static void Apply(LTDescr t, float e)
    {
        Transform tr = t.go.transform;
        float v = t.from + (t.to - t.from) * e;
        switch (t.kind)
        {
            case LTDescr.Kind.Value:
                if (t.onUpdate != null)
                    t.onUpdate(v);
                break;
            case LTDescr.Kind.Move: tr.position = t.fromV + (t.toV - t.fromV) * e; break;
            case LTDescr.Kind.MoveX: tr.position = new Vector3(v, tr.position.y, tr.position.z); break;
            case LTDescr.Kind.MoveY: tr.position = new Vector3(tr.position.x, v, tr.position.z); break;
            case LTDescr.Kind.Scale: tr.localScale = t.fromV + (t.toV - t.fromV) * e; break;
            case LTDescr.Kind.RotateAround: tr.rotation = Quaternion.AngleAxis(t.to * e, t.toV) * t.fromRot; break;
            case LTDescr.Kind.Alpha:
                Image img = t.go.GetComponent<Image>();
                if (img != null)
                {
                    Color c = img.color;
                    c.a = v;
                    img.color = c;
                }
                break;
        }
    }
}
