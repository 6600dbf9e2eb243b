// Stand-in for the Unity engine's UnityEngine.UI components Text, Image, Button, Toggle, Dropdown, InputField (host stand-in, not the engine).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    // Events are created per component on first use, so a copy made by Instantiate starts without listeners.
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent clicked;

        public ButtonClickedEvent onClick
        {
            get { return clicked ?? (clicked = new ButtonClickedEvent()); }
            set { clicked = value; }
        }

        // Host-side: a click, ignored while the button is disabled or its object inactive.
        public void Press()
        {
            if (enabled && gameObject.activeInHierarchy)
                onClick.Invoke();
        }
    }

    public class Toggle : MonoBehaviour
    {
        [SerializeField] bool state;
        UnityEvent<bool> changed;

        public UnityEvent<bool> onValueChanged
        {
            get { return changed ?? (changed = new UnityEvent<bool>()); }
            set { changed = value; }
        }

        // A new value fires onValueChanged.
        public bool isOn
        {
            get { return state; }
            set
            {
                if (value == state)
                    return;
                state = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int selected;
        UnityEvent<int> changed;

        public UnityEvent<int> onValueChanged
        {
            get { return changed ?? (changed = new UnityEvent<int>()); }
            set { changed = value; }
        }

        // Kept within the options; a new value fires onValueChanged.
        public int value
        {
            get { return selected; }
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (v == selected)
                    return;
                selected = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        UnityEvent<string> endEdit;

        public UnityEvent<string> onEndEdit
        {
            get { return endEdit ?? (endEdit = new UnityEvent<string>()); }
            set { endEdit = value; }
        }
    }
}
