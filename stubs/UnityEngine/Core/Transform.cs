// Stand-in for the Unity engine's Transform and RectTransform (host stand-in, not the engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp = Vector3.zero;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (IsNull(p)) p = null;
            if (ReferenceEquals(p, parent_)) return;
            for (Transform t = p; !(t is null); t = t.parent_)
            {
                if (ReferenceEquals(t, this)) return;
            }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (!(parent_ is null)) parent_.children.RemoveAll(x => ReferenceEquals(x, this));
            parent_ = p;
            if (!(p is null)) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            EngineHost.Refresh(gameObject);
        }

        private static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        private static Quaternion Inv(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * new Vector3(ls.x * p.x, ls.y * p.y, ls.z * p.z);
            return parent_ is null ? v : parent_.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 v = Inv(lr) * ((parent_ is null ? w : parent_.InverseTransformPoint(w)) - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        public Vector3 position
        {
            get { return parent_ is null ? lp : parent_.TransformPoint(lp); }
            set { lp = parent_ is null ? value : parent_.InverseTransformPoint(value); }
        }

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        public Quaternion rotation
        {
            get { return parent_ is null ? lr : parent_.rotation * lr; }
            set { lr = parent_ is null ? value : Inv(parent_.rotation) * value; }
        }

        public Quaternion localRotation
        {
            get { return lr; }
            set { lr = value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return lr.eulerAngles; }
            set { lr = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return ls; }
            set { ls = value; }
        }

        /// <summary>
        /// Multiplies scales component by component and ignores rotation; Unity takes the value
        /// from the world matrix, so the two differ under a rotated parent with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                if (parent_ is null) return ls;
                Vector3 p = parent_.lossyScale;
                return new Vector3(p.x * ls.x, p.y * ls.y, p.z * ls.z);
            }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public void Rotate(Vector3 eulers)
        {
            lr = lr * Quaternion.Euler(eulers);
        }

        // Name or "a/b/c" path below this transform; inactive children count.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.gameObject.objName == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next is null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// Adds nothing to Transform here; Unity's RectTransform has anchors, pivot, sizeDelta and
    /// rect.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
