// Stand-in for StrangeIoC's signals (not the library).
using System;

namespace strange.extensions.signal.impl
{
    /// <summary>
    /// Lacks AddOnce, which StrangeIoC's signals offer for a listener that runs on the next
    /// dispatch only.
    /// </summary>
    public class Signal
    {
        Action listeners;

        public void AddListener(Action callback)
        {
            listeners -= callback;
            listeners += callback;
        }

        public void RemoveListener(Action callback)
        {
            listeners -= callback;
        }

        public void Dispatch()
        {
            if (listeners != null)
            {
                listeners();
            }
        }
    }

    public class Signal<T>
    {
        Action<T> listeners;

        public void AddListener(Action<T> callback)
        {
            listeners -= callback;
            listeners += callback;
        }

        public void RemoveListener(Action<T> callback)
        {
            listeners -= callback;
        }

        public void Dispatch(T value)
        {
            if (listeners != null)
            {
                listeners(value);
            }
        }
    }

    public class Signal<T, U>
    {
        Action<T, U> listeners;

        public void AddListener(Action<T, U> callback)
        {
            listeners -= callback;
            listeners += callback;
        }

        public void RemoveListener(Action<T, U> callback)
        {
            listeners -= callback;
        }

        public void Dispatch(T first, U second)
        {
            if (listeners != null)
            {
                listeners(first, second);
            }
        }
    }
}
