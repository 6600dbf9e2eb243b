/*
 * Forwards back-button handling to the PSDK manager.
 */
using TabTale.Plugins.PSDK;
using UnityEngine;

namespace TabTale
{
    public class PSdkCoreServices : IPsdkCoreServices
    {
        public bool OnBackPressed()
        {
            return PSDKMgr.Instance.OnBackPressed();
        }
    }
}
