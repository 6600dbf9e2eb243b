/*
 * Wraps injected ad, social, settings, rate-us and billing services behind simple calls for game
 * code. Rewarded-ad results arrive through an injected signal: AddListeners subscribes to it,
 * RemoveListeners drops it, and HandleAdResult turns each result into the static OnRVSuccess or
 * OnRVFail event. On Start, a banner is shown when the settings model reports that ads are
 * showing. The other public methods each pass straight to one service.
 */
using UnityEngine;
using ObroVik;

namespace ObroVik
{
    public class GsdkSupport : TabTale.GameView
    {
        //****************************************//
        //             GSDK API Functions         //
        //****************************************//

        [Inject]
        public TabTale.Publishing.IBannerAds bannersAds { get; set; }

        [Inject]
        public TabTale.ISocialService socialService { get; set; }

        [Inject]
        public TabTale.SettingsStateModel settingsStateModel { get; set; }

        [Inject]
        public TabTale.RequestInterstitialSignal requestInterstitialSignal { get; set; }

        [Inject]
        public TabTale.RewardedAdResultSignal rewardedAdResultSignal { get; set; }

        [Inject]
        public TabTale.IRateUsService rateUsService { get; set; }

        [Inject]
        public TabTale.IBillingService billingService { get; set; }




        public bool supportBanners;
        public bool supportInterstial;
        public bool supportRV;
        public bool supportLeaderboard;
        public bool supportAchivements;

        //-------------------------------
        // **** Definition of functions to get ****
        public static event System.Action OnRVSuccess = delegate { };
        /// <summary>
        /// Like OnRVSuccess, starts with an empty delegate, so raising it with no subscribers
        /// cannot throw a null reference; being static, it carries results from any instance.
        /// </summary>
        public static event System.Action OnRVFail = delegate { };

        protected override void AddListeners()
        {
            // Paired with RemoveListeners, so HandleAdResult is not left subscribed after this
            // view is torn down.
            rewardedAdResultSignal.AddListener(HandleAdResult);
        }

        protected override void RemoveListeners()
        {
            rewardedAdResultSignal.RemoveListener(HandleAdResult);
        }

        /// <summary>
        /// The data argument is ignored; only whether the ad was watched picks the event.
        /// </summary>
        private void HandleAdResult(bool adWatched, TabTale.GameElementData data)
        {
            if (adWatched)
                OnRVSuccess();
            else
                OnRVFail();
        }

        //--------------------------------------------------------------------------
        void Start()
        {
            // Show Banner Ads
            //---------------------------
            if (IsBannerAdsActive())
            {
                bannersAds.Show();
            }
        }



        //-------------------------------
        // Return True if Banner Ads is on
        public bool IsBannerAdsActive()
        {
            return settingsStateModel.ShowingAds();
        }

        //-------------------------------
        // Report score to the leaderboard
        public void UpdateLeaderboard(int score)
        {
            // Reports the score to the game's leaderboard, configured on Google Play Games Services.
            socialService.SetPlayerScore(GPG.leaderboard_spinner_vs_monsters, score);
        }

        //-------------------------------
        // Request interstitial
        public void ShowInterstitial()
        {
            requestInterstitialSignal.Dispatch();
        }

        //-------------------------------
        // Report rating
        public void ShowRateUs()
        {
            // Passes the Rate result straight to the service's DialogResultEvent, with false as
            // the flag.
            rateUsService.DialogResultEvent(TabTale.RateUsDialogResult.Rate, false);
        }
        //-------------------------------
        // Restore purchases from store
        public void RestorePurchases()
        {
            billingService.RestorePurchases();
        }

        //----------------------------------
        public void OnSocialConnectClick()
        {
            // Toggles the sign-in state: an authenticated user is signed out, and any other user
            // is asked to authenticate.
            if (socialService.IsAuthenticated)
            {
                socialService.SignOut();
            }
            else
            {
                socialService.Authenticate();
            }
        }
    }
}
