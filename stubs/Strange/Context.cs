// Stand-in for StrangeIoC's context and context view (not the library).
using strange.extensions.injector.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class Context
    {
        // The first context made; views with no context of their own are injected from it.
        public static Context firstContext;
        public readonly InjectionBinder injectionBinder = new InjectionBinder();

        public Context(MonoBehaviour view)
        {
            if (firstContext == null)
            {
                firstContext = this;
            }
        }

        // Called once every binding is made.
        public virtual void Launch()
        {
        }
    }

    public class ContextView : MonoBehaviour
    {
        public Context context;
    }
}
