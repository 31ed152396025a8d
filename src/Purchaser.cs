/*
 * Wraps Unity IAP for twelve non-consumable products. Start registers the first instance and
 * begins store setup, and the IStoreListener callbacks keep the controller and extensions in
 * static fields. Purchase, restore and failure outcomes reach subscribers through three subjects.
 * A purchase is requested by index into nonConsumableProductIds, and its result arrives later
 * through ProcessPurchase or OnPurchaseFailed. Restored purchases on Apple platforms also arrive
 * through ProcessPurchase, so one subscription to the purchase stream covers both.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Linq;
using UniRx;

public class Purchaser : MonoBehaviour, IStoreListener {
	 
	#region Global variables

	/// <summary>
	/// Static, so the store connection is shared with any later Purchaser. Both fields stay null
	/// until OnInitialized runs.
	/// </summary>
	private static IStoreController m_StoreController;			// The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	public static string kProductIDConsumable =   "consumable";
	public static string kProductIDNonConsumable = "nonconsumable";

	/// <summary>
	/// Set to the first Purchaser whose Start runs; later ones leave it unchanged.
	/// </summary>
	private static Purchaser instance;

	public const string productId1    = "com.miveno.solitaire.xox.vo1";
	public const string productId2    = "com.miveno.solitaire.xox.vo2";
	public const string productId3    = "com.miveno.solitaire.xox.vo3";
	public const string productId4    = "com.miveno.solitaire.xox.vo4";
	public const string productId5    = "com.miveno.solitaire.xox.vo5";
	public const string productId6    = "com.miveno.solitaire.xox.vo6";
	public const string productId7    = "com.miveno.solitaire.xox.vo7";
	public const string productId8    = "com.miveno.solitaire.xox.vo8";
	public const string productId9    = "com.miveno.solitaire.xox.vo9";
	public const string productId10   = "com.miveno.solitaire.xox.vo10";
	public const string productId11   = "com.miveno.solitaire.xox.vo11"; 
	public const string productId12   = "com.miveno.solitaire.xox.vo12";

    /// <summary>
    /// Array order defines the indices for BuyProductID(int): index 0 is productId1 and index 11 is
    /// productId12.
    /// </summary>
    public static readonly string[] nonConsumableProductIds = {
        productId1,
        productId2,
        productId3,
        productId4,
        productId5,
        productId6,
        productId7,
        productId8,
        productId9,
        productId10,
        productId11,
        productId12
    };

	/// <summary> サブスクリプション用のSubject </summary>
	Subject<string> nonConsumablePurchaseSubject = new Subject<string>();

	/// <summary> サブスクリプション用のSubject </summary>
	Subject<bool> restorePurchasesSubject = new Subject<bool>();

	/// <summary> サブスクリプション用のSubject </summary>
	Subject<Unit> purchaseFailedSubject = new Subject<Unit>();

	#endregion

	#region Global static method

	/// <summary> インスタンスを取得 </summary>
	public static Purchaser Instance {
		get {
			return instance;
		}
	}
	#endregion

	#region Subscription method

	/// <summary> 非消耗品を購入した際に発行されるストリームを取得 </summary>
	public IObservable<string> nonConsumablePurchaseAsObservable() {
		// Emits the product ID for each recognized purchase or restored transaction. As a plain
		// subject it does not replay, so subscribe before buying.
		return nonConsumablePurchaseSubject.AsObservable();
	}

	/// <summary> リストアした際に発行されるストリームを取得 </summary>
	public IObservable<bool> restorePurchasesAsObservable() {
		// Emits false when a restore cannot start or the platform is not Apple. Otherwise it emits
		// the result passed to the Apple callback.
		return restorePurchasesSubject.AsObservable();
	}

	/// <summary> 購入に失敗した際に発行されるストリームを取得 </summary>
	public IObservable<Unit> purchaseFailedAsObservable() {
		// Emits once per failed attempt, without the product or the reason.
		return purchaseFailedSubject.AsObservable();
	}
	#endregion

	#region Unity lifecycle

	void Start() {
		// Set instance.
		if (instance == null) {
			instance = this;
		}

		// Initialize to be able to purchase.
		if (m_StoreController == null) {
			// Skipped when a controller already exists, so a second Purchaser reuses the static
			// connection.
			InitializePurchasing();
		}
	}
	#endregion

    #region Purchaser method

    public void InitializePurchasing() {
	    if (IsInitialized()) {
		    return;
	    }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Google uses a public key to verify purchases.
        if (Application.platform == RuntimePlatform.Android) {
            builder.Configure<IGooglePlayConfiguration>()
                .SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        }

        foreach (var productId in nonConsumableProductIds) {
			builder.AddProduct(productId, ProductType.NonConsumable);
		}

		// Initialization is asynchronous: OnInitialized or OnInitializeFailed is called later, and
		// IsInitialized stays false until success.
		UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized() {
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

    public void BuyProductID(int productIdIndex) {
        // An index outside 0 to 11 throws IndexOutOfRangeException before any store call.
        BuyProductID(nonConsumableProductIds[productIdIndex]);
    }

	/// <summary>
	/// Failures in this method are only logged and no subject emits. A caller waiting on
	/// purchaseFailedAsObservable hears nothing when the store is not ready or the product is
	/// unavailable.
	/// </summary>
	void BuyProductID(string productId) {
		// If Purchasing has been initialized ...
		if (IsInitialized()) {
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID(productId);

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase) {
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else {
				// ... report the product look-up failure situation  
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		// Otherwise ...
		else {
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
			// retrying initiailization.
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}


	/// <summary>
	/// Emits one value per call: false at once when the store is not initialized or the platform is
	/// not Apple, otherwise whatever the Apple callback reports.
	/// </summary>
	public void RestorePurchases() {
		// If Purchasing has not yet been set up ...
		if (!IsInitialized()) {
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			restorePurchasesSubject.OnNext(false);
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.OSXPlayer) {
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				restorePurchasesSubject.OnNext(result);
			});
		}
		// Otherwise ...
		else {
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			restorePurchasesSubject.OnNext(false);
		}
	}

    #endregion

	// --- IStoreListener

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;

		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}


	/// <summary>
	/// Only logs. The static references stay null, so later buys just log and restores emit false.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error) {
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}


	/// <summary>
	/// Unrecognized IDs are logged and not emitted, but the method still returns Complete. That
	/// tells Unity IAP the transaction is finished and need not be delivered again on a later
	/// launch.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		if (nonConsumableProductIds.Contains(args.purchasedProduct.definition.id)) {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			nonConsumablePurchaseSubject.OnNext(args.purchasedProduct.definition.id);
		}
		else {
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
		// and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}


	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		purchaseFailedSubject.OnNext(Unit.Default);
	}
}
