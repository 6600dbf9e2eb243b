// Host-side driver standing in for the Unity engine's player loop (host stand-in, not the engine): scene, messages, frames, reset.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Pending
        {
            public Object target;
            public string method;
            public double due;
            public long seq;
        }

        /// <summary>
        /// This is a fixed folder under the HOME variable, unlike Unity, whose persistent data path
        /// depends on the platform and on the company and product names.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".local", "share", "ArenaGame");
        public static event Action LateFrame;
        public static event Action Resetting;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Pending> clips = new List<Pending>();
        internal static long seq;
        internal static bool inFrame;
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrame;

        public static GameObject NewPrefab(string name)
        {
            var g = new GameObject(name);
            g.assetRoot = true;
            return g;
        }

        public static void Activate(params GameObject[] roots)
        {
            foreach (GameObject g in roots) g.active = true;
            foreach (GameObject g in roots) Refresh(g);
        }

        public static void FeedTouch(TouchPhase phase, Vector2 screenPosition)
        {
            Input.Feed(phase, screenPosition);
        }

        public static void FeedKey(KeyCode key)
        {
            Input.Feed(key);
        }

        public static void FeedAxis(string axis, float value)
        {
            Input.Feed(axis, value);
        }

        public static void Run(float seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            lastFrame = clock.Elapsed.TotalSeconds;
            while (clock.Elapsed.TotalSeconds < end) PacedFrame();
        }

        public static void Frame()
        {
            lastFrame = clock.Elapsed.TotalSeconds;
            PacedFrame();
        }

        private static void PacedFrame()
        {
            double target = lastFrame + 1.0 / 60.0, now;
            while ((now = clock.Elapsed.TotalSeconds) < target) Thread.Sleep(Math.Max(1, (int)((target - now) * 1000)));
            double dt = now - lastFrame;
            lastFrame = now;
            Step(dt);
        }

        private static void Step(double dt)
        {
            inFrame = true;
            try
            {
                Input.Apply();
                Time.Advance(dt);
                foreach (MonoBehaviour m in Running())
                {
                    if (m.running && !m.started)
                    {
                        m.started = true;
                        Send(m, "Start", null);
                    }
                }
                double fd = Time.fixedDeltaTime;
                while (fd > 0 && Time.fixedTimeD + fd <= Time.timeD + 1e-9)
                {
                    Time.fixedTimeD += fd;
                    Time.inFixed = true;
                    try
                    {
                        Message(Running(), "FixedUpdate");
                        Collider2D.TriggerPass();
                    }
                    finally
                    {
                        Time.inFixed = false;
                    }
                }
                RunDue(invokes, false);
                // Only FixedUpdate and Update reach MonoBehaviours each frame, so a LateUpdate
                // method is never called here, unlike Unity, which calls it after every Update.
                Message(Running(), "Update");
                RunDue(clips, true);
                try
                {
                    LateFrame?.Invoke();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
                FlushDestroy();
            }
            finally
            {
                inFrame = false;
            }
        }

        private static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            int n = objects.Count;
            for (int i = 0; i < n; i++)
            {
                GameObject g = objects[i];
                if (!g.IsLive) continue;
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour m && m.running) list.Add(m);
                }
            }
            return list;
        }

        private static void Message(List<MonoBehaviour> list, string name)
        {
            foreach (MonoBehaviour m in list)
            {
                if (m.running && m.started) Send(m, name, null);
            }
        }

        private static void RunDue(List<Pending> list, bool clip)
        {
            var due = list.FindAll(p => p.due <= Time.timeD);
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
            foreach (Pending p in due)
            {
                if (!list.Remove(p)) continue;
                if (!clip) Send(p.target, p.method, null);
                else if (((Animator)p.target).running) ((Animator)p.target).gameObject.SendMessage(p.method);
            }
        }

        internal static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        // ---- activation ----

        internal static void Refresh(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Component c in g.components.ToArray())
            {
                if (!c.destroyed) RefreshComponent(c, g.IsLive);
            }
            foreach (Transform t in g.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void RefreshComponent(Component c, bool live)
        {
            if (live && !c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Send(c, "Awake", null);
                live = !c.destroyed && c.gameObject.IsLive;
            }
            if (c is Behaviour b)
            {
                bool want = live && b.enabledField && !b.destroyed;
                if (want == b.running) return;
                b.running = want;
                b.Switched(want);
                if (b is MonoBehaviour) Send(b, want ? "OnEnable" : "OnDisable", null);
            }
        }

        internal static IEnumerable<Component> LiveComponents(Type type)
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.IsLive) continue;
                foreach (Component c in g.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabledField)) yield return c;
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                Gather(g, all);
                foreach (GameObject x in all)
                {
                    foreach (Component c in x.components.ToArray()) SwitchOff(c);
                }
                foreach (GameObject x in all)
                {
                    foreach (Component c in x.components.ToArray())
                    {
                        if (c is MonoBehaviour && c.awoken) Send(c, "OnDestroy", null);
                    }
                }
                foreach (GameObject x in all)
                {
                    x.destroyed = true;
                    foreach (Component c in x.components) c.destroyed = true;
                }
                Transform p = g.transform.parent_;
                if (!(p is null)) p.children.RemoveAll(t => ReferenceEquals(t, g.transform));
                objects.RemoveAll(x => x.destroyed);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is ignored without a message here, whereas Unity logs an
                // error that destroying the transform component is not permitted.
                if (c is Transform) return;
                SwitchOff(c);
                if (c is MonoBehaviour && c.awoken) Send(c, "OnDestroy", null);
                c.destroyed = true;
                c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
            }
            else o.destroyed = true;
        }

        private static void SwitchOff(Component c)
        {
            if (c is Behaviour b && b.running)
            {
                b.running = false;
                b.Switched(false);
                if (b is MonoBehaviour) Send(b, "OnDisable", null);
            }
        }

        private static void Gather(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform t in g.transform.children) Gather(t.gameObject, all);
        }

        // ---- messages ----

        internal static void Send(Object target, string name, object arg)
        {
            if (target is null || target.destroyed) return;
            MethodInfo m = Lookup(target.GetType(), name, !(arg is null));
            if (m is null) return;
            try
            {
                // A message method that returns IEnumerator, such as a coroutine Start, only has
                // its iterator created here and its body never runs, whereas Unity runs it as a
                // coroutine.
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
        }

        // Most-derived class first, any visibility; a one-argument message may also be taken without its argument.
        private static MethodInfo Lookup(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
            for (Type t = type; t != null && found is null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || (withArg && n == 1))
                    {
                        if (found is null || n == 1) found = m;
                    }
                }
            }
            methods[(type, name, withArg)] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine(e);
        }

        // ---- reset ----

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.IsAsset) continue;
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.RemoveAll(x => x.destroyed);
            destroyQueue.Clear();
            invokes.Clear();
            clips.Clear();
            Collider2D.ClearPairs();
            Input.Clear();
            Time.Clear();
            inFrame = false;
            try
            {
                Resetting?.Invoke();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            ReloadDomain();
        }

        private static bool IsGameType(Type t)
        {
            return t != null && t.Assembly == typeof(EngineHost).Assembly && !(t.Namespace ?? "").StartsWith("UnityEngine");
        }

        // Like a domain reload: game statics back to default, static constructors run again, game handlers dropped.
        private static void ReloadDomain()
        {
            foreach (Delegate d in LateFrame?.GetInvocationList() ?? new Delegate[0])
            {
                if (IsGameType(d.Method.DeclaringType)) LateFrame -= (Action)d;
            }
            foreach (Delegate d in Resetting?.GetInvocationList() ?? new Delegate[0])
            {
                if (IsGameType(d.Method.DeclaringType)) Resetting -= (Action)d;
            }
            var types = new List<Type>();
            foreach (Type t in typeof(EngineHost).Assembly.GetTypes())
            {
                if (IsGameType(t) && !t.ContainsGenericParameters) types.Add(t);
            }
            foreach (Type t in types)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    try
                    {
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            foreach (Type t in types)
            {
                if (t.TypeInitializer is null) continue;
                try
                {
                    // Reflection will not run a type initializer twice; a direct call from emitted code does.
                    var dm = new DynamicMethod("Reinit", null, Type.EmptyTypes, t, true);
                    ILGenerator il = dm.GetILGenerator();
                    il.Emit(OpCodes.Call, t.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    ((Action)dm.CreateDelegate(typeof(Action)))();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }
    }
}
