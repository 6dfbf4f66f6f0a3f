/*
 * Registers in-app products from the game's definitions with Unity IAP as consumables, then
 * handles purchase results. OnAwake collects IDs from shop resources, special offers and loot
 * boxes and starts initialization, and OnInitialized stores the controller that Purchase needs.
 * ProcessPurchase unpacks the receipt and passes its json and signature to
 * AntiCheat.VerifyReceipt. That call's callback, AfterVerify, raises OnPurchaseComplete or
 * onPurchaseFailed. Store failures and receipt parse errors also raise onPurchaseFailed with the
 * product ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.src.Items;
using DevToDev;
using Newtonsoft.Json;
using SharedLogic.ConcreteSharedLogic.src.Items;
using UnityEngine;
using UnityEngine.Purchasing;
using Debug = UnityEngine.Debug;

namespace Store
{
    public class StoreManager : SingletonMonoBehaviour<StoreManager>, IStoreListener
    {
        /// <summary>
        /// Both delegates start as empty lambdas, so they can be invoked when nothing has
        /// subscribed.
        /// </summary>
        public Action<PurchaseEventArgs> OnPurchaseComplete = (e) => { };

        public Action<string> onPurchaseFailed = (s) => { };

        /// <summary>
        /// Stays null until OnInitialized runs.
        /// </summary>
        public IStoreController StoreController;

        /// <summary>
        /// Chooses which license key is passed to receipt verification, based on
        /// Constants.IsProVersion.
        /// </summary>
        private string _appLicKey
        {
            get
            {
                if (Constants.IsProVersion)
                {
                    return
                        "YOUR_PRO_LICENSE_KEY";
                }

                return
                    "YOUR_LICENSE_KEY";
            }
        }

        protected override void OnAwake()
        {
            var module = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(module);
            var shopItems = Definitions.GetAll<ShopResource>();
            foreach (var shopResource in shopItems)
            {
                // IDs are lowercased before registration and in the duplicate check, so "Gem_Pack"
                // and "gem_pack" register only once.
                if (builder.products.ToList().Exists(x => x.id == shopResource.InappID.ToLower()))
                {
                    continue;
                }

                // A shop resource is registered if it is enabled or is a special offer; the
                // special offers and loot boxes below have no such filter.
                if (!shopResource.Enabled && !shopResource.IsSpecialOffer)
                {
                    continue;
                }

                builder.AddProduct(shopResource.InappID.ToLower(), ProductType.Consumable);
            }

            var offers = Definitions.GetAll<SpecialOfferConfig>();
            foreach (var offer in offers)
            {
                if (builder.products.ToList().Exists(x => x.id == offer.InappID.ToLower()))
                {
                    continue;
                }

                builder.AddProduct(offer.InappID.ToLower(), ProductType.Consumable);
            }


            var lootBoxes = Definitions.GetAll<LootboxConfig>();
            foreach (var lootboxConfig in lootBoxes)
            {
                if (builder.products.ToList().Exists(x => x.id == lootboxConfig.InappID.ToLower()))
                {
                    continue;
                }

                builder.AddProduct(lootboxConfig.InappID.ToLower(), ProductType.Consumable);
            }

            // Initialization reports back to this object through OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError(error);
            // Removes this component, so IsInitialized stays false.
            Destroy(this);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("Processing purchase" + e + Environment.NewLine + e.purchasedProduct.receipt);
            try
            {
                // evnts is captured by the verification callback.
                var evnts = e;
                // The receipt's Payload entry is itself a JSON string holding json and signature
                // fields; a missing key or malformed JSON throws and is handled by the catch
                // below.
                var receiptJson = JsonConvert.DeserializeObject<Dictionary<string, string>>(e.purchasedProduct.receipt);
                var payloadJson = JsonConvert.DeserializeObject<Dictionary<string, string>>(receiptJson["Payload"]);
                AntiCheat.VerifyReceipt(
                    payloadJson["json"],
                    payloadJson["signature"],
                    _appLicKey,
                    s => AfterVerify(s, evnts)
                );
            }
            catch (Exception ex)
            {
                onPurchaseFailed(e.purchasedProduct.definition.id);
                Debug.LogError(ex);
                // Every path returns Complete, so the store treats the transaction as finished
                // whatever the verification result.
                return PurchaseProcessingResult.Complete;
            }

            return PurchaseProcessingResult.Complete;
        }

        private void AfterVerify(ReceiptVerificationStatus status, PurchaseEventArgs evnts)
        {
            Debug.Log("Verifiying " + status);
            if (status == ReceiptVerificationStatus.SuccessfullyVerified ||
                status == ReceiptVerificationStatus.SandboxReceipt)
            {
                OnPurchaseComplete(evnts);
                if (status != ReceiptVerificationStatus.SandboxReceipt)
                {
                    Anal.AnalManager.RealPayment(evnts.purchasedProduct.transactionID,
                        evnts.purchasedProduct.metadata.localizedPrice, evnts.purchasedProduct.definition.id,
                        evnts.purchasedProduct.metadata.isoCurrencyCode);
                }
                
                return;
            }

            // Any other verification status is reported as a failure with the product ID.
            onPurchaseFailed(evnts.purchasedProduct.definition.id);
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            onPurchaseFailed(i.definition.id);
            Debug.Log("Puchase failed " + i + " " + p);
        }

        public void Purchase(string id)
        {
            // Requires OnInitialized to have run, since StoreController is set only there.
            StoreController.InitiatePurchase(id);
        }

        private IEnumerator WaitForInitialize(string id)
        {
            while (!IsInitialized)
            {
                Debug.Log("Wait for init");
                yield return new WaitForSeconds(1);
            }

            StoreController.InitiatePurchase(id);
        }

        /// <summary>
        /// Becomes true only in OnInitialized.
        /// </summary>
        public bool IsInitialized { get; private set; }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            StoreController = controller;
            IsInitialized = true;
        }
    }
}
