using UnityEngine;

namespace UnityEngine.SocialPlatforms {
	public class GKAchievementReporter
    {
		#if UNITY_IOS || UNITY_TVOS
		[System.Runtime.InteropServices.DllImport ("__Internal")]
		private static extern void _ReportAchievement(string achievementID, float progress, bool showsCompletionBanner);
		#endif

		public static void ReportAchievement (string achievementID, float progress, bool showsCompletionBanner) {
			if (Social.Active is UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform && Application.platform == RuntimePlatform.IPhonePlayer) {
				#if UNITY_IOS || UNITY_TVOS
				_ReportAchievement(achievementID, progress, showsCompletionBanner);
				#endif
			} else {
				Social.ReportProgress(achievementID, progress, null);
			}
		}
	}
}
