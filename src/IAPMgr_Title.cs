/*
 * Wraps Unity IAP for the title scene. InitIAP records which scene object to notify, then takes
 * one of two paths. If no store controller exists yet, it registers twelve non-consumable products
 * with Unity Purchasing. If a controller from an earlier initialization exists (the static fields
 * outlive instances and scenes), it reports success at once. Either way the outcome reaches the
 * scene object as an "IAP_Result" message of "ok" or "fail". Purchases start in
 * OnTry_BuyNonConsumable, which stores one pending callback that ProcessPurchase invokes with the
 * matched product id and then clears, so only one purchase can be awaited at a time.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPMgr_Title : csSingleton<IAPMgr_Title>, IStoreListener
{
    /// <summary>
    /// Receiver of the IAP_Result messages, assigned by InitIAP; UpdateIAPProducts sends to it
    /// without a null check, so it must be set before initialization finishes.
    /// </summary>
    public GameObject m_readySceneManager;
	/// <summary>
	/// Static, so a later InitIAP on another scene or instance finds it already set and skips
	/// initializing again.
	/// </summary>
	private static IStoreController m_StoreController; // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    /// <summary>
    /// Single pending purchase callback: set by OnTry_BuyNonConsumable, cleared by ProcessPurchase
    /// or when BuyProductID cannot start a purchase.
    /// </summary>
    private System.Action<string> m_callback = null;

	// Product identifiers for all non-consumable products. The same identifiers are used
	// for both the Apple App Store and Google Play.
    public const string productId_global_slot_1 = "sr_buy_global_buff_item_slot_1";
    public const string productId_global_slot_2 = "sr_buy_global_buff_item_slot_2";
    public const string productId_5th_sidekick = "sr_buy_sidekick_5th_position";
    public const string productId_6th_sidekick = "sr_buy_sidekick_6th_position";
    public const string productId_new_class_archer02 = "sr_buy_class_archer_02";
    public const string productId_new_class_wizard03 = "sr_buy_class_wizard_03";
    public const string productId_test = "sr_iap_test_01";
    public const string productId_test2 = "sr_iap_test_02";
    public const string productId_add_slot_1 = "sr_buy_add_slot_1";
    public const string productId_add_slot_2 = "sr_buy_add_slot_2";
    public const string productId_add_slot_3 = "sr_buy_add_slot_3";
    public const string productId_add_slot_4 = "sr_buy_add_slot_4";

    public UnityEngine.UI.Text m_text;
    public string m_string;

    void Start()
    {
        print("************ iap title started");
        m_string = GetInstanceID().ToString();
    }


    /// <summary>
    /// Entry point when a scene opens the store. The first call starts asynchronous initialization,
    /// and its result comes back through OnInitialized or OnInitializeFailed. A later call with the
    /// controller already present answers "ok" immediately.
    /// </summary>
    public void InitIAP(GameObject readyScene)
    {
        m_readySceneManager = readyScene;
        // Checks only the controller, while InitializePurchasing's own guard also requires the
        // extension provider; both are assigned together in OnInitialized.
        if (m_StoreController == null)
        {
            print("Init IAP - m_storectlrer is null. start Initialize Purchasing");
            InitializePurchasing();
        }
        else 
        {
            print("Init IAP - m_storectlrer already installed. 실행된 후 다른 씬에서 진입한 경우.");
            UpdateIAPProducts(true);
        }               
    }

    public void InitializePurchasing()
    {
        // Prevents a second UnityPurchasing.Initialize call once both store references are held.
        if (IsInitialized()) // 이미 초기화 시켰으면 즉시 종료
        {            
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.     
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Every product is NonConsumable and uses its product id as the store-specific id for
        // Apple and Google alike.
        builder.AddProduct(productId_global_slot_1, ProductType.NonConsumable, new IDs() { { productId_global_slot_1, AppleAppStore.Name }, { productId_global_slot_1, GooglePlay.Name }, });
        builder.AddProduct(productId_global_slot_2, ProductType.NonConsumable, new IDs() { { productId_global_slot_2, AppleAppStore.Name }, { productId_global_slot_2, GooglePlay.Name }, });
        builder.AddProduct(productId_5th_sidekick, ProductType.NonConsumable, new IDs() { { productId_5th_sidekick, AppleAppStore.Name }, { productId_5th_sidekick, GooglePlay.Name }, });
        builder.AddProduct(productId_6th_sidekick, ProductType.NonConsumable, new IDs() { { productId_6th_sidekick, AppleAppStore.Name }, { productId_6th_sidekick, GooglePlay.Name }, });
        builder.AddProduct(productId_new_class_archer02, ProductType.NonConsumable, new IDs() { { productId_new_class_archer02, AppleAppStore.Name }, { productId_new_class_archer02, GooglePlay.Name }, });
        builder.AddProduct(productId_new_class_wizard03, ProductType.NonConsumable, new IDs() { { productId_new_class_wizard03, AppleAppStore.Name }, { productId_new_class_wizard03, GooglePlay.Name }, });
        builder.AddProduct(productId_test, ProductType.NonConsumable, new IDs() { { productId_test, AppleAppStore.Name }, { productId_test, GooglePlay.Name }, });
        builder.AddProduct(productId_test2, ProductType.NonConsumable, new IDs() { { productId_test2, AppleAppStore.Name }, { productId_test2, GooglePlay.Name }, });
        builder.AddProduct(productId_add_slot_1, ProductType.NonConsumable, new IDs() { { productId_add_slot_1, AppleAppStore.Name }, { productId_add_slot_1, GooglePlay.Name }, });
        builder.AddProduct(productId_add_slot_2, ProductType.NonConsumable, new IDs() { { productId_add_slot_2, AppleAppStore.Name }, { productId_add_slot_2, GooglePlay.Name }, });
        builder.AddProduct(productId_add_slot_3, ProductType.NonConsumable, new IDs() { { productId_add_slot_3, AppleAppStore.Name }, { productId_add_slot_3, GooglePlay.Name }, });
        builder.AddProduct(productId_add_slot_4, ProductType.NonConsumable, new IDs() { { productId_add_slot_4, AppleAppStore.Name }, { productId_add_slot_4, GooglePlay.Name }, });

        // Asynchronous: this object, as the IStoreListener, later receives OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);        
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())// If Purchasing has not yet been set up ...
        {            
            return;
        }

        return;
    }


    /// <summary>
    /// Requires successful initialization, since the controller is dereferenced directly.
    /// product_num is 1-based: with 12 products, 12 reads index 11 and 13 gives 13-1=12 &gt;= 12,
    /// returning "over". Every product's transaction id and receipt flag is logged before the
    /// result string is built.
    /// </summary>
    public string PrintReceipt(int product_num)
    {
        Product[] m_products = m_StoreController.products.all;

        if (product_num - 1 >= m_products.Length) return "over";
        
        for (int i = 0; i < m_products.Length; i++)
        {
            print(m_products[i].transactionID);
            print("영수증" + i + " has receipt:" + m_products[i].hasReceipt);
        }

        return "영수증" + product_num + " has receipt:" + m_products[product_num - 1].hasReceipt;
    }
    /// <summary>
    /// Looks the product up by id; an unknown id is logged and reported as false rather than
    /// throwing. Needs an initialized controller.
    /// </summary>
    public bool CheckReceipt(string productID)
    {
        Product product;
        product = m_StoreController.products.WithID(productID);
        if (product != null)
        {
            return product.hasReceipt;
        }
        print("영수증 " + productID + " is null.");
        return false;
    }

    /// <summary>
    /// Same 1-based indexing as PrintReceipt, but logs localized titles and returns the receipt
    /// flag itself, with false for an index past the end.
    /// </summary>
    public bool Check_old_Receipt(int product_num)
    {

        Product[] m_products = m_StoreController.products.all;

        if (product_num - 1 >= m_products.Length) return false;

        for (int i = 0; i < m_products.Length; i++)
        {
            print(m_products[i].metadata.localizedTitle);
            print("영수증" + i + " has receipt:" + m_products[i].hasReceipt);
        }

        return m_products[product_num - 1].hasReceipt;
    }


    //
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extionsions)
    {
        print("OnInitialized ok");
        // Stored before UpdateIAPProducts so any IAP_Result handler already sees IsInitialized as
        // true.
        m_StoreController = controller;
        m_StoreExtensionProvider = extionsions;
        UpdateIAPProducts(true);
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // The controller stays null here, so the next InitIAP attempts initialization again.
        print("OnInitialized FAILED - " + error.ToString() );
        UpdateIAPProducts(false);
    }


    /// <summary>
    /// Called by Unity Purchasing for each purchase to process. The product id is compared against
    /// every constant in turn, and the pending callback receives the matching constant.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, productId_global_slot_1, StringComparison.Ordinal))
        {
            // Globalbuff_Item_1
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId_global_slot_2, StringComparison.Ordinal))
        {
            // Globalbuff_Item_2
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId_5th_sidekick, StringComparison.Ordinal))
        {
            print("5add BUY");
            if (m_callback != null) m_callback(productId_5th_sidekick);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId_6th_sidekick, StringComparison.Ordinal))
        {
            print("6add BUY");
            if (m_callback != null) m_callback(productId_6th_sidekick);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId_new_class_archer02, StringComparison.Ordinal))
        {
            if (m_callback != null) m_callback(productId_new_class_archer02);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId_new_class_wizard03, StringComparison.Ordinal))
        {
            if (m_callback != null) m_callback(productId_new_class_wizard03);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId_test, StringComparison.Ordinal))
        {
            if (m_callback != null) m_callback(productId_test);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId_test2, StringComparison.Ordinal))
        {
            if (m_callback != null) m_callback(productId_test2);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId_add_slot_1, StringComparison.Ordinal))
        {
            if (m_callback != null) m_callback(productId_add_slot_1);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId_add_slot_2, StringComparison.Ordinal))
        {
            if (m_callback != null) m_callback(productId_add_slot_2);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId_add_slot_3, StringComparison.Ordinal))
        {
            if (m_callback != null) m_callback(productId_add_slot_3);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, productId_add_slot_4, StringComparison.Ordinal))
        {
            if (m_callback != null) m_callback(productId_add_slot_4);
        }
        // Cleared whether or not an id matched, so a callback runs at most once and cannot fire
        // for a later purchase.
        m_callback = null;
        // Complete tells Unity Purchasing the purchase is finished and needs no further
        // processing.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Only logs; m_callback is left in place until the next purchase request replaces it or
    /// ProcessPurchase clears it.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failReason)
	{
		Debug.Log(failReason);		
	}



    public void OnTry_BuyNonConsumable(string product_id,System.Action<string> callback)
	{
		// Overwrites any earlier pending callback, which will then never be invoked.
		m_callback = callback;
		BuyProductID(product_id);
	}

    void BuyProductID( string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // A purchase starts only for a known product that the store reports as available; in
            // every other case the callback is dropped without being called, so the caller
            // receives no result.
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else m_callback = null;
        }
        else m_callback = null;
    }


	/// <summary>
	/// SendMessage with DontRequireReceiver raises no error if the scene object has no IAP_Result
	/// method.
	/// </summary>
	void UpdateIAPProducts(bool result)
	{
        if (result)
        {
            m_readySceneManager.SendMessage("IAP_Result", "ok", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            m_readySceneManager.SendMessage("IAP_Result", "fail", SendMessageOptions.DontRequireReceiver);
        }
	}
    


}
