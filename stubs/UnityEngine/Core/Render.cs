// Stand-in for the Unity engine's Animator, SpriteRenderer, Sprite, Camera and Screen (host stand-in, not the engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        public class ClipEvent
        {
            public string trigger;
            public float seconds;
            public string method;
        }

        // Host-side: clip events played on entry (trigger null) or on SetTrigger; copied by Instantiate.
        public List<ClipEvent> clipEvents = new List<ClipEvent>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void AddClipEvent(string trigger, float seconds, string method)
        {
            clipEvents.Add(new ClipEvent { trigger = trigger, seconds = seconds, method = method });
        }

        public void SetTrigger(string name)
        {
            if (running) Play(name);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float v) ? v : 0f;
        }

        private void Play(string trigger)
        {
            foreach (ClipEvent e in clipEvents)
            {
                if (e.trigger == trigger)
                {
                    EngineHost.clips.Add(new EngineHost.Pending { target = this, method = e.method, due = Time.Now + e.seconds, seq = EngineHost.seq++ });
                }
            }
        }

        internal override void Switched(bool on)
        {
            if (on) Play(null);
            else EngineHost.clips.RemoveAll(p => ReferenceEquals(p.target, this));
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Component c in EngineHost.LiveComponents(typeof(Camera)))
                {
                    if (c.gameObject.tag == "MainCamera") return (Camera)c;
                }
                return null;
            }
        }

        /// <summary>
        /// Treats the camera as orthographic and unrotated, looking along +z; Unity also applies
        /// the camera's rotation and its perspective projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return new Vector3((p.x - c.x) / w * Screen.width / 2 + Screen.width / 2f, (p.y - c.y) / h * Screen.height / 2 + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return new Vector3(c.x + (s.x - Screen.width / 2f) / (Screen.width / 2f) * w, c.y + (s.y - Screen.height / 2f) / (Screen.height / 2f) * h, c.z + s.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The sizes here are fixed defaults with setters; in Unity these properties are read-only
        /// and report the real screen or window size.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}
