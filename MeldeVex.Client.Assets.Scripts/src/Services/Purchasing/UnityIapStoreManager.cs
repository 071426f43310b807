/*
 * Runs Unity IAP purchasing as its IStoreListener. Initialize registers each store listing's
 * IapSku as a subscription or consumable product and starts UnityPurchasing, which answers on
 * OnInitialized or OnInitializeFailed. OnInitialized keeps the controller, marks billing ready and
 * raises ProductListUpdatedEvent with the store's products. PurchaseProduct starts a purchase.
 * Unity IAP then calls ProcessPurchase with a receipt, which becomes a UnityIapTransaction handed
 * to ProcessPurchaseEvent, and the handler's bool decides whether the purchase completes now or
 * stays pending until FinalizePurchase confirms it. Failures from these steps go to the same
 * ProcessPurchaseEvent as an Error instead of a transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Common;
using TorneVik.Client.Services;
using MiniJSON;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing
{
    public class UnityIapStoreManager : IStoreListener
    {
        public UnityIapStoreManager()
        {
        }

        /// <summary>
        /// A handler returns true when the transaction may be completed at once, or false to keep
        /// it pending. With several subscribers, invoking a multicast Func yields only the last
        /// handler's result.
        /// </summary>
        public event Func<TransactionCompleteEventArgs, bool> ProcessPurchaseEvent;
        public event EventHandler<ProductListUpdatedEventArgs> ProductListUpdatedEvent;

        /// <summary>
        /// Within this class only OnInitialized sets it true and only OnInitializeFailed sets it
        /// false; PurchaseProduct checks it before using StoreController.
        /// </summary>
        public bool IsBillingReady { get; set; }

        /// <summary>
        /// Controls the store states and info.
        /// </summary>
        private IStoreController StoreController { get; set; }

        /// <summary>
        /// Provides access to platform-specific functionality.
        /// </summary>
        private IExtensionProvider Extensions { get; set; }

        /// <summary>
        /// Guards against overlapping Initialize calls: it is true from just before
        /// UnityPurchasing.Initialize until either initialization callback clears it.
        /// </summary>
        private bool IsInitializing { get; set; }

        /// <summary>
        /// Initializes the Unity IAP purchase service
        /// </summary>
        public void Initialize(IEnumerable<StoreListingSku> storeListings)
        {
            // A second call made before Unity IAP has answered is rejected, not queued, so its
            // listings are dropped.
            if (this.IsInitializing)
            {
                WoFDebug.LogError("MTX: UnityIapStoreManager.Initialize: initialization already in progress");
                return;
            }

            // Once billing is ready, a repeat call is skipped only when the game config disables
            // multiple init; otherwise a new initialization runs with the new listings.
            if (this.IsBillingReady && GameConfigurations.PurchaseService.UnityIap.DisableMultipleInit())
            {
                WoFDebug.Log("MTX: UnityIapStoreManager.Initialize: skip initialization. Initialization already completed. Multiple init is disabled in game config.");                
                return;
            }

            var module = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(module);
            var products = new List<ProductDefinition>();

            foreach (var item in storeListings)
            {
                // Only the exact context "Subscriptions" maps to a subscription, and every other
                // context, null included, becomes a consumable. The IapSku serves as both the
                // product id and the store-specific id.
                if (item.StoreFrontContext == "Subscriptions")
                {
                    products.Add(new ProductDefinition(item.IapSku, item.IapSku, ProductType.Subscription));
                }
                else
                {
                    products.Add(new ProductDefinition(item.IapSku, item.IapSku, ProductType.Consumable));
                }
            }

            builder.AddProducts(products);
            // Set before the call, so a callback raised from inside UnityPurchasing.Initialize
            // clears the flag afterwards instead of having it set again and left stuck.
            IsInitializing = true;
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Called when Unity IAP has initialized correctly
        /// </summary>
        /// <param name="controller">Controller of the store, controls its states and info held about the store.</param>
        /// <param name="extensions">Provides access to platform-specific functionality.</param>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            StoreController = controller;
            this.Extensions = extensions;
            IsBillingReady = true;
            IsInitializing = false;
            // Apple extensions are asked for on every platform; the deferred-purchase listener is
            // registered only when a non-null one comes back.
            var appleExtensions = extensions.GetExtension<IAppleExtensions>();
            
            if (appleExtensions != null)
            { 
                appleExtensions.RegisterPurchaseDeferredListener(OnPurchaseDeferred);
            }            

            // The Select is lazy, but ToList below materializes it before the event fires, so
            // every handler gets one fixed list.
            var products = StoreController.products.all.Select(product => new UnityIapProduct(product));
            ProductListUpdatedEvent?.Invoke(this, new ProductListUpdatedEventArgs(products.OfType<IProduct>().ToList()));
        }

        /// <summary>
        /// Called when Unity IAP encounters an unrecoverable initialization error.
        /// 
        /// Initialization will not be retried.
        /// </summary>
        /// <param name="failureReason">failure reason</param>
        public void OnInitializeFailed(InitializationFailureReason failureReason)
        {
            WoFDebug.LogErrorFormatted("MTX: Unity IAP initialization failed. Reason: {0}", failureReason);
            // A failure clears readiness even after an earlier success, so later PurchaseProduct
            // calls report an error instead of using the old controller.
            IsBillingReady = false;
            IsInitializing = false;
        }

        /// <summary>
        /// Purchase a product from the store.
        /// </summary>
        /// <param name="sku">
        /// The item's id
        /// </param>
        public void PurchaseProduct(string sku)
        {
            WoFDebug.LogFormatted("MTX: PurchaseService.PurchaseProduct() sku: {0}", sku);
            // The result of a started purchase comes later, through ProcessPurchase or
            // OnPurchaseFailed, not from this call.
            if (IsBillingReady)
            {
                // kick off the purchase process
                this.StoreController.InitiatePurchase(sku);
            }
            else
            {
                // With no connectivity the message asks the user to check the connection, and
                // otherwise it says the device is unsupported; both are sent as the general
                // purchase error.
                var errorMsg = !NetworkService.HasNetworkConnectivity
                    ? "Could not connect to the internet. Please check your connection."
                    : "Purchasing not supported on this device. Please check your Store settings";
                HandlePurchaseErrorMsg(errorMsg);
            }
        }

        /// <summary>
        /// Finish processing a completed purchase. Handles responsibility of app's backend.
        /// 
        /// The return value of this method indicates to Unity IAP whether the purchase was processed, or whether something went wrong 
        /// and the purchase should be stored as pending until this method is called again (on next initialization of the store).
        /// </summary>
        /// <param name="e">Event args which provide the purchased product.</param>
        /// <returns>Whether or not the processing was successful and the transaction should be finialized.</returns>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var product = e.purchasedProduct;
            var sku = product.definition.id;
            
            WoFDebug.LogFormatted("MTX: ProcessPurchase(): purchasedProduct: {0}", sku);

            UnityIapTransaction iapTransaction = null;
            // The receipt is read as a JSON object, and Payload and TransactionID are taken from
            // it with string.Empty passed as the default.
            var receipt = (Dictionary<string, object>)Json.Deserialize(product.receipt);
            var payload = receipt.GetValueOrDefault("Payload", string.Empty).ToString();
            // Without a payload no transaction is built, so the purchase goes down the error
            // branch below.
            if (!string.IsNullOrEmpty(payload))
            {
                WoFDebug.LogFormatted("MTX: ProcessPurchase(): Unity Iap product {0} receipt payload: [{1}]", sku, payload);
                var transactionId = receipt.GetValueOrDefault("TransactionID", string.Empty).ToString();
                // The payload is parsed by GoogleReceipt, whose OriginalJson and Signature become
                // the transaction's receipt and signature.
                var googleReceipt = new GoogleReceipt(payload);
                iapTransaction = new UnityIapTransaction(sku, transactionId, googleReceipt.OriginalJson, googleReceipt.Signature);
            }
            else
            {
                WoFDebug.LogErrorFormatted("MTX: ProcessPurchase(): Malformed receipt data for product {0}, receipt: {1}", sku, product.receipt);
            }

            if (iapTransaction != null)
            {
                var finalizeTransactionImmediately = HandleTransaction(iapTransaction);
                WoFDebug.LogFormatted("MTX: ProcessPurchase(): finalizeTransactionImmediately {0}, iapSku: {1}", finalizeTransactionImmediately, sku);
                // True completes the purchase now. False returns Pending, so Unity IAP keeps it
                // and FinalizePurchase must later confirm it by sku.
                return finalizeTransactionImmediately ? PurchaseProcessingResult.Complete : PurchaseProcessingResult.Pending;
            }
            else
            {
                WoFDebug.LogError("MTX: ProcessPurchase(): error, finalizing transaction");                
                // An unparsed receipt is still marked Complete rather than Pending, and no
                // ProcessPurchaseEvent is raised for it.
                return PurchaseProcessingResult.Complete;
            }            
        }

        /// <summary>
        /// Handle purchase failure
        /// </summary>
        /// <param name="product">Item that was being purchased</param>
        /// <param name="failureReason">failure reason</param>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            WoFDebug.LogErrorFormatted("MTX: OnPurchaseFailed: product {0}, failureReason: {1}", product.definition.id, failureReason);

            // Only UserCancelled gets its own error constant; ExistingPurchasePending and every
            // other reason fall back to the general purchase error, each with its own message.
            switch (failureReason)
            {
                case PurchaseFailureReason.UserCancelled:
                    {
                        HandlePurchaseErrorMsg("Purchase Cancelled.", MeldeVex.Common.Constants.Errors.Purchases.UserCancelledPurchase);
                        break;
                    }
                case PurchaseFailureReason.ExistingPurchasePending:
                    {
                        HandlePurchaseErrorMsg("Another purchase is in progress.");
                        break;
                    }
                default:
                    {
                        HandlePurchaseErrorMsg("Purchase Failed.");
                        break;
                    }
            }
        }

        /// <summary>
        /// Reports a deferred purchase as the general purchase error; the product argument is not
        /// used.
        /// </summary>
        private void OnPurchaseDeferred(Product product)
        {
            HandlePurchaseErrorMsg("Purchase Deferred.");            
        }

        /// <summary>
        /// Confirms a purchase that ProcessPurchase left Pending. It relies on StoreController,
        /// which only OnInitialized sets, and an unknown sku is logged and skipped.
        /// </summary>
        public void FinalizePurchase(string iapSku)
        {
            WoFDebug.LogFormatted("MTX: FinalizePurchase: iap sku {0}", iapSku);
            var product = StoreController.products.WithID(iapSku);
            if (product != null)
            {
                StoreController.ConfirmPendingPurchase(product);
            }
            else
            {
                WoFDebug.LogErrorFormatted("MTX: FinalizePurchase: skip because iap sku {0} not found", iapSku);
            }
        }

        /// <summary>
        /// Any failure without a specific error constant is reported as the general purchase error.
        /// </summary>
        private void HandlePurchaseErrorMsg(string msg)
        {
            HandlePurchaseErrorMsg(msg, MeldeVex.Common.Constants.Errors.Purchases.GeneralPurchaseError);
        }

        private void HandlePurchaseErrorMsg(string msg, Error error)
        {
            // The message is written into the passed Error object itself before it reaches
            // listeners, replacing any message it already held.
            error.Message = msg;
            HandleTransactionFailure(error);
        }

        private bool HandleTransaction(ITransaction transaction)
        {
            // With no subscriber, a transaction counts as handled, so ProcessPurchase returns
            // Complete and the purchase is finished at once.
            if (ProcessPurchaseEvent != null)
            {
                return this.ProcessPurchaseEvent(new TransactionCompleteEventArgs(transaction));
            }
            return true;
        }

        private void HandleTransactionFailure(Error error)
        {
            // For failures the handler's bool is ignored, and with no subscriber the error is
            // dropped here.
            if (ProcessPurchaseEvent != null)
            {
                ProcessPurchaseEvent(new TransactionCompleteEventArgs(error));
            }
        }
    }
}
