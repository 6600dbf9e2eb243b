// Stand-in for the publisher SDK's service interfaces and local services: ads, social, logger, receipt validator (not the SDK).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace TabTale
{
    public interface IBillingService
    {
        void InitBilling();
        void RestorePurchases();
    }

    public interface IAppInfo
    {
        string ApplicationId { get; }
        string BundleIdentifier { get; }
        string BundleVersion { get; }
    }

    public enum RateUsDialogResult
    {
        Rate
    }

    public interface IRateUsService
    {
        void DialogResultEvent(RateUsDialogResult result, bool neverShow);
    }

    public interface IShareService
    {
    }

    public class ShareService : IShareService
    {
    }

    public interface IShareServiceImplentation
    {
    }

    public interface ICrashTools
    {
    }

    public interface IPsdkCoreServices
    {
    }

    public interface IRoutineRunner
    {
    }

    public class RoutineRunner : IRoutineRunner
    {
    }

    public interface ILogger
    {
        void Log(string tag, string message);
        void LogWarning(string tag, string message);
        void LogError(string tag, string message);
    }

    public class DebugLogger : ILogger
    {
        public void Log(string tag, string message)
        {
            Debug.Log("[" + tag + "] " + message);
        }

        public void LogWarning(string tag, string message)
        {
            Debug.LogWarning("[" + tag + "] " + message);
        }

        public void LogError(string tag, string message)
        {
            Debug.LogError("[" + tag + "] " + message);
        }
    }

    public class Promise<T>
    {
        readonly T value;

        public Promise(T value)
        {
            this.value = value;
        }

        public void Done(Action<T> callback)
        {
            callback(value);
        }
    }

    public interface IReceiptValidator
    {
        Promise<bool> Validate(InAppPurchasableItem item);
    }

    // Accepts only a receipt the store stand-in issued, with its own transaction id.
    public class ReceiptValidator : IReceiptValidator
    {
        public Promise<bool> Validate(InAppPurchasableItem item)
        {
            return new Promise<bool>(StoreHost.Issued(item.receipt, item.transactionId));
        }
    }

    public interface ISocialService
    {
        bool IsAuthenticated { get; }
        void Authenticate();
        void SignOut();
        void SetPlayerScore(string leaderboardId, long score);
    }

    // Local sign-in; each leaderboard keeps its best score.
    public class SocialService : ISocialService
    {
        readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public bool IsAuthenticated { get; private set; }

        public void Authenticate()
        {
            IsAuthenticated = true;
            Debug.Log("Social: signed in");
        }

        public void SignOut()
        {
            IsAuthenticated = false;
            Debug.Log("Social: signed out");
        }

        public void SetPlayerScore(string leaderboardId, long score)
        {
            long old;
            if (!best.TryGetValue(leaderboardId, out old) || score > old)
            {
                best[leaderboardId] = score;
            }
            Debug.Log("Leaderboard " + leaderboardId + ": score " + score + ", best " + best[leaderboardId]);
        }

        // Host-side: the board's best score, 0 when none was set.
        public long BestScore(string leaderboardId)
        {
            long score;
            return best.TryGetValue(leaderboardId, out score) ? score : 0;
        }
    }
}

namespace TabTale.Publishing
{
    public interface IBannerAds
    {
        void Show();
    }

    public class BannerAds : IBannerAds
    {
        // Host-side.
        public bool shown;

        public void Show()
        {
            shown = true;
            Debug.Log("Banner ad shown");
        }
    }

    // Shows an interstitial each time one is requested.
    public class InterstitialAds
    {
        // Host-side.
        public int shownCount;

        [Inject]
        public RequestInterstitialSignal requestInterstitialSignal { get; set; }

        [PostConstruct]
        public void Listen()
        {
            requestInterstitialSignal.AddListener(Show);
        }

        void Show()
        {
            shownCount++;
            Debug.Log("Interstitial ad shown");
        }
    }
}
