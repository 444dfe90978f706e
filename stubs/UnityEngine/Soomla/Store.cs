// Stand-in for the Soomla store (Soomla.Store, in-app billing): no catalogue, and it answers unpaid:
// a purchase completes only when a test has set SoomlaStore.paid; a restore finishes on the next frame with nothing restored.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public class MarketItem
	{
		public double Price;
		public string MarketPriceAndCurrency, MarketCurrencyCode;
	}

	public class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;
	}

	public class PurchasableVirtualItem
	{
		public string ItemId;
		public PurchaseType PurchaseType;
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action<bool> OnRestoreTransactionsFinished;
	}

	public static class StoreInfo
	{
		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId) { return null; }
	}

	public static class SoomlaStore
	{
		public static bool paid;
		public static List<string> asked = new List<string>();

		public static void RestoreTransactions()
		{
			new UnityEngine.GameObject("SoomlaStore").AddComponent<Restore>();
		}

		class Restore : UnityEngine.MonoBehaviour
		{
			void Start()
			{
				if (StoreEvents.OnRestoreTransactionsFinished != null) StoreEvents.OnRestoreTransactionsFinished(true);
				Destroy(gameObject);
			}
		}
	}

	public static class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
			SoomlaStore.asked.Add(itemId);
			if (!SoomlaStore.paid) return;
			// Here the purchase events fire synchronously inside BuyItem, with an empty payload,
			// empty extras and a PurchaseWithMarket that has no MarketItem, unlike Soomla, which
			// raises them later from the platform's billing callback.
			var pvi = new PurchasableVirtualItem { ItemId = itemId, PurchaseType = new PurchaseWithMarket() };
			if (StoreEvents.OnMarketPurchase != null) StoreEvents.OnMarketPurchase(pvi, "", new Dictionary<string, string>());
			if (StoreEvents.OnItemPurchased != null) StoreEvents.OnItemPurchased(pvi, "");
		}
	}
}
