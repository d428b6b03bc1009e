/*
 * Handles in-app coin purchases through Unibiller on Android. init creates the event handler and
 * initialises the biller. It marks the shop ready only when a network is reachable and a balance
 * query succeeds. buyItem starts a purchase only when there is a network and the shop is ready;
 * otherwise it closes the loading screen and logs the reason. purchaseWaiting mirrors the shop
 * screen's active purchase state.
 */
using UnityEngine;
using System;

public class WbShopManager : MonoBehaviour
{
    public static WbShopManager instance = null;
    public WbShopScreen shopscreen;
    private bool purchaseWaiting = true;
    private static WbStoreEventHandler eventHandler;
    private static bool initialized = false;
    private static bool initializedEventHandler = false;

    private void Awake()
    {
        // The first instance survives scene loads; any later instance removes only this component,
        // not its GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(instance.gameObject);
        }
        else
            Destroy(this);
    }

    public static void init()
    {
        // On other platforms, when not playing, or with in-app purchases turned off, initialized
        // stays false and buyItem refuses every purchase.
        if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android && Application.isPlaying)
        {
            if (!WbAdministration.instance.inAppPurchases)
                return;

            eventHandler = new WbStoreEventHandler();
            Unibiller.Initialise();

            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
                Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                try
                {
                    // The balance query forces contact with the store. If it throws, the shop
                    // stays uninitialised.
                    Debug.Log("ShopManager: Check Connection: Current coins: " + Unibiller.GetCurrencyBalance("Coins")); //Force connection
                    initialized = true;
                }
                catch (Exception e)
                {
                    Debug.Log("ShopManager: Maybe no connection: " + e.Message);
                }
            }
        }
    }

    public static void setPurchaseWaiting(bool value)
    {
        instance.purchaseWaiting = value;
        instance.shopscreen.setPurchaseActive(value);
    }

    public static bool isPurchaseWaiting()
    {
        return instance.purchaseWaiting;
    }

    public static void storeOpening()
    {
    }

    public static void storeClosing()
    {
        
    }

    public static void buyItem(PurchasableItem item)
    {
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
		    Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			if (initialized)
			{
				Debug.Log("Trying to purchase: " + item.Id + " for " + item.localizedPriceString);
				try
				{
					setPurchaseWaiting(true);
					WbFlurryManager.reportEvent("coinPackage", WbFlurryManager.createParameters("package", item.Id, "time", WbPlayerManager.getPlayTime().ToString(), "playerMoney", WbPlayerManager.getPlayerMoney().ToString()), true);
					Unibiller.initiatePurchase(item);
					// The flag is set and saved right after the purchase starts, so it is already
					// in the profile file if the app stops before the store reports back.
					WbPlayerManager.setUnfinishedPurchase(true);
                    WbProfileManager.saveProfile();
				}
				catch (Exception e)
				{
					Debug.Log("ShopManager: Purchase not possible: " + e.Message);
					closeLoadingScreen("buyItem - Purchase not possible: " + e.Message);
				}
			}
			else
			{
				Debug.Log("ShopManager: Shop not initilaized");
				closeLoadingScreen("buyItem - Shop not initialized");
			}
		}
		else
		{
			Debug.Log("ShopManager: No network connection detected");
            closeLoadingScreen("buyItem - No network connection detected");
			// Only the no-network case shows a popup; the other failures just close the loading
			// screen.
			WbDialogueManager.showPopupWindow("noNetworkConnectionHeader", "noNetworkConnectionText", true, false, false);
        }
    }

    public static void closeLoadingScreen(string debugLine)
    {
        // Hides the loading screen only if it is showing; the debug line is logged in every case.
        if (WbLoadingScreen.isActive())
            WbLoadingScreen.showLoadingScreen(false, null, false, true, false);

        Debug.Log("WbShopManager (closeLoadingScreen): " + debugLine);
    }
}
