// Stand-in for the Unity engine's 2D colliders and trigger messages (host stand-in, not the engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        private static Dictionary<long, Collider2D[]> pairs = new Dictionary<long, Collider2D[]>();

        // World shape: centre, circle radius (or -1 for a box), box half sizes along the box axes u and v.
        private struct Shape
        {
            public float cx, cy, r, hx, hy, ux, uy, vx, vy;
        }

        private Shape GetShape()
        {
            Transform t = transform;
            Vector3 c = t.TransformPoint(new Vector3(offset.x, offset.y, 0));
            Vector3 s = t.lossyScale;
            var sh = new Shape { cx = c.x, cy = c.y, r = -1 };
            if (this is CircleCollider2D circle)
            {
                sh.r = circle.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                return sh;
            }
            Vector2 size = this is BoxCollider2D box ? box.size : Vector2.zero;
            Vector3 u = t.rotation * Vector3.right, v = t.rotation * Vector3.up;
            sh.hx = Math.Abs(size.x * s.x) / 2;
            sh.hy = Math.Abs(size.y * s.y) / 2;
            sh.ux = u.x;
            sh.uy = u.y;
            sh.vx = v.x;
            sh.vy = v.y;
            return sh;
        }

        private static bool Overlap(Shape a, Shape b)
        {
            float dx = b.cx - a.cx, dy = b.cy - a.cy;
            if (a.r >= 0 && b.r >= 0) return dx * dx + dy * dy < (a.r + b.r) * (a.r + b.r);
            if (a.r >= 0) return CircleBox(b, a.cx, a.cy, a.r);
            if (b.r >= 0) return CircleBox(a, b.cx, b.cy, b.r);
            float[] axes = { a.ux, a.uy, a.vx, a.vy, b.ux, b.uy, b.vx, b.vy };
            for (int i = 0; i < 8; i += 2)
            {
                float x = axes[i], y = axes[i + 1];
                float ra = a.hx * Math.Abs(a.ux * x + a.uy * y) + a.hy * Math.Abs(a.vx * x + a.vy * y);
                float rb = b.hx * Math.Abs(b.ux * x + b.uy * y) + b.hy * Math.Abs(b.vx * x + b.vy * y);
                if (Math.Abs(dx * x + dy * y) >= ra + rb) return false;
            }
            return true;
        }

        private static bool CircleBox(Shape box, float cx, float cy, float r)
        {
            float dx = cx - box.cx, dy = cy - box.cy;
            float lu = dx * box.ux + dy * box.uy, lv = dx * box.vx + dy * box.vy;
            float eu = lu - Math.Clamp(lu, -box.hx, box.hx), ev = lv - Math.Clamp(lv, -box.hy, box.hy);
            return eu * eu + ev * ev < r * r;
        }

        internal static void ClearPairs()
        {
            pairs.Clear();
        }

        // One fixed step: Enter for new overlaps, Stay for kept ones, Exit for parted ones; pairs that went away are dropped.
        internal static void TriggerPass()
        {
            var cols = new List<Collider2D>();
            var shapes = new List<Shape>();
            foreach (GameObject g in EngineHost.objects.ToArray())
            {
                if (!g.IsLive) continue;
                foreach (Component c in g.components)
                {
                    if (c is Collider2D col && col.running)
                    {
                        cols.Add(col);
                        shapes.Add(col.GetShape());
                    }
                }
            }
            var now = new Dictionary<long, Collider2D[]>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Every overlapping pair from two different objects gets trigger messages
                    // here, whatever isTrigger says and with no Rigidbody2D needed, unlike Unity,
                    // which sends OnTrigger messages only when at least one of the two colliders
                    // is a trigger.
                    if (ReferenceEquals(a.gameObject, b.gameObject) || !Overlap(shapes[i], shapes[j])) continue;
                    if (a.id > b.id) (a, b) = (b, a);
                    now[((long)a.id << 32) | (uint)b.id] = new[] { a, b };
                }
            }
            Dictionary<long, Collider2D[]> old = pairs;
            pairs = now;
            foreach (var kv in old)
            {
                if (!now.ContainsKey(kv.Key)) Notify(kv.Value, "OnTriggerExit2D");
            }
            foreach (var kv in now)
            {
                Notify(kv.Value, old.ContainsKey(kv.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
        }

        private static void Notify(Collider2D[] p, string msg)
        {
            for (int k = 0; k < 2; k++)
            {
                Collider2D self = p[k], other = p[1 - k];
                // A pair that parted because a collider stopped running gets no Exit, since the
                // loop stops as soon as either side is not running; Unity 2D by default does send
                // OnTriggerExit2D when a collider is disabled.
                if (!self.running || !other.running) return;
                foreach (Component c in self.gameObject.components.ToArray())
                {
                    if (c is MonoBehaviour && self.running && other.running) EngineHost.Send(c, msg, other);
                }
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }
}
