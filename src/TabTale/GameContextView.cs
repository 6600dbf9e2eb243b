using strange.extensions.context.impl;

namespace TabTale
{
    /// <summary>
    /// The SDK side's start: its context is made and launched when this view awakes, so it must
    /// exist before the views that are injected from it.
    /// </summary>
    public class GameContextView : ContextView
    {
        void Awake()
        {
            context = new GameContext(this);
            context.Launch();
        }
    }
}
