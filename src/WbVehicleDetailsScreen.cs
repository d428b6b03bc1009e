/*
 * Details panel for a single vehicle or trailer on the tablet. setVehicleData or setTrailerData
 * fill the labels, load a large rendering from Resources and choose one of four option panels by
 * ownership, full version and money. The matching buttons open the shop, ask for purchase
 * confirmation, switch the active vehicle or reset it to its homebase. The loaded texture is
 * unloaded when it is replaced, the screen is disabled or the tablet closes.
 */
using UnityEngine;

public class WbVehicleDetailsScreen : WbScreen
{
    /// <summary>
    /// Folder under Resources; changeVehicleTexture appends the rendering name to it.
    /// </summary>
    private const string VEHICLE_RENDERING_PATH = "Vehicles/Pictures/";

    public WbVehicleOverviewScreen vehicleScreen;
    public WbShopScreen shopScreen;

    public UIButton buttonPreviousVehicle;
    public UIButton buttonNextVehicle;

    public UIButton buttonBuyFullversion;
    public UIButton buttonBuyVehicle;
    public UIButton buttonBuyCoins;

    public WbUILabel labelVehicleName;
    public WbUILabel labelVehicleNameTech;
    public WbUILabel labelPlayerBalance;
    public WbUILabel labelVehiclePrice;
    public WbUILabel labelVehicleInfo;

    public UITexture textureVehicleRendering;

    public GameObject optionParent01;
    public GameObject optionParent02;
    public GameObject optionParent03;
    public GameObject optionParent04;

    public WbUILabel labelResetToHomebase;
    public UIButton buttonResetToHomebase;

    public WbUILabel labelSwitchToVehicle;
    public UIButton buttonSwitchToVehicle;

    /// <summary>
    /// setVehicleData and setTrailerData each set one of these and clear the other, and the
    /// purchase and reset handlers branch on which is non-null.
    /// </summary>
    private WbVehicle selectedVehicle = null;
    private WbTrailer selectedTrailer = null;

    /// <summary>
    /// Starts as unknown, so the first data call differs from it and activates one option panel;
    /// later calls only swap panels when the type changes.
    /// </summary>
    public WbVehicleDetailsScreenOptionType optionType = WbVehicleDetailsScreenOptionType.unknown;

    /// <summary>
    /// The option buttons act on whatever was last passed to setVehicleData or setTrailerData.
    /// </summary>
    public override void initScreen()
    {
        UIEventListener.Get(buttonPreviousVehicle.gameObject).onClick += onPreviousVehicle;
        UIEventListener.Get(buttonNextVehicle.gameObject).onClick += onNextVehicle;
        UIEventListener.Get(buttonBuyFullversion.gameObject).onClick += onBuyFullVersion;
        UIEventListener.Get(buttonBuyCoins.gameObject).onClick += onBuyCoins;
        UIEventListener.Get(buttonBuyVehicle.gameObject).onClick += onPurchaseVehicle;
        UIEventListener.Get(buttonSwitchToVehicle.gameObject).onClick += onSwitchToVehicle;
        UIEventListener.Get(buttonResetToHomebase.gameObject).onClick += onResetToHomebase;
    }

    public override void enableScreen()
    { }

    public override void disableScreen()
    {
        clearVehicleData();
    }

    /// <summary>
    /// If the tablet closes while details are showing, the texture is unloaded and the overview is
    /// made active again, so the next visit starts from the list.
    /// </summary>
    public override void onTabletClose()
    {
        if (gameObject.activeSelf)
        {
            clearVehicleData();

            vehicleScreen.gameObject.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    public void setVehicleData(WbVehicle vehicle)
    {
        // Opening details hides the overview list.
        if (vehicleScreen.gameObject.activeInHierarchy)
            vehicleScreen.gameObject.SetActive(false);

        // Vehicles can be cycled, so the arrows are shown here; setTrailerData hides them again.
        if (!buttonPreviousVehicle.gameObject.activeInHierarchy)
            buttonPreviousVehicle.gameObject.SetActive(true);

        if (!buttonNextVehicle.gameObject.activeInHierarchy)
            buttonNextVehicle.gameObject.SetActive(true);

        selectedVehicle = vehicle;
        selectedTrailer = null;

        labelVehicleName.setText(WbTextManager.getText(vehicle.getVehicleName(), true));
        labelVehicleNameTech.setText(WbTextManager.getText(vehicle.getVehicleNameTech(), true));

        labelVehicleInfo.setText(WbTextManager.getText(vehicle.getVehicleInfo(), true));
        // Price and balance are shown as translated caption, colon, then the formatted amount.
        labelVehiclePrice.setText(WbTextManager.getText("vehiclePrice", false) + ": " + WbUtility.getMoneyString(vehicle.getVehiclePrice()));
        labelPlayerBalance.setText(WbTextManager.getText("playerBalance", false) + ": " + WbUtility.getMoneyString(WbPlayerManager.getPlayerMoney()));

        changeVehicleTexture(vehicle.getVehicleRenderingBig());

        WbVehicleDetailsScreenOptionType newOptionType;

        // Checks run in this order: owned wins even without the full version, then the full
        // version is required, then money; a price equal to the balance, e.g. 5000 against 5000,
        // still counts as affordable.
        if (WbVehicleManager.isVehicleUnlocked(vehicle.vehicleID))
            newOptionType = WbVehicleDetailsScreenOptionType.ownVehicle;
        else if (!WbAdministration.isFullversion)
            newOptionType = WbVehicleDetailsScreenOptionType.buyFullVersion;
        else if (vehicle.getVehiclePrice() > WbPlayerManager.getPlayerMoney())
            newOptionType = WbVehicleDetailsScreenOptionType.buyCoins;
        else
            newOptionType = WbVehicleDetailsScreenOptionType.purchaseVehicle;

        // All four parents are hidden before setVehicleOptions turns on the single one matching
        // the new type.
        if (optionType != newOptionType)
        {
            optionParent01.SetActive(false);
            optionParent02.SetActive(false);
            optionParent03.SetActive(false);
            optionParent04.SetActive(false);

            optionType = newOptionType;
            setVehicleOptions(optionType);
        }

        if (optionType == WbVehicleDetailsScreenOptionType.ownVehicle)
        {
            // The switch option is hidden when the shown vehicle is already the current one.
            labelSwitchToVehicle.gameObject.SetActive(vehicle != WbVehicleManager.getCurrentVehicle() ? true : false);
            buttonSwitchToVehicle.gameObject.SetActive(vehicle != WbVehicleManager.getCurrentVehicle() ? true : false);

            // Static vehicles get no reset-to-homebase option.
            if (vehicle.vehicleType == WbVehicleType.Static)
            {
                labelResetToHomebase.gameObject.SetActive(false);
                buttonResetToHomebase.gameObject.SetActive(false);
            }
            else
            {
                labelResetToHomebase.gameObject.SetActive(true);
                buttonResetToHomebase.gameObject.SetActive(true);
            }
        }
    }

    public void setTrailerData(WbTrailer trailer)
    {
        if (vehicleScreen.gameObject.activeInHierarchy)
            vehicleScreen.gameObject.SetActive(false);

        // The arrows are hidden because onNextVehicle and onPreviousVehicle read selectedVehicle,
        // which is null for a trailer.
        if (buttonPreviousVehicle.gameObject.activeInHierarchy)
            buttonPreviousVehicle.gameObject.SetActive(false);

        if (buttonNextVehicle.gameObject.activeInHierarchy)
            buttonNextVehicle.gameObject.SetActive(false);

        selectedVehicle = null;
        selectedTrailer = trailer;

        labelVehicleName.setText(WbTextManager.getText(trailer.getTrailerName(), true));
        labelVehicleNameTech.setText(WbTextManager.getText(trailer.getTrailerNameTech(), true));

        labelVehicleInfo.setText(WbTextManager.getText(trailer.getTrailerInfo(), true));
        labelVehiclePrice.setText(WbTextManager.getText("vehiclePrice", false) + ": " + WbUtility.getMoneyString(trailer.getTrailerPrice()));
        labelPlayerBalance.setText(WbTextManager.getText("playerBalance", false) + ": " + WbUtility.getMoneyString(WbPlayerManager.getPlayerMoney()));

        changeVehicleTexture(trailer.getTrailerRenderingBig());

        WbVehicleDetailsScreenOptionType newOptionType;

        if (WbVehicleManager.isVehicleUnlocked(trailer.vehicleID))
            newOptionType = WbVehicleDetailsScreenOptionType.ownVehicle;
        else if (!WbAdministration.isFullversion)
            newOptionType = WbVehicleDetailsScreenOptionType.buyFullVersion;
        else if (trailer.getTrailerPrice() > WbPlayerManager.getPlayerMoney())
            newOptionType = WbVehicleDetailsScreenOptionType.buyCoins;
        else
            newOptionType = WbVehicleDetailsScreenOptionType.purchaseVehicle;

        if (optionType != newOptionType)
        {
            optionParent01.SetActive(false);
            optionParent02.SetActive(false);
            optionParent03.SetActive(false);
            optionParent04.SetActive(false);

            optionType = newOptionType;
            setVehicleOptions(optionType);
        }

        if (optionType == WbVehicleDetailsScreenOptionType.ownVehicle)
        {
            // An owned trailer can never be switched to but can always be reset.
            labelSwitchToVehicle.gameObject.SetActive(false);
            buttonSwitchToVehicle.gameObject.SetActive(false);

            labelResetToHomebase.gameObject.SetActive(true);
            buttonResetToHomebase.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// unknown matches no case and leaves all parents as they are.
    /// </summary>
    public void setVehicleOptions(WbVehicleDetailsScreenOptionType optionType)
    {
        switch (optionType)
        {
            case WbVehicleDetailsScreenOptionType.buyFullVersion:
                optionParent01.SetActive(true);
                break;

            case WbVehicleDetailsScreenOptionType.buyCoins:
                optionParent02.SetActive(true);
                break;

            case WbVehicleDetailsScreenOptionType.purchaseVehicle:
                optionParent03.SetActive(true);
                break;

            case WbVehicleDetailsScreenOptionType.ownVehicle:
                optionParent04.SetActive(true);
                break;
        }
    }

    public void changeVehicleTexture(string spriteName)
    {
        // Unloads the previous rendering before loading the next one, so at most one stays loaded
        // through this texture.
        clearVehicleData();

        // If no texture exists at the path, the cast yields null and the texture stays empty.
        textureVehicleRendering.mainTexture = Resources.Load(VEHICLE_RENDERING_PATH + spriteName) as Texture2D;
        textureVehicleRendering.MakePixelPerfect();
        // Drawn at half the pixel-perfect size.
        textureVehicleRendering.transform.localScale *= 0.5f;
    }

    private void clearVehicleData()
    {
        // Nulling after unloading keeps a later call from unloading the same asset again.
        if (textureVehicleRendering.mainTexture != null)
        {
            Resources.UnloadAsset(textureVehicleRendering.mainTexture);
            textureVehicleRendering.mainTexture = null;
        }
    }

    /// <summary>
    /// Accept callback of the purchase confirmation; re-running the matching setter afterwards
    /// refreshes the balance and, once the item counts as unlocked, switches to the owned-vehicle
    /// options.
    /// </summary>
    public void purchaseVehicle()
    {
        if (selectedVehicle != null)
        {
            WbVehicleManager.purchaseVehicle(selectedVehicle.vehicleID);
            setVehicleData(selectedVehicle);
        }
        else if (selectedTrailer != null)
        {
            WbVehicleManager.purchaseTrailer(selectedTrailer.vehicleID);
            setTrailerData(selectedTrailer);
        }
    }

    private void onNextVehicle(GameObject go)
    {
        // Next and previous are looked up in WbVehicleManager by the current vehicle's ID.
        setVehicleData(WbVehicleManager.getNextVehicle(selectedVehicle.vehicleID));
    }

    private void onPreviousVehicle(GameObject go)
    {
        setVehicleData(WbVehicleManager.getPreviousVehicle(selectedVehicle.vehicleID));
    }

    /// <summary>
    /// Both the full-version and coin options open the same shop popup.
    /// </summary>
    private void onBuyFullVersion(GameObject go)
    {
        WbDialogueManager.showShopPopup();
    }

    private void onBuyCoins(GameObject go)
    {
        WbDialogueManager.showShopPopup();
    }

    private void onPurchaseVehicle(GameObject go)
    {
        string confirmHeadlineText = string.Empty;
        string confirmMessageText = string.Empty;

        // These two vehicle IDs get a dependency headline and their own message key; every other
        // vehicle and all trailers use the generic purchase texts.
        if (selectedVehicle != null && selectedVehicle.vehicleID == "concreteMixer_IOS")
        {
            confirmHeadlineText = WbTextManager.getText("vehiclePurchaseDependency", false);
            confirmMessageText = WbTextManager.getText("buyThisVehicleConcreteMixer", false);
        }
        else if (selectedVehicle != null && selectedVehicle.vehicleID == "concretePump_IOS")
        {
            confirmHeadlineText = WbTextManager.getText("vehiclePurchaseDependency", false);
            confirmMessageText = WbTextManager.getText("buyThisVehicleConcretePump", false);
        }
        else
        {
            confirmHeadlineText = WbTextManager.getText("vehiclePurchase", false);
            confirmMessageText = WbTextManager.getText("buyThisVehicle", false);
        }

        // The price of whichever item is selected is appended after a space, so the message ends
        // with the formatted amount.
        string priceText = selectedVehicle != null ? WbUtility.getMoneyString(selectedVehicle.getVehiclePrice()) : WbUtility.getMoneyString(selectedTrailer.getTrailerPrice());
        confirmMessageText = confirmMessageText + " " + priceText;

        // purchaseVehicle runs only if the player accepts; no decline callback is passed.
        WbDialogueManager.showConfirmWindow(confirmHeadlineText, confirmMessageText, purchaseVehicle, null, false, 0.5f, true, null, null);
    }

    private void onSwitchToVehicle(GameObject go)
    {
        if (selectedVehicle != null)
        {
            WbVehicleManager.instance.initVehicleSwitch(selectedVehicle.vehicleID);
        }
    }

    private void onResetToHomebase(GameObject go)
    {
        if (selectedVehicle != null)
        {
            // Each reset first reports a "resetToHomebase" analytics event through WbFlurryManager
            // with the ID of the vehicle being reset.
            WbFlurryManager.reportEvent("resetToHomebase", WbFlurryManager.createParameters("vehicleId", selectedVehicle.vehicleID));
            WbVehicleManager.instance.resetToHomebase(selectedVehicle.vehicleID);
        }
        else if (selectedTrailer != null)
        {
            // A trailer attached to a vehicle resets that vehicle instead of itself.
            if (selectedTrailer.connectedVehicle != null)
            {
                WbFlurryManager.reportEvent("resetToHomebase", WbFlurryManager.createParameters("vehicleId", selectedTrailer.connectedVehicle.vehicleID));
                WbVehicleManager.instance.resetToHomebase(selectedTrailer.connectedVehicle.vehicleID);
            }
            else
            {
                WbFlurryManager.reportEvent("resetToHomebase", WbFlurryManager.createParameters("vehicleId", selectedTrailer.vehicleID));
                WbVehicleManager.instance.resetToHomebase(selectedTrailer.vehicleID);
            }
        }
    }
}
