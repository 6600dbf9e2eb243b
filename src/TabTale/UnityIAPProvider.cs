/*
 * Adapts Unity IAP to the game's billing interface. InitBilling registers every configured product
 * and starts Unity IAP with this object as listener; the store then calls OnInitialized or
 * OnInitializeFailed, and the outcome is dispatched through billerInitDoneSignal. Purchases start
 * in PurchaseItem and end in ProcessPurchase or OnPurchaseFailed, and a successful purchase is
 * confirmed to the store only after the injected receipt validator answers, then remembered in
 * TTPlayerPrefs. Three flags track initialization, an open purchase and a restore, and the query
 * methods read products from the store controller, so they need initialization first.
 */
using System;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using ObroVik;

namespace TabTale
{
    public class UnityIAPProvider : IStoreListener, IBillingService
    {
        const string Tag = "UnityIAPProvider";

        #region Kernel Signals

        /// <summary>
        /// The injected members must be set before InitBilling runs, since every step logs through
        /// logger and the callbacks dispatch these signals.
        /// </summary>
        [Inject]
        public PurchasedIAPSignal purchasedIAPSignal { get; set;  }

        [Inject]
        public BillerInitDoneSignal billerInitDoneSignal { get; set; }

        [Inject]
        public PurchasesRestoredSignal purchasesRestoredSignal { get; set; }

        #endregion

        #region Kernel Models

        [Inject]
        public IAPConfigModel iapConfigModel { get; set; }

        #endregion

        #region Kernel Services

        [Inject]
        public IRoutineRunner routineRunner { get; set; }

        [Inject]
        public ILogger logger { get; set; }

        [Inject]
        public IReceiptValidator validator { get; set; }

        #endregion 

        /// <summary>
        /// Set only by the Unity IAP init callbacks, so it stays false until the store answers.
        /// </summary>
        bool _isInitialised;
        /// <summary>
        /// Blocks a second PurchaseItem until ProcessPurchase's validation callback or
        /// OnPurchaseFailed clears it.
        /// </summary>
        bool _isPurchaseInProgress;
        /// <summary>
        /// While set, ProcessPurchase logs incoming purchases as restored ones; otherwise it has no
        /// effect on how they are handled.
        /// </summary>
        bool _isRestoreInProgress;

        /// <summary>
        /// Null until OnInitialized; every store query and purchase goes through it.
        /// </summary>
        IStoreController _storeController;
        /// <summary>
        /// Obtained only on iPhone and OSX players, so it stays null elsewhere.
        /// </summary>
        IAppleExtensions _appleExtensions;

        #region ShopService

        public bool IsInitialised
        {
            get { return _isInitialised; }
            private set { _isInitialised = value; }
        }

        public bool IsPurchaseInProgress
        {
            get { return _isPurchaseInProgress; }
            private set { _isPurchaseInProgress = value; }
        }

        public bool IsRestoreInProgress
        {
            get { return _isRestoreInProgress; }
            private set { _isRestoreInProgress = value; }
        }

        /// <summary>
        /// Logs an error on every read while not initialized; the query methods use it as their
        /// guard.
        /// </summary>
        private bool IsInitialisedWithLogging
        {
            get
            {
                if (!IsInitialised)
                {
                    logger.LogError(Tag, "Attempted to use purchasing api when unity iap is not initialized. check Failed to initialize in the log for more details");
                }
                return IsInitialised;
            }
        }

        public void InitBilling()
        {
            logger.Log(Tag, "InitBilling");

            // Returning here leaves IsInitialised false and dispatches no init signal.
            if (Application.platform.IsStandalone())
            {
                logger.LogWarning(Tag, "Standalone platform is not supported");
                return;
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android the store hands already owned purchases to ProcessPurchase on its
                // own, so the flag is raised before Initialize and stays up until PurchaseItem
                // clears it.
                IsRestoreInProgress = true;
            }

            StandardPurchasingModule module = StandardPurchasingModule.Instance();
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
            string key = GsdkSettingsData.Instance.IapGooglePublicKey;

            // A missing key is only logged; initialization still goes ahead with the empty key.
            if (Application.platform == RuntimePlatform.Android && String.IsNullOrEmpty(key))
            {
                logger.LogError(Tag, "Missing google public key");
            }

            // Products must be on the builder before Initialize, which starts the store with
            // exactly this catalog.
            LoadProducts(builder);
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(key);
            // Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            logger.Log(Tag, "OnInitialized");

            IsInitialised = true;
            _storeController = controller;

            // Deferred purchases, such as those awaiting approval, are only logged by OnDeferred.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                _appleExtensions = extensions.GetExtension<IAppleExtensions>();
                _appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
            }

            billerInitDoneSignal.Dispatch(BillerErrors.NO_ERROR);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            IsInitialised = false;
            logger.Log(Tag, "Billing Failed to initialize!");

            // The switch has no default, so a reason outside these three cases dispatches no init
            // signal.
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    logger.LogError(Tag, "Failed to initialize - Is your App correctly uploaded on the relevant publisher console?");
                    billerInitDoneSignal.Dispatch(BillerErrors.APP_NOT_KNOWN);
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    logger.Log(Tag, "Failed to initialize - Billing disabled!");  
                    billerInitDoneSignal.Dispatch(BillerErrors.PURCHASING_UNAVAILABLE);
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    logger.LogError(Tag, "Failed to initialize - No products available for purchase!"); 
                    billerInitDoneSignal.Dispatch(BillerErrors.NO_PRODUCTS_AVAILABLE);
                    break;
            }
        }

        /// <summary>
        /// Registers every product from the config model under one store-specific id that equals
        /// the product id, which is why later lookups by store-specific id find them.
        /// </summary>
        void LoadProducts(ConfigurationBuilder builder)
        {
            iapConfigModel.GetAllConfigs().ForEach(iap =>
                {
                    ProductType type = ProductType.Consumable;
                    // Subscription overrides the consumable flag: an item with consumable true and
                    // isSubscription true is registered as Subscription.
                    type = iap.consumable ? ProductType.Consumable : ProductType.NonConsumable;

                    if (iap.isSubscription)
                    {
                        type = ProductType.Subscription;
                    }

                    // Every platform except iPhone, including OSX, maps the id to the Google Play
                    // store name.
                    string store = Application.platform == RuntimePlatform.IPhonePlayer ? AppleAppStore.Name : GooglePlay.Name;
                    string[] stores = new System.Collections.Generic.List<string> { store }.ToArray();

                    string id = iapConfigModel.GetIAPId(iap);

                    logger.Log(Tag, "Adding product : " + id);

                    builder.AddProduct(id, type, new IDs
                    {
                        { id, stores }
                    });
                });
        }

        /// <summary>
        /// Handles new and restored purchases alike: the item is validated remotely and the
        /// transaction is left open until validation ends.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            logger.Log(Tag, "Processing Purchase: " + e.purchasedProduct.definition.id);
            logger.Log(Tag, "Receipt: " + e.purchasedProduct.receipt);
            logger.Log(Tag, "Transaction Id: " + e.purchasedProduct.transactionID);

            InAppPurchasableItem iap = CreatePurchasableInAppItem(e);

            if (IsRestoreInProgress)
            {
                logger.Log(Tag, "ProcessPurchase : Validating receipt of restored purchase");
            }

            // Both outcomes dispatch a result, clear the purchase flag and confirm the
            // transaction, so a failed validation also closes the store transaction.
            validator.Validate(iap).Done((success) =>
                {
                    logger.Log(Tag, "ProcessPurchase : Receipt validation result : " + success);
                    PurchaseIAPResult result;
                    if (success)
                    {
                        result = new PurchaseIAPResult(iap, PurchaseIAPResultCode.Success, BillerErrors.NO_ERROR);
                        // Only validated purchases are recorded; IsPurchased reads this record
                        // rather than the receipt.
                        SavePurchaseLocally(iap.id);
                    }
                    else
                    {
                        result = new PurchaseIAPResult(iap, PurchaseIAPResultCode.Failed, BillerErrors.REMOTE_VALIDATION_FAILED);
                    }

                    purchasedIAPSignal.Dispatch(result);
                    _isPurchaseInProgress = false;
                    _storeController.ConfirmPendingPurchase(e.purchasedProduct);
                });
            // Pending keeps the transaction unfinished, so the store can deliver it again if the
            // app stops before ConfirmPendingPurchase runs in the callback.
            return PurchaseProcessingResult.Pending;
        }

        void SavePurchaseLocally(string iapId)
        {
            // The key must match IsSavedPurchased; for id coins_100 both build IAP_coins_100.
            string key = string.Format("{0}_{1}", "IAP", iapId);
            TTPlayerPrefs.SetValue(key, true);
            TTPlayerPrefs.Save();
        }

        bool IsSavedPurchased(string iapId)
        {
            string key = string.Format("{0}_{1}", "IAP", iapId);
            // Defaults to false for ids never saved on this device.
            return TTPlayerPrefs.GetValue(key, false);
        }

        public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
        {
            logger.Log(Tag, "OnPurchaseFailed - " + item.metadata.localizedTitle);
            
            // Code and error start as Failed and NO_ERROR, so a user cancel becomes Cancelled with
            // NO_ERROR, and any reason not listed stays Failed with NO_ERROR.
            PurchaseIAPResultCode code = PurchaseIAPResultCode.Failed;
            BillerErrors error = BillerErrors.NO_ERROR;

            InAppPurchasableItem iap = CreatePurchasableInAppItem(item);

            switch (reason)
            {
                case PurchaseFailureReason.ExistingPurchasePending:
                    error = BillerErrors.ATTEMPTING_TO_PURCHASE_PRODUCT_WITH_SAME_RECEIPT;
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    error = BillerErrors.PAYMENT_DECLINED;
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    error = BillerErrors.PRODUCT_UNAVAILABLE;
                    break;
                case PurchaseFailureReason.PurchasingUnavailable:
                    error = BillerErrors.PURCHASING_UNAVAILABLE;
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                    error = BillerErrors.REMOTE_VALIDATION_FAILED;
                    break;
                case PurchaseFailureReason.Unknown:
                    error = BillerErrors.UNKNOWN;
                    break;
                case PurchaseFailureReason.UserCancelled:
                    code = PurchaseIAPResultCode.Cancelled;
                    break;
            }

            // Cleared before dispatch, so a listener can start a new purchase straight away.
            _isPurchaseInProgress = false;
            PurchaseIAPResult result = new PurchaseIAPResult(iap, code, error);
            purchasedIAPSignal.Dispatch(result);
        }

        void OnDeferred(Product item)
        {
            logger.Log(Tag, "Purchase deferred: " + item.definition.id);
        }

        /// <summary>
        /// Restored transactions come back one by one through ProcessPurchase, and
        /// OnTransactionsRestored reports the overall result afterwards.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialisedWithLogging)
            {
                logger.LogError(Tag, "RestorePurchases FAIL. Not initialized.");
                return;
            }

            // RestorePurchases will only work on AppleAppleStore platform
            // GooglePlay store handles restoring items for you, therefor on Android we will not implmeented this method
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                logger.Log(Tag, "RestorePurchases started ...");

                IsRestoreInProgress = true;
                // Safe to use here because OnInitialized sets it on these same two platforms.
                _appleExtensions.RestoreTransactions(OnTransactionsRestored);
            }
            else
            {
                logger.LogError(Tag, "RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        void OnTransactionsRestored(bool success)
        {
            logger.LogWarning(Tag, "TransactionsRestored : " + success);
            // Clearing the flag here ends the restored-purchase logging in ProcessPurchase.
            IsRestoreInProgress = false;
            purchasesRestoredSignal.Dispatch(success);
        }

        /// <summary>
        /// There is no initialization check, so it needs OnInitialized to have set the controller;
        /// a call made during a purchase is only logged and gets no result signal.
        /// </summary>
        public void PurchaseItem(string itemId)
        {
            logger.Log(Tag, "PurchaseItem : " + itemId);

            if (IsPurchaseInProgress)
            {
                logger.LogError(Tag, "PurchaseItem - attempted to buy iap while another purchase is in progress. id: " + itemId);
            }
            else
            {
                IsPurchaseInProgress = true;
                // Marks the following ProcessPurchase calls as a fresh purchase instead of
                // restored ones.
                IsRestoreInProgress = false;
                // The id is looked up as a store-specific id, which LoadProducts made equal to the
                // product id.
                _storeController.InitiatePurchase(_storeController.products.WithStoreSpecificID(itemId));
            }
        }

        /// <summary>
        /// Answers from the local record of validated purchases, so it is false for purchases made
        /// before a TTPlayerPrefs wipe until they are processed again.
        /// </summary>
        public bool IsPurchased(string itemId)
        {
            if (!IsInitialisedWithLogging)
            {
                return false;
            }

            Product product = _storeController.products.WithStoreSpecificID(itemId);
            if (product == null)
            {
                logger.LogError(Tag, "IsPurchased - Error, Cannot find item - " + itemId);
                return false;
            }

            // The saved key uses the definition id, which ProcessPurchase also uses when saving.
            return IsSavedPurchased(product.definition.id);
        }

        /// <summary>
        /// Returns false when not initialized, so false does not distinguish that case from a
        /// non-consumable item.
        /// </summary>
        public bool IsConsumable(string itemId)
        {
            if (!IsInitialisedWithLogging)
            {
                return false;
            }

            return _storeController.products.WithStoreSpecificID(itemId).definition.type == ProductType.Consumable;
        }

        public string GetLocalizedPriceString(string itemId)
        {
            Debug.LogWarning(itemId);
            Debug.LogWarning(IsInitialisedWithLogging.ToString());

            // Not initialized and unknown id both give an empty string, as in
            // GetISOCurrencySymbol.
            if (!IsInitialisedWithLogging)
            {
                return string.Empty;
            }

            Product product = _storeController.products.WithStoreSpecificID(itemId);

            if (product == null)
            {
                logger.Log(Tag, "GetLocalizedPriceString - Error, cannot find item by id: " + itemId);
                return string.Empty;
            }

            return product.metadata.localizedPriceString;
        }

        public string GetISOCurrencySymbol(string itemId)
        {
            if (!IsInitialisedWithLogging)
            {
                return string.Empty;
            }

            Product product = _storeController.products.WithStoreSpecificID(itemId);

            if (product == null)
            {
                logger.Log(Tag, "GetISOCurrencySymbol - Error, cannot find item by id: " + itemId);
                return string.Empty;
            }

            // Returns the ISO currency code from the store metadata, not a display symbol.
            return product.metadata.isoCurrencyCode;
        }

        public decimal GetPriceInLocalCurrency(string itemId)
        {
            if (!IsInitialisedWithLogging)
            {
                // Zero doubles as the value for not initialized and for unknown ids.
                return new decimal(0);
            }

            Product product = _storeController.products.WithStoreSpecificID(itemId);

            if (product == null)
            {
                logger.Log(Tag, "GetPriceInLocalCurrency - Error, cannot find item by id: " + itemId);
                return new decimal(0);
            }

            return product.metadata.localizedPrice;
        }

        public void ClearTransactions()
        {
            // Deletes every TTPlayerPrefs key, not only the IAP_ purchase records.
            TTPlayerPrefs.DeleteAll();
        }

        #endregion

        #region Helpers

        InAppPurchasableItem CreatePurchasableInAppItem(PurchaseEventArgs purchaseEventArgs)
        {
            Product product = purchaseEventArgs.purchasedProduct;
            return CreatePurchasableInAppItem(product);
        }

        /// <summary>
        /// Copies the store product's id, localized texts, price string, receipt and transaction id
        /// into the item that the validator and the result signals use.
        /// </summary>
        InAppPurchasableItem CreatePurchasableInAppItem(Product product)
        {
            InAppPurchasableItem iap = new InAppPurchasableItem();

            iap.id = product.definition.id;
            iap.name = product.metadata.localizedTitle;
            iap.description = product.metadata.localizedDescription;
            iap.localizedPrice = product.metadata.localizedPriceString;
            iap.receipt = product.receipt;
            iap.transactionId = product.transactionID;
            return iap;
        }
        #endregion
    }
}
