// Stand-in for the publisher SDK's models and purchase results (not the SDK).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace TabTale
{
    public class SettingsStateModel
    {
        bool showingAds = true;

        public bool ShowingAds()
        {
            return showingAds;
        }

        // Host-side: ads show until set off.
        public void SetShowingAds(bool value)
        {
            showingAds = value;
        }
    }

    // Kept in PlayerPrefs.
    public class RateUsStateModel
    {
        const string Key = "RateUs_";

        public int SatisfactionPoints
        {
            get { return PlayerPrefs.GetInt(Key + "Points", 0); }
            set { PlayerPrefs.SetInt(Key + "Points", value); }
        }

        public string LastUpdateVersion
        {
            get { return PlayerPrefs.GetString(Key + "Version", ""); }
            set { PlayerPrefs.SetString(Key + "Version", value); }
        }

        public bool NeverShow
        {
            get { return PlayerPrefs.GetInt(Key + "NeverShow", 0) == 1; }
            set { PlayerPrefs.SetInt(Key + "NeverShow", value ? 1 : 0); }
        }

        // Never displayed reads as DateTime.MinValue.
        public DateTime LastDisplayed
        {
            get { return new DateTime(long.Parse(PlayerPrefs.GetString(Key + "Displayed", "0"), CultureInfo.InvariantCulture)); }
            set { PlayerPrefs.SetString(Key + "Displayed", value.Ticks.ToString(CultureInfo.InvariantCulture)); }
        }
    }

    public class GeneralParameterConfigModel
    {
        readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public int GetInt(string key, int defaultValue)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        // Host-side.
        public void SetInt(string key, int value)
        {
            values[key] = value;
        }
    }

    public class IAPConfig
    {
        public string id;
        public bool consumable;
        public bool isSubscription;
    }

    public class IAPConfigModel
    {
        // Host-side: the product list.
        public readonly List<IAPConfig> configs = new List<IAPConfig>();

        public List<IAPConfig> GetAllConfigs()
        {
            return configs;
        }

        public string GetIAPId(IAPConfig config)
        {
            return config.id;
        }
    }

    public class InAppPurchasableItem
    {
        public string id;
        public string name;
        public string description;
        public string localizedPrice;
        public string receipt;
        public string transactionId;
    }

    public enum PurchaseIAPResultCode
    {
        Success,
        Failed,
        Cancelled
    }

    public enum BillerErrors
    {
        NO_ERROR,
        APP_NOT_KNOWN,
        PURCHASING_UNAVAILABLE,
        NO_PRODUCTS_AVAILABLE,
        ATTEMPTING_TO_PURCHASE_PRODUCT_WITH_SAME_RECEIPT,
        PAYMENT_DECLINED,
        PRODUCT_UNAVAILABLE,
        REMOTE_VALIDATION_FAILED,
        UNKNOWN
    }

    public class PurchaseIAPResult
    {
        public readonly InAppPurchasableItem purchasedItem;
        public readonly PurchaseIAPResultCode result;
        public readonly BillerErrors error;

        public PurchaseIAPResult(InAppPurchasableItem item, PurchaseIAPResultCode result, BillerErrors error)
        {
            purchasedItem = item;
            this.result = result;
            this.error = error;
        }
    }
}
