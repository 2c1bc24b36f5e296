using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/// <summary>
/// Owns the Unity IAP store connection, grants the items for each purchase, and shows the additive
/// "Purchassing" overlay scene while a purchase is running.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These IDs must match the store listings; GetPricefor and BuyProductID lowercase their input,
    /// so they have to stay lowercase.
    /// </summary>
    public static string s_starterPack = "com.pelnerix.nindash.starterpack";
    public static string s_ninroid = "com.pelnerix.ninroid";
    public static string s_ninjaman = "com.pelnerix.ninjaman";
    public static string s_nins = "com.pelnerix.nins";
    public static string s_ninbee = "com.pelnerix.ninbee";
    public static string s_unicorn = "com.pelnerix.unicorn";
    public static string s_emoji = "com.pelnerix.emoji";
    public static string s_roxx = "com.pelnerix.nindash.roxx";
    public static string s_lalaly = "com.pelnerix.nindash.lalaly";

    /// <summary>
    /// Static so the connection survives scene loads; Start only initialises when it is still null.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static Purchaser instance;

    /// <summary>
    /// True from a purchase request until ProcessPurchase or OnPurchaseFailed. Purchases delivered
    /// without a request, such as restores, arrive while it is false.
    /// </summary>
    public bool IsBuying = false;

    public UnityEvent OnPurchaseCompleteAction;

    bool m_IsGooglePlayStoreSelected;

    /// <summary>
    /// The object persists across scenes, and other scripts reach it through the static instance.
    /// </summary>
    void Start()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        var standardPurchasingModule = StandardPurchasingModule.Instance();
        m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && standardPurchasingModule.appStore == AppStore.GooglePlay;

        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // Repeated calls after a successful initialisation do nothing.
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(s_starterPack, ProductType.NonConsumable);
        builder.AddProduct(s_emoji, ProductType.NonConsumable);
        builder.AddProduct(s_ninbee, ProductType.NonConsumable);
        builder.AddProduct(s_ninjaman, ProductType.NonConsumable);
        builder.AddProduct(s_ninroid, ProductType.NonConsumable);
        builder.AddProduct(s_nins, ProductType.NonConsumable);
        builder.AddProduct(s_unicorn, ProductType.NonConsumable);
        builder.AddProduct(s_lalaly, ProductType.NonConsumable);
        builder.AddProduct(s_roxx, ProductType.NonConsumable);
        // Initialisation is asynchronous; the result arrives in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public bool IsReady()
    {

        return IsInitialized();
    }

    /// <summary>
    /// Returns "-" while the store is not initialised or when the ID is unknown, so a label always
    /// has text.
    /// </summary>
    public string GetPricefor(string productId)
    {
        productId = productId.ToLower();
        if (IsInitialized())
        {
            var product = m_StoreController.products.WithID(productId);
            if (product != null)
            {
                return product.metadata.localizedPriceString;
            }

            return "-";
        }
        return "-";
    }

    public void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // Set before the lookup so a second click cannot start another purchase while this one
            // runs; both failure branches clear it again.
            IsBuying = true;

            productId = productId.ToLower();
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);
            
            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.

                SceneManager.LoadScene("Purchassing", LoadSceneMode.Additive);

                m_StoreController.InitiatePurchase(product);

            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                SceneManager.UnloadSceneAsync("Purchassing");
                IsBuying = false;
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
            SceneManager.UnloadSceneAsync("Purchassing");
            IsBuying = false;
        }
    }

    public void CallRestorePurchases()
    {
        Debug.Log("Try Restore Pruchase");

        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            SceneManager.UnloadSceneAsync("Purchassing");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Must be set before the overlay loads, because ShopPurchasePopup.Awake reads it and
            // then clears it.
            GlobalsVariables.PurchaseString = "RESTAURE_PURCHASE";
            SceneManager.LoadScene("Purchassing", LoadSceneMode.Additive);

            // Fetch the Apple store-specific subsystem.
            Debug.Log("RestorePurchases started ...");
            // Restoring is only requested on Apple platforms. Restored items come back through
            // ProcessPurchase, which grants them again.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                SceneManager.UnloadSceneAsync("Purchassing");
            });
        }
        // Otherwise ...
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            SceneManager.UnloadSceneAsync("Purchassing");
        }

        SceneManager.UnloadSceneAsync("Purchassing");
    }

    /// <summary>
    /// Once both references are set, IsInitialized and IsReady return true; IAPButton polls IsReady
    /// to show itself.
    /// </summary>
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
        SceneManager.UnloadSceneAsync("Purchassing");
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        // IDs are matched exactly and ordinally. Each grant checks HasSkin, so delivering the same
        // product again only re-saves.
        if (string.Equals(args.purchasedProduct.definition.id, s_starterPack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // These four skins are the set that IAPButton checks to hide the starter pack button.
            SaveManager.UnlockSkin("Skin111");
            SaveManager.UnlockSkin("Skin002");
            SaveManager.UnlockSkin("Skin103");
            SaveManager.UnlockSkin("Skin108");
            // Every product in this list also removes ads.
            SaveManager.RemoveAds();
        }
        if (string.Equals(args.purchasedProduct.definition.id, s_emoji, StringComparison.Ordinal))
        {
            SaveManager.UnlockSkin("Skin006");
            SaveManager.RemoveAds();
        }
        if (string.Equals(args.purchasedProduct.definition.id, s_ninbee, StringComparison.Ordinal))
        {
            SaveManager.UnlockSkin("Skin111");
            SaveManager.RemoveAds();
        }
        if (string.Equals(args.purchasedProduct.definition.id, s_ninjaman, StringComparison.Ordinal))
        {
            SaveManager.UnlockSkin("Skin002");
            SaveManager.RemoveAds();
        }
        if (string.Equals(args.purchasedProduct.definition.id, s_ninroid, StringComparison.Ordinal))
        {
            SaveManager.UnlockSkin("Skin102");
            SaveManager.RemoveAds();
        }
        if (string.Equals(args.purchasedProduct.definition.id, s_nins, StringComparison.Ordinal))
        {
            SaveManager.UnlockSkin("Skin011");
            SaveManager.RemoveAds();
        }
        if (string.Equals(args.purchasedProduct.definition.id, s_unicorn, StringComparison.Ordinal))
        {
            SaveManager.UnlockSkin("Skin108");
            SaveManager.RemoveAds();
        }
        if (string.Equals(args.purchasedProduct.definition.id, s_roxx, StringComparison.Ordinal))
        {
            SaveManager.UnlockSkin("Skin017");
            SaveManager.RemoveAds();
        }

        if (string.Equals(args.purchasedProduct.definition.id, s_lalaly, StringComparison.Ordinal))
        {
            SaveManager.UnlockSkin("Skin117");
            SaveManager.RemoveAds();
        }

        // Invoked for any product, including restored ones, with the callback set by the last
        // IAPButton click.
        if (OnPurchaseCompleteAction != null)
            OnPurchaseCompleteAction.Invoke();

        // Revenue is tracked only when the purchase was started by BuyProductID, so restored
        // transactions are not reported as income.
        if (IsBuying)
        {
            var adjustEvent = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN");
            adjustEvent.setRevenue((double)args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode);
            com.adjust.sdk.Adjust.trackEvent(adjustEvent);
        }
        Debug.Log("TryUnloadScene");
        IsBuying = false;
        // The scene is unloaded only if it is present, because restores and deferred purchases can
        // arrive without the overlay.
        for (int i = 0; i < SceneManager.sceneCount; ++i)
        {
            if (SceneManager.GetSceneAt(i).name == "Purchassing")
            {
                SceneManager.UnloadSceneAsync("Purchassing");
            }
        }

        // Indicate we have handled this purchase, we will not be informed of it again.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Clearing the flag lets the player try again.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.

        IsBuying = false;

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
        SceneManager.UnloadSceneAsync("Purchassing");
    }
}
