// Stand-in for Unity IAP (UnityEngine.Purchasing): initialization succeeds with the configured products; a purchase
// fails as unpaid unless a test sets UnityPurchasing.TestPurchasesPaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IPurchasingModule { }
	public interface IStoreExtension { }
	public interface IStoreConfiguration { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductDefinition(string id) { this.id = id; storeSpecificId = id; }
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public bool availableToPurchase { get; }
		internal Product(ProductDefinition definition) { this.definition = definition; availableToPurchase = true; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly Store store = new Store();
		ConfigurationBuilder() { }
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
		public T Configure<T>() where T : IStoreConfiguration { return (T)(object)store; }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			store.products.all.Add(new Product(new ProductDefinition(id)));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// Test hook, for tests only: when true the store takes payment and a purchase succeeds.
		public static bool TestPurchasesPaid { get; set; }

		/// <summary>
		/// Initialization always succeeds here, even with no products, and OnInitializeFailed is
		/// never called. Unity IAP calls OnInitializeFailed with a reason such as
		/// NoProductsAvailable when the store cannot supply the products.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = builder.store;
			store.listener = listener;
			Debug.Log("Unity IAP: Initialize with " + store.products.all.Count + " products");
			Engine.Post(() => listener.OnInitialized(store, store));
		}
	}

	// The store behind the controller, its extensions and its configuration.
	internal class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
	{
		internal IStoreListener listener;
		public ProductCollection products { get; } = new ProductCollection();

		public void InitiatePurchase(Product product)
		{
			Debug.Log("Unity IAP: InitiatePurchase " + product.definition.id + (UnityPurchasing.TestPurchasesPaid ? " (paid)" : " (unpaid)"));
			bool paid = UnityPurchasing.TestPurchasesPaid;
			Engine.Post(() =>
			{
				// The PurchaseProcessingResult that ProcessPurchase returns is ignored here. In
				// Unity IAP, a Pending result leaves the purchase open until it is confirmed.
				if (paid) listener.ProcessPurchase(new PurchaseEventArgs(product));
				else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			});
		}

		public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
		/// <summary>
		/// This always reports success and replays no purchase. Unity IAP calls ProcessPurchase for
		/// each purchase it restores.
		/// </summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			Debug.Log("Unity IAP: RestoreTransactions (nothing bought before)");
			Engine.Post(() => callback(true));
		}
		public void SetPublicKey(string key) { Debug.Log("Unity IAP: Google Play public key set"); }
	}
}
