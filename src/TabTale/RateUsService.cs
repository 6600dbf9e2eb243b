using UnityEngine;
using System;

namespace TabTale
{
	/// <summary>
	/// Class that handles all logic regarding Rateus campaigns.
	/// </summary>
	public class RateUsService : IRateUsService
	{
		[Inject]
		public RateUsStateModel rateUsStateModel { get; set; }

		[Inject]
		public IAppInfo appInfoService { get; set; }
		
		[Inject]
		public GeneralParameterConfigModel generalParametersConfigModel { get; set; }
		
		[PostConstruct]
		public void Init() {
			// Both settings default to 0. A threshold of 0 with a cooldown of 0 minutes lets any
			// call show the prompt.
			satisfactionPointsThreshold = generalParametersConfigModel.GetInt("RateUsSatisfactionPointsThreshold", 0);
			coolDown = generalParametersConfigModel.GetInt("RateUsCoolDown", 0);
		}

		private int satisfactionPointsThreshold;
		private int coolDown;

		[System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "_DisplayRateUsModal")]
		private static extern void _DisplayRateUsModal(string applicationId);

		/// <summary>
		/// This Method is called when the player reaches a small satisfaction point
		/// </summary>
		public bool SmallSatisfactionPointReached()
		{
			// Must run before adding points so that points earned under an older app version are
			// cleared first.
			CheckLastAppVersionUpdatedByService();
			AddSatisfactionPoint(1);
			// Passing false keeps the points even when this returns true. Only ShouldShowRateUs
			// clears them.
			return ShouldShow(false);
		}
		
		/// <summary>
		/// This Method is called when the player reaches a large satisfaction point
		/// </summary>
		public bool LargeSatisfactionPointReached()
		{
			CheckLastAppVersionUpdatedByService();
			// Adds a whole threshold at once, so a large point alone passes the points check. The
			// cooldown and flags still apply.
			AddSatisfactionPoint(satisfactionPointsThreshold);
			return ShouldShow(false);
		}

		private void CheckLastAppVersionUpdatedByService()
		{
			var appVersionString = appInfoService.BundleVersion;
			// Compared part by part, so "1.3" is newer than "1.2.10". Version.Parse throws if a part
			// is not a number.
			var appVersion = Version.Parse(AtLeastTwoParts(appVersionString));

			Version rateUsVersion;
			bool success = Version.TryParse(AtLeastTwoParts(rateUsStateModel.LastUpdateVersion),out rateUsVersion);
			// On failure rateUsVersion is null, so any app version counts as newer and the points
			// reset.
			if (!success) {
				Debug.LogWarning("[RateUsService] Warning - Could not parse last version updated by rate us service");
			}
			// Only a strictly greater version resets. An equal or lower one keeps the points.
			if (appVersion > rateUsVersion) {
				rateUsStateModel.LastUpdateVersion = appVersionString;
				rateUsStateModel.SatisfactionPoints = 0;
			}
		}

		// A Version needs two parts at least: "2" reads as "2.0".
		private static string AtLeastTwoParts(string version)
		{
			return version.Contains(".") ? version : version + ".0";
		}

		public void SetActive(bool active)
		{
			serviceActive = active;
		}

		private bool serviceActive = true;

		public bool NeverShow {
			get {
				return rateUsStateModel.NeverShow;
			}
		} 
		
		public bool ShouldShowRateUs()
		{
			return ShouldShow(true);
		}

		public void DialogResultEvent(RateUsDialogResult result, bool neverShow)
		{
			switch (result) {
				case RateUsDialogResult.Rate:
				Debug.Log("[RateUsService] OPENING STORE FOR RATING!!");
				Application.OpenURL("market://details?id=" + appInfoService.ApplicationId);
				break;
			}

			if (neverShow)
			{
				// NeverShow is only ever set here. Once true, ShouldShow always returns false.
				rateUsStateModel.NeverShow = true;
			}
		}

		/// <summary>
		/// Check if the service should be displayed
		/// </summary>
		/// <param name="resetPoints">Resets satisfaction points if true</param>
		private bool ShouldShow(bool resetPoints = true)
		{
			// Any one condition blocks. For example, with coolDown 60 and a last display 30
			// minutes ago, this returns false.
			if (!serviceActive || rateUsStateModel.NeverShow || DateTime.Now.Subtract(rateUsStateModel.LastDisplayed).TotalMinutes < coolDown || (rateUsStateModel.SatisfactionPoints < satisfactionPointsThreshold) ) {
				return false;
			}
			if (resetPoints) {
				rateUsStateModel.SatisfactionPoints = 0;
			}
			return true;
		}

		/// <summary>
		/// Add satisfaction points to momentary points
		/// </summary>
		private void AddSatisfactionPoint(int points)
		{
			rateUsStateModel.SatisfactionPoints += points;
		}
	}
}
