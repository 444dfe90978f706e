/*
 * Keeps one store listener alive across scenes: a later copy destroys itself, and the kept one
 * listens to Soomla purchase and restore events until it is destroyed. purchase buys the store
 * item named after a smashy. A completed purchase unlocks that smashy, marks it bought and saves,
 * and a finished restore is reported to Settings.
 */
using UnityEngine;
using System;
using Soomla.Store;
using Soomla.Store.Example;

public class IAPManager : MonoBehaviour {

	public static IAPManager instance;

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		StoreEvents.OnItemPurchased += onItemPurchased;
		StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
	}

	void OnDestroy() {
		StoreEvents.OnItemPurchased -= onItemPurchased;
		StoreEvents.OnRestoreTransactionsFinished -= onRestoreTransactionsFinished;
	}

	public void purchase(int smashy) {
		StoreInventory.BuyItem(SmashyAssets.product(smashy));
	}

	void onItemPurchased(PurchasableVirtualItem pvi, string payload) {
		int i = Array.IndexOf(GameManager.smashies, pvi.ItemId);
		GameManager.unlockedsmashies[i] = true;
		GameManager.boughtsmashies[i] = true;
		GameManager.Save();
	}

	void onRestoreTransactionsFinished(bool success) {
		Settings.instance.restoredTransaction();
	}
}
