// Stand-in for the Unity engine's Time, Input, Touch, TouchPhase and KeyCode (host stand-in, not the engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, fixedTimeD;
        internal static bool inFixed;
        private static float delta, unscaledDelta;

        public static float time
        {
            get { return (float)(inFixed ? fixedTimeD : timeD); }
        }

        public static float deltaTime
        {
            get { return inFixed ? fixedDeltaTime : delta; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        internal static double Now
        {
            get { return inFixed ? fixedTimeD : timeD; }
        }

        internal static void Advance(double unscaled)
        {
            unscaledDelta = (float)Math.Min(unscaled, 1.0 / 3.0);
            delta = unscaledDelta * timeScale;
            timeD += delta;
        }

        internal static void Clear()
        {
            timeD = fixedTimeD = 0;
            delta = unscaledDelta = 0;
            inFixed = false;
            timeScale = 1f;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static readonly Queue<Touch> touchFeed = new Queue<Touch>();
        private static readonly HashSet<KeyCode> keyFeed = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axisFeed = new Dictionary<string, float>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        private static bool touching;
        private static Touch touch;
        private static Vector3 mouse;

        internal static void Feed(TouchPhase phase, Vector2 pos)
        {
            touchFeed.Enqueue(new Touch { position = pos, phase = phase });
        }

        internal static void Feed(KeyCode key)
        {
            keyFeed.Add(key);
        }

        internal static void Feed(string axis, float value)
        {
            axisFeed[axis] = value;
        }

        // Start of a frame: one queued touch step, fed keys and axes take effect.
        internal static void Apply()
        {
            if (touchFeed.Count > 0)
            {
                touch = touchFeed.Dequeue();
                touching = true;
                mouse = touch.position;
            }
            else if (touching)
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) touching = false;
                else touch.phase = TouchPhase.Stationary;
            }
            up = down;
            down = new HashSet<KeyCode>(keyFeed);
            keyFeed.Clear();
            foreach (var a in axisFeed) axes[a.Key] = a.Value;
            axisFeed.Clear();
        }

        internal static void Clear()
        {
            touchFeed.Clear();
            keyFeed.Clear();
            axisFeed.Clear();
            axes.Clear();
            down.Clear();
            up.Clear();
            touching = false;
            mouse = Vector3.zero;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            // This reads the same set as GetKeyDown, so a fed key is held for only the one frame
            // it was fed, unlike Unity, where GetKey stays true as long as the key is held.
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            // This reports the keys fed in the previous frame, so every key counts as released one
            // frame after it was fed.
            return up.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            // An axis that was never fed reads 0 here, unlike Unity, which throws an
            // ArgumentException for an axis that is not set up.
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        public static int touchCount
        {
            // At most one touch is ever reported here, whereas Unity reports every finger on the
            // screen.
            get { return touching ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (!touching || index != 0) throw new ArgumentException("Index out of bounds.");
            return touch;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && touching && touch.phase == TouchPhase.Began;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && touching && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && touching && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }
    }
}
