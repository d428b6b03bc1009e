/// <summary>
/// Listens to the store's purchase results. A completed coin package is credited; every result ends
/// the purchase: the unfinished-purchase flag, the shop's waiting flag and the loading screen are
/// cleared and the profile is saved.
/// </summary>
public class WbStoreEventHandler
{
	public WbStoreEventHandler()
	{
		Unibiller.onPurchaseComplete += onPurchaseComplete;
		Unibiller.onPurchaseFailed += onPurchaseEnded;
		Unibiller.onPurchaseCancelled += onPurchaseEnded;
	}

	private void onPurchaseComplete(PurchasableItem item)
	{
		WbPlayerManager.addPlayerMoney(getCoins(item.Id), true, "coinPackage", true);
		onPurchaseEnded(item);
	}

	private void onPurchaseEnded(PurchasableItem item)
	{
		WbPlayerManager.setUnfinishedPurchase(false);
		WbShopManager.setPurchaseWaiting(false);
		WbShopManager.closeLoadingScreen("purchase of " + item.Id + " ended");
		WbProfileManager.saveProfile();
	}

	/// <summary>
	/// Coins per item id; they match the amounts on the shop screen's labels.
	/// </summary>
	private static int getCoins(string itemId)
	{
		switch (itemId)
		{
			case "com.evvorio.cs2014.01": return 200000;
			case "com.evvorio.cs2014.02": return 500000;
			case "com.evvorio.cs2014.03": return 1100000;
			case "com.evvorio.cs2014.04": return 2200000;
			case "com.evvorio.cs2014.05": return 11500000;
		}
		return 0;
	}
}
