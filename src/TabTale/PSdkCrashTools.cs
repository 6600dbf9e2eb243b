/*
 * Forwards crash-report breadcrumbs to the PSDK crash monitoring service, and does nothing on
 * macOS and Windows standalone players.
 */
using TabTale.Plugins.PSDK;
using UnityEngine;

namespace TabTale
{
    public class PSdkCrashTools : ICrashTools
    {
        /// <summary>
        /// Evaluated once, when the instance is created; it covers only the OSX and Windows player
        /// platforms.
        /// </summary>
        readonly bool IsStandAlone = Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer;
        
        public void AddBreadCrumb(string crumb)
        {
            if (IsStandAlone)
            {
                return;
            }
            PSDKMgr.Instance.GetCrashMonitoringToolService().AddBreadCrumb(crumb);
        }

        public void ClearAllBreadCrumbs()
        {
            if (IsStandAlone)
            {
                return;
            }
            PSDKMgr.Instance.GetCrashMonitoringToolService().ClearAllBreradCrumbs();
        }
    }
}
