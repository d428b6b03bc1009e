// Stand-ins for the Unibill billing plugin's Unibiller and PurchasableItem: a store that answers unpaid. A purchase is answered on a later frame, after initiatePurchase has returned, and fails unless a test has set succeedNextPurchase.
using System;
using UnityEngine;

public class PurchasableItem
{
	public string Id;
	public string localizedPriceString = string.Empty;
}

public static class Unibiller
{
	public static event Action<PurchasableItem> onPurchaseComplete, onPurchaseFailed, onPurchaseCancelled;

	/// <summary>Set only by a test: the next purchase is answered as paid. It is cleared by that answer.</summary>
	public static bool succeedNextPurchase;

	public static void Initialise() { }

	public static decimal GetCurrencyBalance(string currencyId) { return 0m; }

	public static PurchasableItem GetPurchasableItemById(string id) { return new PurchasableItem { Id = id }; }

	/// <summary>Starts a purchase; its answer comes in the Update of the next frame, from a hidden object that the loading of a level keeps.</summary>
	public static void initiatePurchase(PurchasableItem item)
	{
		GameObject go = new GameObject("Unibiller purchase");
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.AddComponent<PurchaseAnswer>().item = item;
	}

	sealed class PurchaseAnswer : MonoBehaviour
	{
		public PurchasableItem item;

		void Update()
		{
			Destroy(gameObject);
			bool paid = succeedNextPurchase;
			succeedNextPurchase = false;
			Action<PurchasableItem> answer = paid ? onPurchaseComplete : onPurchaseFailed;
			if (answer != null) answer(item);
		}
	}
}
