/*
 * Exposes application identity read from the PSDK: both ApplicationId and BundleIdentifier return
 * the manager's bundle identifier, and BundleVersion comes from serialized PSDK data.
 */
using System;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

namespace TabTale {
	public class AppInfoService : IAppInfo {
		TabTale.Plugins.PSDK.IPsdkServiceManager psdkMgr;

		public AppInfoService (){
		}

		public string ApplicationId {
			get {
				// Returns the same value as BundleIdentifier below.
				return PSDKMgr.Instance.BundleIdentifier;
			}
		}

		public string BundleIdentifier {
			get {
				return PSDKMgr.Instance.BundleIdentifier;
			}
		}

		public string BundleVersion {
			get {
				return PsdkSerializedData.Instance.bundleVersion;
			}
		}
	}
}
