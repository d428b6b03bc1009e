/*
 * Runs the tablet's home screen. initScreen wires each app button to a handler that opens another
 * tablet screen through WbUITabletController; the exit button instead asks for confirmation first.
 * enableScreen shows either the light or the full version elements and then refreshes the player
 * summary. updateInfoElements reads level, money, vehicle counts and level progress from the
 * player and vehicle managers each time the screen is shown, so the labels are current on every
 * visit. The tip button shows a tip on each refresh and asks WbHapeTipps for a tip again when
 * clicked.
 */
using UnityEngine;
using System.Linq;

public class WbHomeScreen : WbScreen {

	public WbUIButton wbButtonMissions;
	public WbUIButton wbButtonMap;
	public WbUIButton wbButtonVehicles;
	public WbUIButton wbButtonProfile;
	public WbUIButton wbButtonOptions;
	public WbUIButton wbButtonShop;
	public WbUIButton wbButtonSupport;

	public GameObject groupDebugApps;

	public UIButton buttonCloseTablet;
	public WbUIButton wbButtonExitToTitle;

	// player data
	public WbUILabel labelVehicleAmount;
	public WbUILabel labelPlayerMoney;
	public WbUILabel labelPlayerLevel;
	public WbUILabel labelPlayerLevelIndex;
	public UISlider sliderPlayerLevelProgress;
	public WbUIButton wbButtonHapeTips;

	public GameObject lightVersionElements;
	public GameObject fullVersionElements;

	/// <summary>
	/// Handlers are added with +=, so this must run once per screen instance; a second call would
	/// attach every handler twice. The close button is only shown and wired on phones, and a
	/// missing close button is tolerated.
	/// </summary>
	public override void initScreen () {
		if (buttonCloseTablet != null) {
			if (WbSystemSettings.wbPlatform.isPhone) {
				buttonCloseTablet.gameObject.SetActive(true);
				UIEventListener.Get(buttonCloseTablet.gameObject).onClick += WbGUIManager.instance.showTablet;
			}
			else {
				 buttonCloseTablet.gameObject.SetActive(false);
			}
		}
		UIEventListener.Get(wbButtonMissions.getListenerGO()).onClick += onOpenMissionOverviewScreen;
		UIEventListener.Get(wbButtonMap.getListenerGO()).onClick += onOpenMapScreen;
		UIEventListener.Get(wbButtonVehicles.getListenerGO()).onClick += onOpenVehiclesScreen;
		UIEventListener.Get(wbButtonProfile.getListenerGO()).onClick += onOpenProfileScreen;
		UIEventListener.Get(wbButtonOptions.getListenerGO()).onClick += onOpenOptionsScreen;
		UIEventListener.Get(wbButtonShop.getListenerGO()).onClick += onOpenShopScreen;
		UIEventListener.Get(wbButtonSupport.getListenerGO()).onClick += onOpenSupportScreen;
		UIEventListener.Get(wbButtonExitToTitle.getListenerGO()).onClick += onExitToTitle;
		UIEventListener.Get(wbButtonHapeTips.getListenerGO()).onClick += changeHapeTip;
		
		// Debug apps are visible only when WbSystemSettings.isDebug is true; this is decided once
		// here, not on each enable.
		groupDebugApps.SetActive(WbSystemSettings.isDebug);
	}

	public override void enableScreen () {
		// Exactly one of the two version groups is active, chosen again on every enable so a
		// change to isFullversion shows the next time the screen opens.
		lightVersionElements.SetActive(!WbAdministration.isFullversion);
		fullVersionElements.SetActive(WbAdministration.isFullversion);
		updateInfoElements();
	}
	public override void disableScreen () {
	}

	public override void onTabletClose () {
	}

	public void updateInfoElements () {
		labelPlayerLevel.setText(WbPlayerManager.getPlayerLevelName());
		labelPlayerMoney.setText(WbUtility.getMoneyString(WbPlayerManager.getPlayerMoney()));
		// Shows purchased versus total vehicles, e.g. 3 of 12, with the joining word localized.
		labelVehicleAmount.setText(WbVehicleManager.purchasedVehicles.Count + " " + WbTextManager.getText("of") + " " + WbVehicleManager.vehicleList.Count);
		// The level is zero-based, so 1 is added for display: level 0 shows as 1.
		labelPlayerLevelIndex.setText((WbPlayerManager.getPlayerLevel() + 1).ToString());
		// Progress from 0 to 1 is mapped into 0.07 to 1 so the bar never looks fully empty; e.g.
		// progress 0 gives 0.07 and progress 0.5 gives 0.535.
		sliderPlayerLevelProgress.sliderValue = Mathf.Lerp(0.07f, 1f, WbPlayerManager.getPlayerLevelProgress());
		

		// refresh Tip
		changeHapeTip(null);

		// indicator for new vehicles
		if (WbPlayerManager.getVehiclesAvailable().Count > 0) {
			// The vehicles button shows its indicator whenever at least one vehicle is available
			// to the player, and clears it otherwise.
			wbButtonVehicles.enableIndicator(true);
		} else {
			wbButtonVehicles.enableIndicator(false);
		}
	}

	/// <summary>
	/// The null default lets this be called directly and also serve as a click handler with the
	/// GameObject signature; the argument is ignored.
	/// </summary>
	public void changeHapeTip (GameObject go = null) {
		wbButtonHapeTips.setLabelText(WbTextManager.getText(WbHapeTipps.getTipp()));
	}

	public void onExitToTitle (GameObject go) {
		// Leaving only happens through the confirm dialog, which gets the text keys and
		// WbAdministration.exitToTitle as its confirm callback.
		WbDialogueManager.showConfirmWindow("exitToTitle", "exitToTitleConfirmText", WbAdministration.exitToTitle, null, false, 0.5f);
	}

	private void onOpenMissionOverviewScreen (GameObject go) {
		WbUITabletController.openScreen(WbScreenType.MissionOverview);
	}
	private void onOpenMapScreen (GameObject go) {
		WbUITabletController.openScreen(WbScreenType.Map);
	}
	private void onOpenVehiclesScreen (GameObject go) {
		WbUITabletController.openScreen(WbScreenType.VehicleOverview);
	}
	private void onOpenOptionsScreen (GameObject go) {
		WbUITabletController.openScreen(WbScreenType.Options);
	}
	private void onOpenProfileScreen (GameObject go) {
		WbUITabletController.openScreen(WbScreenType.Profile);
	}
	private void onOpenShopScreen (GameObject go) {
		WbUITabletController.openScreen(WbScreenType.Shop);
	}
	private void onOpenSupportScreen (GameObject go) {
		WbUITabletController.openScreen(WbScreenType.Support);
	}
}
