// Stand-in for the Unity engine's Component, Behaviour, MonoBehaviour and ScriptableObject (host stand-in, not the engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            // Any string is accepted here, unlike Unity, which throws when the tag is not defined
            // in the project's tag list.
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool running;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (!destroyed && !(gameObject is null)) EngineHost.RefreshComponent(this, gameObject.IsLive);
            }
        }

        // Host hooks for engine components (Animator) when they start or stop running.
        internal virtual void Switched(bool on)
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            // A method name that does not exist is skipped without a word when it falls due,
            // unlike Unity, which logs an error that the method could not be called.
            EngineHost.invokes.Add(new EngineHost.Pending { target = this, method = methodName, due = Time.Now + time, seq = EngineHost.seq++ });
        }

        public void CancelInvoke()
        {
            EngineHost.invokes.RemoveAll(p => ReferenceEquals(p.target, this));
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.invokes.RemoveAll(p => ReferenceEquals(p.target, this) && p.method == methodName);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            EngineHost.Send(so, "Awake", null);
            EngineHost.Send(so, "OnEnable", null);
            return so;
        }
    }
}
