using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;


/// <summary>
/// Wraps Unity IAP for the consumable coin packs. Callers hook purchaseSucceedAct and
/// purchaseFailedAct to react to results.
/// </summary>
public class Purchaser : IStoreListener
{
    /// <summary>
    /// Static fields, so one initialization is shared by every Purchaser instance.
    /// </summary>
    public static IStoreController m_StoreController;          // The Unity Purchasing system.
    public static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public Action<string> purchaseSucceedAct; // 购买成功执行的方法，currentProductId 当前购买产品的id
    public Action purchaseFailedAct; // 购买失败执行的方法

    /// <summary>
    /// Checks receipts against the Google Play and Apple keys for this app's bundle identifier.
    /// </summary>
    CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
        Application.identifier);

    /// <summary>
    /// Skips the store setup once a controller exists.
    /// </summary>
    public void Init()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// The product IDs registered here must match the IDs configured in each store, or they will
    /// not be available to buy.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
        //注册物品
        //consumable  消耗品
        builder.AddProduct("com.talrezo.planetblastcoin1", ProductType.Consumable);
        builder.AddProduct("com.talrezo.planetblastcoin2", ProductType.Consumable);
        builder.AddProduct("com.talrezo.planetblastcoin3", ProductType.Consumable);
        builder.AddProduct("com.talrezo.planetblastcoin4", ProductType.Consumable);
        builder.AddProduct("com.talrezo.planetblastcoin5", ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both references are set only in OnInitialized, so a failed initialization leaves this false.
    /// </summary>
    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Does nothing beyond logging when the store is not ready or the product is unknown or
    /// unavailable, and neither callback is invoked in that case.
    /// </summary>
    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);


            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);

            }

            else
            {
                Debug.Log(
                    "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    //恢复购买
    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result +
                          ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// In the editor no validation runs and every purchase counts as valid.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = true;

        // Validate Receipt

        // Unity IAP's validation logic is only included on these platforms.
        if (!Application.isEditor)
        {
            // Any receipt that fails validation throws IAPSecurityException, which is turned into
            // a failed purchase instead of granting coins.
            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                var result = validator.Validate(args.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                validPurchase = false;
            }
        }

        // purchaseFailedAct is also called when the receipt is valid but no success handler is
        // set.
        if (purchaseSucceedAct != null && validPurchase)
        {
            purchaseSucceedAct(args.purchasedProduct.definition.id);
        }
        else if (purchaseFailedAct != null)
        {
            purchaseFailedAct();
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Calls the failure handler before logging the store-specific product ID.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        if (purchaseFailedAct != null)
        {
            purchaseFailedAct();
        }

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
}
