/*
 * Exercises the SDK layer end to end through game contexts, with each test starting from wiped
 * preferences, a fixed data folder and the Android platform. The helpers build a context, run
 * optional setup before launch, and subscribe to the purchase, biller-init and restore signals so
 * that every dispatch lands in the instance's lists. Tests then act on services taken from the
 * injection binder and check either those lists or the service state. Store outcomes such as paid,
 * declined or failed purchases are armed beforehand through StoreHost and delivered by advancing
 * one EngineHost frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObroVik;
using strange.extensions.context.impl;
using TabTale;
using TabTale.Plugins.PSDK;
using TabTale.Publishing;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using Xunit;

namespace Tests
{
    public class SdkTests : IDisposable
    {
        /// <summary>
        /// Each list records signal payloads in dispatch order; xUnit builds a new instance per
        /// test, so every test starts with them empty.
        /// </summary>
        readonly List<PurchaseIAPResult> purchases = new List<PurchaseIAPResult>();
        readonly List<BillerErrors> inits = new List<BillerErrors>();
        readonly List<bool> restores = new List<bool>();

        /// <summary>
        /// Resets the static engine host, stored preferences, platform and last opened URL, because
        /// services read and persist this global state across contexts.
        /// </summary>
        public SdkTests()
        {
            EngineHost.Reset();
            // A fixed folder under the system temp path, so persisted data never touches a real
            // user directory.
            EngineHost.persistentDataPath = Path.Combine(Path.GetTempPath(), "arena-sdk-tests");
            PlayerPrefs.DeleteAll();
            // Android is the baseline; theories that switch platform rely on this reset.
            Application.platform = RuntimePlatform.Android;
            Application.lastOpenedUrl = null;
        }

        /// <summary>
        /// Puts the static platform back to Android after theories that changed it.
        /// </summary>
        public void Dispose()
        {
            Application.platform = RuntimePlatform.Android;
        }

        // The SDK context as GameContextView makes it, with a chance to configure it before launch.
        GameContext Launch(Action<GameContext> setup = null)
        {
            // A bare ContextView is used, so GameContext's bindings are built here without any
            // view-driven startup.
            var context = new GameContext(new GameObject("Context").AddComponent<ContextView>());
            // Setup runs before Launch so that configuration, such as the product list, is already
            // in place when services start.
            if (setup != null)
                setup(context);
            // Listeners are attached before Launch so that results dispatched from launch onward,
            // like the biller init result, are not missed.
            Get<PurchasedIAPSignal>(context).AddListener(purchases.Add);
            Get<BillerInitDoneSignal>(context).AddListener(inits.Add);
            Get<PurchasesRestoredSignal>(context).AddListener(restores.Add);
            context.Launch();
            return context;
        }

        static T Get<T>(Context context)
        {
            // Resolves from the context's injection binder; tests compare two resolutions with
            // Assert.Same to see whether a binding yields one shared instance.
            return context.injectionBinder.GetInstance<T>();
        }

        UnityIAPProvider Billing(params IAPConfig[] products)
        {
            // Products go into IAPConfigModel inside setup, so billing starts with them, and the
            // cast fails with InvalidCastException if another billing type is bound.
            return (UnityIAPProvider)Get<IBillingService>(Launch(c => Get<IAPConfigModel>(c).configs.AddRange(products)));
        }

        static IAPConfig Product(string id, bool consumable = false)
        {
            // Products are non-consumable unless asked otherwise.
            return new IAPConfig { id = id, consumable = consumable };
        }

        GsdkSupport Gsdk(Action<Context> beforeStart = null)
        {
            // The view is not kept, since later steps reach its context through
            // Context.firstContext.
            new GameObject("Context").AddComponent<GameContextView>();
            // Runs against the context before GsdkSupport exists, so settings such as ads are
            // already in place when it starts.
            if (beforeStart != null)
                beforeStart(Context.firstContext);
            GsdkSupport gsdk = new GameObject("Gsdk").AddComponent<GsdkSupport>();
            // One frame is advanced so callers see GsdkSupport after its first frame, for example
            // with the banner already shown.
            EngineHost.Frame();
            return gsdk;
        }

        /// <summary>
        /// Builds a context without launching it, after setting the bundle version that the service
        /// compares with the stored one.
        /// </summary>
        static RateUsService RateUs(int threshold, int coolDown, string version = "1.2")
        {
            PsdkSerializedData.Instance.bundleVersion = version;
            var context = new GameContext(new GameObject("Context").AddComponent<ContextView>());
            // Threshold counts satisfaction points; the cool-down test shows the cool-down is
            // measured in minutes.
            Get<GeneralParameterConfigModel>(context).SetInt("RateUsSatisfactionPointsThreshold", threshold);
            Get<GeneralParameterConfigModel>(context).SetInt("RateUsCoolDown", coolDown);
            return (RateUsService)Get<IRateUsService>(context);
        }

        /// <summary>
        /// With ads on, the banner is both reported active and actually shown; with ads off,
        /// neither.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void GsdkShowsTheBannerAtStartOnlyWhileAdsShow(bool ads)
        {
            GsdkSupport gsdk = Gsdk(c => Get<SettingsStateModel>(c).SetShowingAds(ads));
            Assert.Equal(ads, gsdk.IsBannerAdsActive());
            Assert.Equal(ads, ((BannerAds)gsdk.bannersAds).shown);
        }

        /// <summary>
        /// A success then a failure reach the static handlers in order; the third dispatch, sent
        /// after the object is destroyed and a frame has passed, must not add anything.
        /// </summary>
        [Fact]
        public void GsdkRaisesTheRewardedVideoResultUntilDestroyed()
        {
            GsdkSupport gsdk = Gsdk();
            var seen = new List<string>();
            GsdkSupport.OnRVSuccess += () => seen.Add("success");
            GsdkSupport.OnRVFail += () => seen.Add("fail");
            var signal = Get<RewardedAdResultSignal>(Context.firstContext);
            signal.Dispatch(true, new GameElementData());
            signal.Dispatch(false, null);
            UnityEngine.Object.Destroy(gsdk.gameObject);
            // Destroy only takes effect once the frame has run, so the handlers stay wired until
            // then.
            EngineHost.Frame();
            signal.Dispatch(true, null);
            Assert.Equal(new[] { "success", "fail" }, seen);
        }

        /// <summary>
        /// The leaderboard keeps the best score, so 25 after 40 leaves 40; each interstitial call
        /// is counted, and rating opens the store page for the app identifier.
        /// </summary>
        [Fact]
        public void GsdkReportsScoresShowsInterstitialsAndOpensTheStorePageToRate()
        {
            GsdkSupport gsdk = Gsdk();
            gsdk.UpdateLeaderboard(40);
            gsdk.UpdateLeaderboard(25);
            Assert.Equal(40, ((SocialService)gsdk.socialService).BestScore(GPG.leaderboard_spinner_vs_monsters));

            gsdk.ShowInterstitial();
            gsdk.ShowInterstitial();
            Assert.Equal(2, Get<InterstitialAds>(Context.firstContext).shownCount);

            gsdk.ShowRateUs();
            Assert.Equal("market://details?id=" + Application.identifier, Application.lastOpenedUrl);
        }

        /// <summary>
        /// Each click toggles the sign-in, starting signed out.
        /// </summary>
        [Fact]
        public void GsdkSocialButtonSignsInThenOut()
        {
            GsdkSupport gsdk = Gsdk();
            Assert.False(gsdk.socialService.IsAuthenticated);
            gsdk.OnSocialConnectClick();
            Assert.True(gsdk.socialService.IsAuthenticated);
            gsdk.OnSocialConnectClick();
            Assert.False(gsdk.socialService.IsAuthenticated);
        }

        /// <summary>
        /// Restoring with a configured product answers true once on iPhone and gives no answer on
        /// Android.
        /// </summary>
        [Theory]
        [InlineData(RuntimePlatform.IPhonePlayer, true)]
        [InlineData(RuntimePlatform.Android, false)]
        public void RestoreAnswersOnlyWhereThePlatformAllows(RuntimePlatform platform, bool answered)
        {
            Application.platform = platform;
            Billing(Product("noads")).RestorePurchases();
            Assert.Equal(answered ? new[] { true } : new bool[0], restores);
            ((UnityIAPProvider)Get<IBillingService>(Launch())).RestorePurchases();
            // The second context has no products, so the list must still hold exactly what the
            // first call produced.
            Assert.Equal(answered ? new[] { true } : new bool[0], restores);
        }

        /// <summary>
        /// With a threshold of 3 and no cool-down, small points go 1, 2, 3 and only the third call
        /// reports the threshold reached.
        /// </summary>
        [Fact]
        public void GameContextBindsRateUsWithItsSettingsAndTheSdkServices()
        {
            RateUsService rateUs = RateUs(3, 0);
            // Same instance on every resolution, so the service and its counted points are shared.
            Assert.Same(rateUs, Get<IRateUsService>(Context.firstContext));
            Assert.False(rateUs.SmallSatisfactionPointReached());
            Assert.False(rateUs.SmallSatisfactionPointReached());
            Assert.True(rateUs.SmallSatisfactionPointReached());
            Assert.IsType<ShareService>(Get<IShareService>(Context.firstContext));
            // StartSignal also resolves to one shared instance.
            Assert.Same(Get<StartSignal>(Context.firstContext), Get<StartSignal>(Context.firstContext));
        }

        /// <summary>
        /// A single large point reaches a threshold of 5, and ShouldShowRateUs sets the points back
        /// to 0, so asking again gives false.
        /// </summary>
        [Fact]
        public void RateUsLargePointPassesTheThresholdAndShouldShowResetsThePoints()
        {
            RateUsService rateUs = RateUs(5, 0);
            Assert.True(rateUs.LargeSatisfactionPointReached());
            Assert.True(rateUs.ShouldShowRateUs());
            Assert.Equal(0, Get<RateUsStateModel>(Context.firstContext).SatisfactionPoints);
            Assert.False(rateUs.ShouldShowRateUs());
            // Once inactive, even a large point is not reported as reached.
            rateUs.SetActive(false);
            Assert.False(rateUs.LargeSatisfactionPointReached());
        }

        /// <summary>
        /// With threshold 0 and a 60-minute cool-down, a display 30 minutes ago blocks the prompt
        /// and one 61 minutes ago allows it.
        /// </summary>
        [Fact]
        public void RateUsWaitsForTheCoolDownAndStopsForGoodOnNeverShow()
        {
            RateUsService rateUs = RateUs(0, 60);
            var state = Get<RateUsStateModel>(Context.firstContext);
            state.LastDisplayed = DateTime.Now.AddMinutes(-30);
            Assert.False(rateUs.SmallSatisfactionPointReached());
            state.LastDisplayed = DateTime.Now.AddMinutes(-61);
            Assert.True(rateUs.SmallSatisfactionPointReached());

            // Rating sets NeverShow, which then blocks large points as well.
            rateUs.DialogResultEvent(RateUsDialogResult.Rate, true);
            Assert.True(rateUs.NeverShow);
            Assert.False(rateUs.LargeSatisfactionPointReached());
            // A freshly built service still reports NeverShow, so the flag is persisted.
            Assert.True(RateUs(0, 0).NeverShow);
        }

        /// <summary>
        /// Points start at 5 and one small point is added: an older stored version such as 1.1 or
        /// an unparsable one such as x.y wipes them first, giving 1 and storing the app version,
        /// while the same or a newer version keeps them, giving 6 and the stored version.
        /// </summary>
        [Theory]
        [InlineData("1.1", "1.2", 1)]
        [InlineData("1.2", "1.2", 6)]
        [InlineData("1.3", "1.2", 6)]
        [InlineData("x.y", "1.2", 1)]
        public void RateUsPointsResetOnlyOnANewerOrUnparsableStoredVersion(string stored, string app, int points)
        {
            RateUsService rateUs = RateUs(100, 0, app);
            var state = Get<RateUsStateModel>(Context.firstContext);
            state.LastUpdateVersion = stored;
            state.SatisfactionPoints = 5;
            rateUs.SmallSatisfactionPointReached();
            Assert.Equal(points, state.SatisfactionPoints);
            Assert.Equal(points == 1 ? app : stored, state.LastUpdateVersion);
        }

        /// <summary>
        /// With one product, billing is initialised and starts a restore at once; with none it
        /// reports NO_PRODUCTS_AVAILABLE, and the init results appear in launch order.
        /// </summary>
        [Fact]
        public void BillingInitialisesWithProductsAndFailsWithout()
        {
            UnityIAPProvider billing = Billing(Product("coins"));
            Assert.True(billing.IsInitialised);
            Assert.True(billing.IsRestoreInProgress);
            UnityIAPProvider empty = Billing();
            Assert.False(empty.IsInitialised);
            Assert.False(empty.IsPurchased("coins"));
            Assert.Equal(new[] { BillerErrors.NO_ERROR, BillerErrors.NO_PRODUCTS_AVAILABLE }, inits);
        }

        /// <summary>
        /// On desktop players billing never initialises or sends an init result, and queries fall
        /// back to false and zero.
        /// </summary>
        [Theory]
        [InlineData(RuntimePlatform.OSXPlayer)]
        [InlineData(RuntimePlatform.WindowsPlayer)]
        public void BillingRefusesStandalonePlayers(RuntimePlatform platform)
        {
            Application.platform = platform;
            UnityIAPProvider billing = Billing(Product("coins"));
            Assert.False(billing.IsInitialised);
            Assert.Empty(inits);
            Assert.False(billing.IsPurchased("coins"));
            Assert.Equal(0m, billing.GetPriceInLocalCurrency("coins"));
        }

        /// <summary>
        /// Without PayNext the store declines, and the result arrives only after a frame while the
        /// purchase stays in progress.
        /// </summary>
        [Fact]
        public void PurchaseIsDeclinedUnlessPaidThenValidatedAndKept()
        {
            UnityIAPProvider billing = Billing(Product("noads"));
            billing.PurchaseItem("noads");
            Assert.True(billing.IsPurchaseInProgress);
            EngineHost.Frame();
            Assert.Equal(PurchaseIAPResultCode.Failed, purchases[0].result);
            Assert.Equal(BillerErrors.PAYMENT_DECLINED, purchases[0].error);
            Assert.False(billing.IsPurchased("noads"));

            // PayNext arms the store so that the next purchase succeeds, with a receipt and
            // transaction id, and ownership is stored under IAP_ plus the product id.
            StoreHost.PayNext();
            billing.PurchaseItem("noads");
            EngineHost.Frame();
            Assert.Equal(PurchaseIAPResultCode.Success, purchases[1].result);
            Assert.Equal(BillerErrors.NO_ERROR, purchases[1].error);
            Assert.False(string.IsNullOrEmpty(purchases[1].purchasedItem.receipt));
            Assert.False(string.IsNullOrEmpty(purchases[1].purchasedItem.transactionId));
            Assert.False(billing.IsPurchaseInProgress);
            Assert.True(billing.IsPurchased("noads"));
            Assert.True(TTPlayerPrefs.GetValue("IAP_noads", false));

            // A third attempt with no PayNext is declined again.
            billing.PurchaseItem("noads");
            EngineHost.Frame();
            Assert.Equal(BillerErrors.PAYMENT_DECLINED, purchases[2].error);

            // Clearing transactions drops the ownership that was just recorded.
            billing.ClearTransactions();
            Assert.False(billing.IsPurchased("noads"));
        }

        /// <summary>
        /// Each store failure reason maps to a result code and biller error; a user cancel gives
        /// Cancelled with NO_ERROR, and every case still reports the product id and ends the
        /// purchase.
        /// </summary>
        [Theory]
        [InlineData(PurchaseFailureReason.UserCancelled, PurchaseIAPResultCode.Cancelled, BillerErrors.NO_ERROR)]
        [InlineData(PurchaseFailureReason.ExistingPurchasePending, PurchaseIAPResultCode.Failed, BillerErrors.ATTEMPTING_TO_PURCHASE_PRODUCT_WITH_SAME_RECEIPT)]
        [InlineData(PurchaseFailureReason.ProductUnavailable, PurchaseIAPResultCode.Failed, BillerErrors.PRODUCT_UNAVAILABLE)]
        [InlineData(PurchaseFailureReason.PurchasingUnavailable, PurchaseIAPResultCode.Failed, BillerErrors.PURCHASING_UNAVAILABLE)]
        [InlineData(PurchaseFailureReason.SignatureInvalid, PurchaseIAPResultCode.Failed, BillerErrors.REMOTE_VALIDATION_FAILED)]
        [InlineData(PurchaseFailureReason.Unknown, PurchaseIAPResultCode.Failed, BillerErrors.UNKNOWN)]
        public void PurchaseFailuresGiveTheirCodes(PurchaseFailureReason reason, PurchaseIAPResultCode code, BillerErrors error)
        {
            UnityIAPProvider billing = Billing(Product("coins", true));
            StoreHost.FailNext(reason);
            billing.PurchaseItem("coins");
            EngineHost.Frame();
            Assert.Equal(code, purchases[0].result);
            Assert.Equal(error, purchases[0].error);
            Assert.Equal("coins", purchases[0].purchasedItem.id);
            Assert.False(billing.IsPurchaseInProgress);
            Assert.False(billing.IsPurchased("coins"));
        }

        /// <summary>
        /// The gems request made while coins is still in progress gets no result even after two
        /// frames; only coins completes.
        /// </summary>
        [Fact]
        public void ASecondPurchaseWhileOneIsInProgressIsDropped()
        {
            UnityIAPProvider billing = Billing(Product("coins", true), Product("gems", true));
            StoreHost.PayNext();
            billing.PurchaseItem("coins");
            billing.PurchaseItem("gems");
            EngineHost.Frame();
            EngineHost.Frame();
            Assert.Single(purchases);
            Assert.Equal("coins", purchases[0].purchasedItem.id);
            Assert.False(billing.IsPurchased("gems"));
        }

        /// <summary>
        /// Prices are set before billing starts so the store has them at init; the localized string
        /// joins amount and currency as "1.99 USD".
        /// </summary>
        [Fact]
        public void BillingGivesPricesCurrencyAndConsumable()
        {
            StoreHost.SetPrice("coins", 1.99m, "USD");
            UnityIAPProvider billing = Billing(Product("coins", true), Product("noads"));
            Assert.Equal("1.99 USD", billing.GetLocalizedPriceString("coins"));
            Assert.Equal("USD", billing.GetISOCurrencySymbol("coins"));
            Assert.Equal(1.99m, billing.GetPriceInLocalCurrency("coins"));
            // A known product with no price set gives 0, and an unknown id gives empty strings.
            Assert.Equal(0m, billing.GetPriceInLocalCurrency("noads"));
            Assert.Equal(string.Empty, billing.GetLocalizedPriceString("nothing"));
            Assert.Equal(string.Empty, billing.GetISOCurrencySymbol("nothing"));
            Assert.True(billing.IsConsumable("coins"));
            Assert.False(billing.IsConsumable("noads"));
        }

        /// <summary>
        /// Headline, body and link are joined by newlines into one TEXT extra, the subject stays
        /// separate, and the chooser is titled Share; the check reads the last recorded Java call.
        /// </summary>
        [Fact]
        public void AndroidShareSendsHeadlineBodyAndLinkAsOneText()
        {
            new AndroidShareService().ShareWithImage("Subject", "Body", "https://store/app", "Headline", null);
            string started = AndroidJavaObject.calls[AndroidJavaObject.calls.Count - 1];
            Assert.Equal("startActivity: action=android.intent.action.CHOOSER"
                + " [android.intent.extra.INTENT={action=android.intent.action.SEND type=text/plain"
                + " [android.intent.extra.SUBJECT=Subject] [android.intent.extra.TEXT=Headline\nBody\nhttps://store/app]}]"
                + " [android.intent.extra.TITLE=Share]", started);
        }

        /// <summary>
        /// The bundle version is set to the application version first, so BundleVersion can be
        /// compared with it directly.
        /// </summary>
        [Fact]
        public void AppInfoAndCoreServicesAnswerFromTheApplication()
        {
            PsdkSerializedData.Instance.bundleVersion = Application.version;
            IAppInfo info = Get<IAppInfo>(Launch());
            Assert.Equal(Application.identifier, info.ApplicationId);
            Assert.Equal(Application.identifier, info.BundleIdentifier);
            Assert.Equal(Application.version, info.BundleVersion);
            Assert.False(new PSdkCoreServices().OnBackPressed());
        }

        /// <summary>
        /// Breadcrumbs are kept on Android and dropped on desktop players.
        /// </summary>
        [Theory]
        [InlineData(RuntimePlatform.Android, 2)]
        [InlineData(RuntimePlatform.OSXPlayer, 0)]
        [InlineData(RuntimePlatform.WindowsPlayer, 0)]
        public void CrashToolsKeepBreadcrumbsExceptOnStandalone(RuntimePlatform platform, int kept)
        {
            Application.platform = platform;
            var crashTools = new PSdkCrashTools();
            crashTools.AddBreadCrumb("menu");
            crashTools.AddBreadCrumb("run");
            // The list is captured before clearing, and the final check shows that clearing
            // empties that same list.
            var crumbs = PSDKMgr.Instance.GetCrashMonitoringToolService().breadCrumbs;
            Assert.Equal(kept, crumbs.Count);
            crashTools.ClearAllBreadCrumbs();
            Assert.Empty(crumbs);
        }

        /// <summary>
        /// Reports go to the active social platform except under Game Center on iPhone, where
        /// progress stays 0.
        /// </summary>
        [Theory]
        [InlineData(false, RuntimePlatform.Android, 0.5)]
        [InlineData(true, RuntimePlatform.Android, 0.5)]
        [InlineData(true, RuntimePlatform.IPhonePlayer, 0)]
        public void AchievementsReportToTheActivePlatformUnlessGameCenterOnIPhone(bool gameCenter, RuntimePlatform platform, double kept)
        {
            Application.platform = platform;
            if (gameCenter)
                Social.Active = new GameCenterPlatform();
            GKAchievementReporter.ReportAchievement(GPG.achievement_spin_to_win, 0.5f, true);
            GKAchievementReporter.ReportAchievement(GPG.achievement_spin_to_win, 0.25f, true);
            // 0.25 reported after 0.5 leaves 0.5, so a lower report does not reduce progress.
            Assert.Equal(kept, ((Local)Social.Active).Progress(GPG.achievement_spin_to_win));
        }
    }
}
