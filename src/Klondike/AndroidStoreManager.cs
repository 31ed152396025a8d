/*
 * Connects Android in-app billing events to UniRx subjects. Start waits one frame, subscribes the
 * purchase and setup handlers, then connects. A successful setup triggers product retrieval, and
 * both of those one-shot handlers unsubscribe themselves. A purchase result in the Purchased state
 * is consumed, and every result that gets through is published on the static finished subject. The
 * subjects exist only after a caller asks for the observable, so events raised before that are
 * dropped.
 */
using System.Collections;
using UnityEngine;
using UniRx;

namespace Klondike
{
    public class AndroidStoreManager : MonoBehaviour
    {

        public static Subject<GooglePurchaseState> finished;
        public static Subject<Unit> alreadyOwned;

        public static bool IsStore { get; set; }

        IEnumerator Start()
        {
            // IsStore is cleared here and again after each handled purchase.
            AndroidStoreManager.IsStore = false;
            yield return null;

            AndroidInAppPurchaseManager.ActionProductPurchased += onProductPurchased;
            AndroidInAppPurchaseManager.ActionBillingSetupFinished += onBillingSetupFinished;
            AndroidInAppPurchaseManager.Client.Connect();
        }

        void onBillingSetupFinished(BillingResult result)
        {
            // Unsubscribing first makes this handler run only once.
            AndroidInAppPurchaseManager.ActionBillingSetupFinished -= onBillingSetupFinished;

			if (result.IsFailure)
			{
				Debug.Log ("AndroidStoreManager onBillingSetupFinished: Failed");
				return;
			}
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += onRetriveProductsFinised;
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails ();
        }

        void onProductPurchased(BillingResult result)
        {

            if (result.IsSuccess == false)
            {
                //BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED
                if (result.Response == 7)
                {
                    // After announcing already-owned, control falls through to the success path.
                    // result.Purchase is then consumed if Purchased and reported on finished.
                    this.OnAlreadyOwned();
                }
                else
                {
                    Debug.Log("Failed product: " + result.Response + " " + result.Message + " " + result.Purchase.State);
                    return;
                }
            }
            GooglePurchaseTemplate purchase = result.Purchase;

            //consume in basement to provide player with our item
            switch (purchase.State)
            {
                case GooglePurchaseState.Purchased:
                    // Only the Purchased state triggers Consume. Every other state still reaches
                    // OnFinished below.
                    AndroidInAppPurchaseManager.Client.Consume(purchase.SKU);
                    break;
            }
            AndroidStoreManager.IsStore = false;
            this.OnFinished(purchase.State);
            Debug.Log("Success product: " + purchase.SKU + " is purchased");
        }

        void onRetriveProductsFinised(BillingResult result)
        {
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= onRetriveProductsFinised;

            if (result.IsSuccess)
            {
                Debug.Log("Success Billing init complete inventory contains: " + AndroidInAppPurchaseManager.Client.Inventory.Products.Count + " products");
                return;
            }
            Debug.Log("Failed Billing init");
        }
        #region Subject
        void OnFinished(GooglePurchaseState state)
        {
            // With no subject created yet, the state is silently dropped.
            if (AndroidStoreManager.finished != null)
            {
                AndroidStoreManager.finished.OnNext(state);
            }
        }
        void OnAlreadyOwned()
        {
            if (AndroidStoreManager.alreadyOwned != null)
            {
                AndroidStoreManager.alreadyOwned.OnNext(Unit.Default);
            }
        }
        public static IObservable<GooglePurchaseState> FinishedAsObservable()
        {
            // The subject is created on first request and is static, so all instances and
            // subscribers share it.
            return AndroidStoreManager.finished ?? (AndroidStoreManager.finished = new Subject<GooglePurchaseState>());
        }
        public static IObservable<Unit> AlreadyOwnedAsObservable()
        {
            return AndroidStoreManager.alreadyOwned ?? (AndroidStoreManager.alreadyOwned = new Subject<Unit>());
        }
        #endregion
    }
}
