using UnityEngine;

/// <summary>
/// Class WbShopScreen implements the ingame shop
/// </summary>
public class WbShopScreen : WbScreen {

    public GameObject optionBuyFullversion;
    public GameObject optionBuyCoins;

    public UIButton buttonBuyFullversion;

    public UIButton buttonBuyCoins01;
    public UIButton buttonBuyCoins02;
    public UIButton buttonBuyCoins03;
    public UIButton buttonBuyCoins04;
    public UIButton buttonBuyCoins05;

    public WbUILabel wbLabelCoins01;
    public WbUILabel wbLabelCoins02;
    public WbUILabel wbLabelCoins03;
    public WbUILabel wbLabelCoins04;
    public WbUILabel wbLabelCoins05;

    public WbUILabel labelPlayerBalance;

    /// <summary>
    /// This is set from outside through setPurchaseActive while a purchase runs, and it blocks a
    /// second buy request.
    /// </summary>
    private bool purchaseAlreadyActive;

    /// <summary>
    /// Initiates the ingame shop
    /// </summary>
    public override void initScreen() {
        
        // Handlers are added only once, in initScreen, because OnEnable runs it only on the first
        // enable; adding them in enableScreen would stack duplicates.
        UIEventListener.Get(buttonBuyFullversion.gameObject).onClick += onBuyFullversion;

        UIEventListener.Get(buttonBuyCoins01.gameObject).onClick += onBuyCoins01;
        UIEventListener.Get(buttonBuyCoins02.gameObject).onClick += onBuyCoins02;
        UIEventListener.Get(buttonBuyCoins03.gameObject).onClick += onBuyCoins03;
        UIEventListener.Get(buttonBuyCoins04.gameObject).onClick += onBuyCoins04;
        UIEventListener.Get(buttonBuyCoins05.gameObject).onClick += onBuyCoins05;

        // These amounts only fill the labels. The coins actually granted depend on the purchased
        // item ids, so labels and items have to be kept matching by hand.
        wbLabelCoins01.setText(WbUtility.getMoneyString(200000));
        wbLabelCoins02.setText(WbUtility.getMoneyString(500000));
        wbLabelCoins03.setText(WbUtility.getMoneyString(1100000));
        wbLabelCoins04.setText(WbUtility.getMoneyString(2200000));
        wbLabelCoins05.setText(WbUtility.getMoneyString(11500000));
    }

    /// <summary>
    /// Enables the ingame shop
    /// </summary>
    public override void enableScreen() {

        // set Fullverion or Iap options
        if (WbAdministration.isFullversion) {
            optionBuyFullversion.SetActive(false);
            optionBuyCoins.SetActive(true);
            WbShopManager.storeOpening();
        }
        else {
            optionBuyFullversion.SetActive(true);
            optionBuyCoins.SetActive(false);
        }

        updateScreen();
    }

    /// <summary>
    /// Disables the ingame shop
    /// </summary>
    public override void disableScreen() {
        // storeClosing is called both when the screen is disabled and when the tablet closes, and
        // also when storeOpening was never called, so it has to tolerate repeated or unmatched
        // calls.
        WbShopManager.storeClosing();
    }

    /// <summary>
    /// Gets called when the WbTablet is closed again
    /// </summary>
    public override void onTabletClose() {
        WbShopManager.storeClosing();
    }

    /// <summary>
    /// Updates the labels of the shop
    /// </summary>
    public override void updateScreen() {
        labelPlayerBalance.setText(WbUtility.getMoneyString(WbPlayerManager.getPlayerMoney()));
    }

    /// <summary>
    /// Opens the store page for buying the fullversion
    /// </summary>
    public void buyFullversion() {

        if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android) {
            Application.OpenURL("http://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
        }
        else if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS) {
            Application.OpenURL("http://itunes.apple.com/app/idAPP_STORE_ID_PLACEHOLDER");
        }
    }

    /// <summary>
    /// Sets the purchase states for showing please wait
    /// </summary>
    /// <param name="purchaseActive">If set to <c>true</c> purchase active.</param>
    public void setPurchaseActive(bool purchaseActive) {
        purchaseAlreadyActive = purchaseActive;
    }

    // callbacks

    /// <summary>
    /// Raises the buy fullversion event.
    /// </summary>
    /// <param name="go">Go.</param>
    public void onBuyFullversion(GameObject go) {
        buyFullversion();
    }

    /// <summary>
    /// Raises the buy iap event.
    /// </summary>
    /// <param name="go">Go.</param>
    public void onBuyCoins01(GameObject go) {
        // Coin purchases are only started on Android; on any other platform the buttons do
        // nothing.
        if (!purchaseAlreadyActive && WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android) {
            // buy gold package small
            WbShopManager.buyItem(Unibiller.GetPurchasableItemById("com.evvorio.cs2014.01"));
        }
    }

    public void onBuyCoins02(GameObject go) {
        if (!purchaseAlreadyActive && WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android) {
            WbShopManager.buyItem(Unibiller.GetPurchasableItemById("com.evvorio.cs2014.02"));
        }
   }

    public void onBuyCoins03(GameObject go) {
        if (!purchaseAlreadyActive && WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android) {
            WbShopManager.buyItem(Unibiller.GetPurchasableItemById("com.evvorio.cs2014.03"));
        }
    }

    public void onBuyCoins04(GameObject go) {
        if (!purchaseAlreadyActive && WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android) {
            WbShopManager.buyItem(Unibiller.GetPurchasableItemById("com.evvorio.cs2014.04"));
        }
    }

    public void onBuyCoins05(GameObject go) {
        if (!purchaseAlreadyActive && WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android) {
            WbShopManager.buyItem(Unibiller.GetPurchasableItemById("com.evvorio.cs2014.05"));
        }
    }
}
