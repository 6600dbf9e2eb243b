// Stand-in for the publisher SDK's manager, serialized data, settings and crash monitoring (not the SDK).
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkServiceManager
    {
    }

    public class PSDKMgr : IPsdkServiceManager
    {
        static PSDKMgr instance;
        readonly CrashMonitoringToolService crashTool = new CrashMonitoringToolService();

        public static PSDKMgr Instance
        {
            get { return instance ?? (instance = new PSDKMgr()); }
        }

        public string BundleIdentifier
        {
            get { return Application.identifier; }
        }

        // Nothing of the SDK's handles the back button.
        public bool OnBackPressed()
        {
            return false;
        }

        public CrashMonitoringToolService GetCrashMonitoringToolService()
        {
            return crashTool;
        }
    }

    public class CrashMonitoringToolService
    {
        // Host-side.
        public readonly List<string> breadCrumbs = new List<string>();

        public void AddBreadCrumb(string crumb)
        {
            breadCrumbs.Add(crumb);
        }

        public void ClearAllBreradCrumbs()
        {
            breadCrumbs.Clear();
        }
    }

    public class PsdkSerializedData
    {
        static PsdkSerializedData instance;
        public string bundleVersion = Application.version;

        public static PsdkSerializedData Instance
        {
            get { return instance ?? (instance = new PsdkSerializedData()); }
        }
    }

    public class GsdkSettingsData
    {
        static GsdkSettingsData instance;
        public string IapGooglePublicKey = "";

        public static GsdkSettingsData Instance
        {
            get { return instance ?? (instance = new GsdkSettingsData()); }
        }
    }
}
