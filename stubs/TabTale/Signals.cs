// Stand-in for the publisher SDK's signals (not the SDK).
using strange.extensions.signal.impl;

namespace TabTale
{
    public class StartSignal : Signal
    {
    }

    public class OnDestroySignal : Signal
    {
    }

    public class RequestInterstitialSignal : Signal
    {
    }

    public class RewardedAdResultSignal : Signal<bool, GameElementData>
    {
    }

    public class PurchasedIAPSignal : Signal<PurchaseIAPResult>
    {
    }

    public class BillerInitDoneSignal : Signal<BillerErrors>
    {
    }

    public class PurchasesRestoredSignal : Signal<bool>
    {
    }

    public class GameElementData
    {
    }
}
