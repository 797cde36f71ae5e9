using System;
using UnityEngine;

/// <summary>
/// The shop's in-app purchases, asked of the app store's billing service. Each answer comes back
/// as an event: a product bought, a purchase failed, purchases restored or a restore failed.
/// </summary>
public class Store : MonoBehaviour
{
	public enum ProductId
	{
		RemoveAds,
		CoinPackTier1,
		CoinPackTier2,
		CoinPackTier3,
		CoinPackTier4
	}

	public delegate void ProductPurchasedHandler(Store.ProductId _productId);
	public delegate void StoreHandler();

	public event ProductPurchasedHandler onProductPurchased;
	public event StoreHandler onProductPurchasedFailed;
	public event StoreHandler onRestorePurchase;
	public event StoreHandler onRestorePurchaseFailed;

	/// <summary>
	/// True once purchases can be asked for; the billing service answers at once, so from Awake on.
	/// </summary>
	[HideInInspector]
	public bool purchasedEnabled;

	private void Awake()
	{
		purchasedEnabled = true;
	}

	public void PurchaseProduct(Store.ProductId _productId)
	{
		if (Billing.Purchase(_productId.ToString()))
		{
			if (onProductPurchased != null)
			{
				onProductPurchased(_productId);
			}
		}
		else if (onProductPurchasedFailed != null)
		{
			onProductPurchasedFailed();
		}
	}

	/// <summary>
	/// Only the ad removal can be restored, since coin packs are used up once bought. A restored
	/// product is announced as bought, then the restore as done; finding none fails the restore.
	/// </summary>
	public void RestorePurchases()
	{
		if (Array.IndexOf(Billing.RestorePurchases(), ProductId.RemoveAds.ToString()) < 0)
		{
			if (onRestorePurchaseFailed != null)
			{
				onRestorePurchaseFailed();
			}
			return;
		}
		if (onProductPurchased != null)
		{
			onProductPurchased(ProductId.RemoveAds);
		}
		if (onRestorePurchase != null)
		{
			onRestorePurchase();
		}
	}
}
