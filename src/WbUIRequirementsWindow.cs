/*
 * Shows what blocks a mission. It lists up to three required vehicle icons plus a "more" label,
 * and the required player level when it is above the player's level. When only the level blocks
 * the mission, it offers a button to unlock it by paying its unlock cost. Both initWindow
 * overloads take the vehicle list from their source and then share setup and layout. Clicking a
 * vehicle closes the window and opens that vehicle's details.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbUIRequirementsWindow : WbUIWindow
{
	public GameObject groupVehicle;
	public GameObject groupLevel;
	public GameObject groupRequiredVehicleInfo;
	public GameObject groupUnlockMission;
	public WbContractSelectionScreen contractSelectionScreen;
	public WbUIButton wbButtonVehicle01;
	public WbUIButton wbButtonVehicle02;
	public WbUIButton wbButtonVehicle03;
	public WbUILabel labelMoreVehicles;
	public WbUILabel labelRequiredLevelName;
	public WbUILabel labelRequiredLevelIndex;
	public WbUIButton wbButtonUnlockMission;
	public UIButton buttonCloseWindow;
	private List<string> requiredVehicles = new List<string>();
	/// <summary>
	/// Vertical slots for the groups: the first visible group sits at positionTop, and the level
	/// group moves to positionBottom when vehicles are shown too.
	/// </summary>
	private Vector3 positionTop = new Vector3(0f, 100f, 0f);
	private Vector3 positionBottom = new Vector3(0f, -48f, 0f);
	private int levelRequirement;
	private WbMissionData currentMissionData;
	private bool pausedGame;
	private bool initialized;

	public override void openWindow()
	{
		WbDialogueManager.setDialogueWindowOpen(true);
		if (!WbAdministration.gamePaused) {
			WbAdministration.setGamePaused(true, true);
			pausedGame = true;
		}
		else {
			pausedGame = false;
		}
	}
	
	public override void closeWindow()
	{
		if (pausedGame) {
			WbAdministration.setGamePaused(false, true);
		}
		WbDialogueManager.setDialogueWindowOpen(false);
		if (gameObject != null) {
			Destroy(gameObject);
		}
	}

	public void initWindow(WbMissionData missionData)
	{
		setupWindow();
		currentMissionData = missionData;
		// Vehicles come from the mission itself here; the other overload uses the generated
		// mission's own list.
		requiredVehicles = currentMissionData.getRequiredVehicles(false);
		levelRequirement = currentMissionData.getLevelRequirement();
		updateRequirements();
	}

	public void initWindow(WbGeneratedMission genMission)
	{
		setupWindow();
		currentMissionData = genMission.missionData;
		requiredVehicles = genMission.requiredVehicles;
		levelRequirement = genMission.missionData.getLevelRequirement();
		updateRequirements();
	}

	private void updateRequirements()
	{
		if (requiredVehicles == null || requiredVehicles.Count <= 0) {
			groupVehicle.SetActive(false);
		}
		else {
			groupVehicle.SetActive(true);
			groupVehicle.transform.localPosition = positionTop;
			wbButtonVehicle01.gameObject.SetActive(true);
			// Each vehicle id is looked up in WbVehicleManager.vehicleList to get its small
			// rendering for a button.
			wbButtonVehicle01.setIconSprite(WbVehicleManager.vehicleList[requiredVehicles[0]].getVehicleRenderingSmall(), 0.5f);
			if (requiredVehicles.Count > 1) {
				wbButtonVehicle02.gameObject.SetActive(true);
				wbButtonVehicle02.setIconSprite(WbVehicleManager.vehicleList[requiredVehicles[1]].getVehicleRenderingSmall(), 0.5f);
			}
			else {
				wbButtonVehicle02.gameObject.SetActive(false);
			}
			if (requiredVehicles.Count > 2) {
				wbButtonVehicle03.gameObject.SetActive(true);
				wbButtonVehicle03.setIconSprite(WbVehicleManager.vehicleList[requiredVehicles[2]].getVehicleRenderingSmall(), 0.5f);
			}
			else {
				wbButtonVehicle03.gameObject.SetActive(false);
			}
			// Only three buttons exist, so with 5 vehicles three buttons show and the label stands
			// for the other two.
			if (requiredVehicles.Count > 3) {
				labelMoreVehicles.gameObject.SetActive(true);
			}
			else {
				labelMoreVehicles.gameObject.SetActive(false);
			}
		}

		// The level group appears only when the requirement exceeds the player's level; otherwise
		// groupRequiredVehicleInfo shows instead.
		if (levelRequirement > WbPlayerManager.getPlayerLevel()) {
			groupRequiredVehicleInfo.gameObject.SetActive(false);
			groupLevel.SetActive(true);
			// The index label shows the requirement plus one, so a requirement of 4 shows "5".
			labelRequiredLevelIndex.setText("" + (levelRequirement+1));
			labelRequiredLevelName.setText(WbPlayerManager.getPlayerLevelName(levelRequirement));
			// requiredVehicles is checked for null the same way as above, so a null list
			// with an unmet level counts as no vehicles.
			if (requiredVehicles != null && requiredVehicles.Count > 0) {
				groupLevel.transform.localPosition = positionBottom;
				groupUnlockMission.SetActive(false);
			}
			else {
				groupLevel.transform.localPosition = positionTop;
				groupUnlockMission.SetActive(true);
				// The label stacks the localized donate text over the formatted unlock cost.
				wbButtonUnlockMission.setLabelText(WbTextManager.getText("donate", false) + "\n" + WbUtility.getMoneyString(currentMissionData.getUnlockCost()));
			}
		}
		else {
			groupRequiredVehicleInfo.gameObject.SetActive(true);
			groupLevel.SetActive(false);
		}
	}

	/// <summary>
	/// Subscribes all click listeners on every initWindow call.
	/// </summary>
	private void setupWindow()
	{
		UIEventListener.Get(buttonCloseWindow.gameObject).onClick += onCloseWindow;
		UIEventListener.Get(wbButtonUnlockMission.getListenerGO()).onClick += onUnlockMission;
		UIEventListener.Get(wbButtonVehicle01.getListenerGO()).onClick += onShowVehicle01;
		UIEventListener.Get(wbButtonVehicle02.getListenerGO()).onClick += onShowVehicle02;
		UIEventListener.Get(wbButtonVehicle03.getListenerGO()).onClick += onShowVehicle03;
	}

	private void openVehicleDetails(string vehicleId)
	{
		closeWindow();
		WbUITabletController.openVehicleDetailsScreen(vehicleId);
	}

	private void onCloseWindow(GameObject go = null)
	{
		closeWindow();
	}

	/// <summary>
	/// Closes the window first. Without enough money it shows the shop popup. Otherwise it readies
	/// the contract selection screen with this mission and asks for confirmation, whose accept and
	/// cancel go to that screen.
	/// </summary>
	private void onUnlockMission(GameObject go)
	{
		closeWindow();
		if (WbPlayerManager.getPlayerMoney() < currentMissionData.getUnlockCost()) {
			WbDialogueManager.showShopPopup();
		}
		else {
			string title = WbTextManager.getText("unlockWithBribeConfirmHeader", false);
			string message = WbTextManager.getText("unlockWithBribeConfirmText", false) + " " + WbUtility.getMoneyString(currentMissionData.getUnlockCost());
			contractSelectionScreen.initMissionUnlock(currentMissionData);
			WbDialogueManager.showConfirmWindow(title, message, contractSelectionScreen.acceptMissionUnlock, contractSelectionScreen.cancelMissionUnlock, false, 0.5f, true, null, null);
		}
	}

	/// <summary>
	/// Each index matches its button, which is active only when the list has that many entries.
	/// </summary>
	private void onShowVehicle01(GameObject go)
	{
		openVehicleDetails(requiredVehicles[0]);
	}
	
	private void onShowVehicle02(GameObject go)
	{
		openVehicleDetails(requiredVehicles[1]);
	}

	private void onShowVehicle03(GameObject go)
	{
		openVehicleDetails(requiredVehicles[2]);
	}
}
