// Stand-in for the Unity engine's GameObject (host stand-in, not the engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool assetRoot;
        internal bool loading;
        private Transform tr;

        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t)))
        {
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect)
        {
            objName = name;
            tr = rect ? new RectTransform() : new Transform();
            tr.gameObject = this;
            components.Add(tr);
            EngineHost.objects.Add(this);
        }

        public Transform transform
        {
            get { return tr; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; !(t is null); t = t.parent_)
                {
                    if (!t.gameObject.active) return false;
                }
                return true;
            }
        }

        // Live: in the scene (not an asset, not being cloned), active in hierarchy, not destroyed.
        internal bool IsLive
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = tr; !(t is null); t = t.parent_)
                {
                    GameObject g = t.gameObject;
                    if (!g.active || g.assetRoot || g.loading) return false;
                }
                return true;
            }
        }

        internal bool IsAsset
        {
            get
            {
                for (Transform t = tr; !(t is null); t = t.parent_)
                {
                    if (t.gameObject.assetRoot || t.gameObject.loading) return true;
                }
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(RectTransform).IsAssignableFrom(type))
            {
                if (!(tr is RectTransform)) ReplaceTransform();
                return tr;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineHost.RefreshComponent(c, IsLive);
            return c;
        }

        private void ReplaceTransform()
        {
            var r = new RectTransform();
            r.gameObject = this;
            r.lp = tr.lp;
            r.lr = tr.lr;
            r.ls = tr.ls;
            r.parent_ = tr.parent_;
            r.children.AddRange(tr.children);
            foreach (Transform c in r.children) c.parent_ = r;
            if (!(r.parent_ is null))
            {
                List<Transform> sib = r.parent_.children;
                sib[sib.FindIndex(x => ReferenceEquals(x, tr))] = r;
            }
            components[0] = r;
            tr.destroyed = true;
            tr = r;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) return t;
            }
            return default(T);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            return FindDown<T>(this, includeInactive);
        }

        private static T FindDown<T>(GameObject g, bool includeInactive)
        {
            if (!includeInactive && !g.active) return default(T);
            T found = g.GetComponent<T>();
            if (found != null) return found;
            foreach (Transform c in g.tr.children)
            {
                found = FindDown<T>(c.gameObject, includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; !(t is null); t = t.parent_)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive || activeInHierarchy, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject g, bool ok, bool includeInactive, List<T> list)
        {
            if (!ok || (!includeInactive && !g.active)) return;
            foreach (Component c in g.components)
            {
                if (!c.destroyed && c is T t) list.Add(t);
            }
            foreach (Transform c in g.tr.children) Collect(c.gameObject, true, includeInactive, list);
        }

        public void SendMessage(string methodName)
        {
            // A message that no component on the object handles is dropped without a word, unlike
            // Unity's default, which logs an error that the message has no receiver.
            if (!IsLive) return;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour m) EngineHost.Send(m, methodName, null);
            }
        }

        public static GameObject Find(string name)
        {
            // The name is compared whole, so a name containing '/' is not read as a path down the
            // hierarchy, unlike Unity's GameObject.Find.
            foreach (GameObject g in EngineHost.objects.ToArray())
            {
                if (g.objName == name && g.IsLive) return g;
            }
            return null;
        }
    }
}
