// Stand-in for the Unity engine's Object base class (host stand-in, not the engine): identity, destroy, instantiate, find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        internal string objName = "";

        public string name
        {
            get { return this is Component c && !(c.gameObject is null) ? c.gameObject.objName : objName; }
            set
            {
                if (this is Component c && !(c.gameObject is null)) c.gameObject.objName = value;
                else objName = value;
            }
        }

        internal static bool IsNull(Object o)
        {
            return o is null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other is null) return destroyed;
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            // Outside a frame the object is destroyed at once, unlike Unity, which always waits
            // until after the current Update loop.
            if (EngineHost.inFrame) EngineHost.destroyQueue.Add(obj);
            else EngineHost.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in EngineHost.LiveComponents(type)) return c;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Component c in EngineHost.LiveComponents(typeof(T))) list.Add((T)(Object)c);
            return list.ToArray();
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        // ---- cloning ----

        private static Object Clone(Object original, Transform parent, bool setPose, Vector3 pos, Quaternion rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            var made = new List<GameObject>();
            GameObject root = CloneTree(src, map, made);
            root.objName = src.objName + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
            }
            Transform rt = root.transform;
            if (!(parent is null)) rt.SetParent(parent, false);
            else if (setPose)
            {
                rt.lp = pos;
                rt.lr = rot;
            }
            else
            {
                rt.lp = src.transform.position;
                rt.lr = src.transform.rotation;
            }
            foreach (GameObject g in made) g.loading = false;
            EngineHost.Refresh(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, Object> map, List<GameObject> made)
        {
            var g = new GameObject(src.objName, src.transform is RectTransform);
            g.loading = true;
            made.Add(g);
            g.tag = src.tag;
            g.active = src.active;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.lp = src.transform.lp;
            g.transform.lr = src.transform.lr;
            g.transform.ls = src.transform.ls;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = g;
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                GameObject cg = CloneTree(child.gameObject, map, made);
                cg.transform.parent_ = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        private static bool IsCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(ScriptableObject);
        }

        // Engine-side classes keep all their fields; game classes only public and [SerializeField] ones.
        private static void CopyFields(object src, object dst, Dictionary<object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && !IsCore(t) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && !HasSerializeField(f)) continue;
                    if (CopyValue(f.GetValue(src), map, depth, out object v)) f.SetValue(dst, v);
                }
            }
        }

        private static bool HasSerializeField(FieldInfo f)
        {
            foreach (CustomAttributeData a in f.CustomAttributes)
            {
                if (a.AttributeType.Name == "SerializeFieldAttribute") return true;
            }
            return false;
        }

        private static bool CopyValue(object v, Dictionary<object, Object> map, int depth, out object result)
        {
            result = v;
            // A null field stays null in the copy, whereas Unity's serializer gives a null field
            // of a serializable class type a new instance.
            if (v is null || v is string) return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out Object m)) result = m;
                return true;
            }
            if (v is Delegate) return false;
            Type vt = v.GetType();
            if (vt.IsValueType) return true;
            if (depth > 10) return false;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    if (CopyValue(a.GetValue(i), map, depth + 1, out object e)) na.SetValue(e, i);
                }
                result = na;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v)
                {
                    if (CopyValue(e, map, depth + 1, out object ne)) nl.Add(ne);
                }
                result = nl;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !(vt.Namespace ?? "").StartsWith("System"))
            {
                object n = Activator.CreateInstance(vt, true);
                CopyFields(v, n, map, depth + 1);
                result = n;
                return true;
            }
            return false;
        }
    }
}
