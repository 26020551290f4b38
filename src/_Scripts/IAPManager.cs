using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
	#region Members

	private IStoreController m_StoreController;
	private IExtensionProvider m_StoreExtensionProvider;
	private List<IAPProduct> m_Products;

	public static IAPManager instance = null;

	#endregion

	#region Initializing Methods

	private void Awake()
	{
		instance = this;
	}

	public void Init(List<IAPProduct> products)
	{
		if (this.IsInitialized())
		{
			return;
		}

		m_Products = products;

		var module = StandardPurchasingModule.Instance();

		var builder = ConfigurationBuilder.Instance(module);

		foreach (IAPProduct it in m_Products)
		{
			builder.AddProduct(it.Id, it.Type);
		}

		UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized()
	{
	   return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyProductID(string id)
	{
		foreach (IAPProduct it in m_Products)
		{
			if (id == it.Id)
			{
				this.BuyProduct(it);
				return;
			}
		}

		Debug.Log("BuyProductID: FAIL. Product id doesn't exist: " + id);
	}
	
	private void BuyProduct(IAPProduct product)
	{
		if (this.IsInitialized())
		{
			Product unityProduct = m_StoreController.products.WithID(product.Id);
			if (unityProduct != null && unityProduct.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", unityProduct.definition.id));
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed. 
				m_StoreController.InitiatePurchase(unityProduct);
			}
			else
			{
				Debug.Log("BuyProduct: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProduct FAIL. Not initialized.");
		}
	}

	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!this.IsInitialized())
		{
			// ... report the situation and stop restoring.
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
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	#endregion
	
	#region IStoreListener
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Overridden from IStoreListener.
		Debug.Log("OnInitialized: PASS");
	
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Overridden from IStoreListener.
		// Purchasing set-up has not succeeded.
		Debug.Log("OnInitializeFailed Initialization, FailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			bool isOk = false;

			foreach (IAPProduct it in m_Products)
			{
				if (String.Equals(args.purchasedProduct.definition.id, it.Id, StringComparison.Ordinal))
				{
					// A known product has been purchased by this user.
					Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
					it.OnPurchase();

					isOk = true;
					break;
				}
			}

			if (!isOk)
			{
				// Or ... an unknown product has been purchased by this user.
				Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}

			// The purchase is handled on the client side only, so it is reported as complete.
			return PurchaseProcessingResult.Complete;
		}

	 public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// Overridden from IStoreListener.
			// A product purchase attempt did not succeed. Check PurchaseFailureReason for more detail.
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}

	#endregion
}
