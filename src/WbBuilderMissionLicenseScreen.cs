/*
 * Sells the builder license. Each time the screen is enabled, updateScreen refreshes the cost and
 * balance labels. Below the required player level it shows the required level and greys out and
 * disables the buy button. Pressing buy with too little money opens the shop popup. Otherwise a
 * confirm window appears, and its callback buys the license and switches to the builder map.
 */
using UnityEngine;

public class WbBuilderMissionLicenseScreen : WbScreen
{
    public WbUIButton wbButtonBuyBuilderLicense;
    public WbUILabel labelBuilderLicenseCost;
    public WbUILabel labelPlayerBalance;
    public WbUILabel labelLevelRequirement;
	public WbUILabel labelLevelRequirementIndex;
	public GameObject groupLevelRequirement;
	
	public override void initScreen()
    {
		UIEventListener.Get(wbButtonBuyBuilderLicense.getListenerGO()).onClick += new UIEventListener.VoidDelegate(this.onBuyBuilderLicense);
    }
    
    public override void enableScreen()
	{
		updateScreen();
	}
	
	public override void disableScreen()
	{
		// empty
    }
	
	public override void onTabletClose()
	{
		// empty
	}
	
	public override void updateScreen()
	{
		// The player level is compared with the generator's requirement. Only a lower level locks
		// the button.
		if(WbPlayerManager.getPlayerLevel() < WbMissionGenerator.instance.builderLicenseLevelRequirement)
		{
			groupLevelRequirement.SetActive(true);
			labelLevelRequirement.setText(WbPlayerManager.getPlayerLevelName(WbMissionGenerator.instance.builderLicenseLevelRequirement));
			// The number shown is one higher than the stored requirement, so a requirement of 4
			// displays as 5.
			labelLevelRequirementIndex.setText((WbMissionGenerator.instance.builderLicenseLevelRequirement+1).ToString());
			
			wbButtonBuyBuilderLicense.enableHighlight(false);
			// Both highlight and button are switched off and the icon greyed, so the locked state
			// is visible as well as inert.
			wbButtonBuyBuilderLicense.enableButton(false, false);
            wbButtonBuyBuilderLicense.setIconColor(Color.grey);
		}
		else
		{
			groupLevelRequirement.SetActive(false);
			wbButtonBuyBuilderLicense.enableHighlight(true);
			wbButtonBuyBuilderLicense.enableButton(true, true);
            wbButtonBuyBuilderLicense.setIconColor(Color.white);
		}

		labelPlayerBalance.setText(WbUtility.getMoneyString(WbPlayerManager.getPlayerMoney()));
        labelBuilderLicenseCost.setText(WbUtility.getMoneyString(WbMissionGenerator.instance.builderLicenseCost));
	}

	private void buyBuilderLicense()
	{
		WbMissionGenerator.instance.buyBuilderLicense();

		WbUITabletController.openScreen(WbScreenType.BuilderMissionMap);
	}
	
    /// <summary>
    /// The money check runs here before any dialogue, so the confirm callback is only offered when
    /// the balance covers the cost.
    /// </summary>
    private void onBuyBuilderLicense(GameObject go)
    {
        // check
		if(WbPlayerManager.getPlayerMoney() < WbMissionGenerator.instance.builderLicenseCost)
		{
			WbDialogueManager.showShopPopup();
		}
		else
		{
			string buyLicenseHeaderText = WbTextManager.getText("buyBuilderLicense", false);
			// The confirmation text ends with the formatted license cost.
			string buyLicenseText = WbTextManager.getText("buyBuilderLicenseConfirmText", false)+" "+WbUtility.getMoneyString(WbMissionGenerator.instance.builderLicenseCost);

			// buyBuilderLicense runs as the confirm callback. It buys the license and then opens
			// the map screen.
			WbDialogueManager.showConfirmWindow(buyLicenseHeaderText, buyLicenseText, buyBuilderLicense, null, false, 0.5f, true, null, null);
		}
    }
}
