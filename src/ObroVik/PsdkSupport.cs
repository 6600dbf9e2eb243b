/*
 * Exposes ad, social, leaderboard, achievement, rate-us and purchase requests as public methods
 * for UI or game code. Rewarded-video results reach listeners through the static OnRVSuccess and
 * OnRVFail events. RequestRV logs and at once raises OnRVSuccess, so a caller sees success within
 * the same call. The achievement and rate-us requests only write to the log.
 */
using UnityEngine;
using ObroVik;

namespace ObroVik
{
    public class PsdkSupport 
        : MonoBehaviour
    {
        //****************************************//
        //             PSDK IOS Support           //
        //****************************************//
        public bool supportBanners;
        public bool supportInterstial;
        public bool supportRV;
        public bool supportLeaderboard;
        public bool supportAchivements;

        /// <summary>
        /// Static events shared by every instance, each started with an empty delegate so raising
        /// them needs no null check. They are separate from the events of the same names on
        /// GsdkSupport.
        /// </summary>
        public static event System.Action OnRVSuccess = delegate { };
        public static event System.Action OnRVFail = delegate { };

        //-------------------------------
        private void Start()
        {
        }

        //-------------------------------
        // Show Interstitial
        public void RequestInterstitial()
        {
            
        }

        //-------------------------------
        // Request RV
        public void RequestRV()
        {
            Debug.Log("PSDK Request RV");

            // Raised before RequestRV returns, so subscribers run on the caller's stack; this
            // class never raises OnRVFail.
            OnRVSuccess();
        }

        //-------------------------------
        // User Side Connect
        public void RequestSocialConnect()
        {
        }

        //-------------------------------
        // User Side Disconnect
        public void RequestSocialDisconnect()
        {
        }

        //-------------------------------
        // Update Leaderboard
        public void RequestUpdateLeaderboard()
        {
        }

        //-------------------------------
        // Open Leaderboard
        public void RequestOpenLeaderboard()
        {
        }

        //-------------------------------
        // Report Achivement
        public void RequestReportAchivement( string achivmentName )
        {
            // The name is concatenated into the log as is; a null name logs as an empty string.
            Debug.Log( "PSDK Report achivement: " + achivmentName );
        }

        //-------------------------------
        // Open Achivements
        public void RequestOpenAchivements()
        {
        }
        //-------------------------------
        // Share with Social
        public void RequestShare()
        {
        }

        //-------------------------------
        // More Apps
        public void RequestMoreApps()
        {
        }

        //-------------------------------
        // Rate Us button pressed
        public void RequestRateUs()
        {
            // Only logs; no dialog or service is involved.
            Debug.Log( "Rateus clicked" );
        }

        //-------------------------------
        // Purchase item pressed
        public void PurchaseItem()
        {
        }

        //-------------------------------
        // Refund purchase
        public void RequestRefund()
        {
        }

        //-------------------------------
        // Update leaderboard score and achievements
        public void UpdateLeaderscoreAndAchievements()
        {
        }

        private void HandleRvResult()
        {
           
        }

        private void PauseGameMusicByPsdk(bool isPaused)
        {
        }
    }
}
