/*
 * Runs the contract overview on the tablet. If WbMissionGenerator has a current mission, it shows
 * that mission's chosen sub-missions, preview image and revenue breakdown. Otherwise it lists
 * construction and hero missions that still have open sub-missions, plus the builder-license area.
 * updateScreen clears all spawned rows and the loaded texture before rebuilding, and enable,
 * disable and tablet close go through the same clear step. Abort and purchase buttons show a
 * confirm dialog before the generator is changed and the screen redrawn.
 */
using System.Collections.Generic;

using UnityEngine;

public class WbContractOverviewScreen : WbScreen {

	#region UIVariables

	public WbContractDetailsScreenOld contractDetailsScreen;
	public WbBuilderMissionSelectionScreen builderSelectionScreen;
	public WbShopScreen shopScreen;

	public GameObject groupSelectMission;
	public GameObject groupActiveMission;

	public WbUITaskVisualization taskVisualizationPrefab;
	public UIPanel subPanel;
	public Transform taskParent;
	
	public WbUILabel labelMissionHeadline;

	public WbUILabel labelSubmissionCount;
	public WbUILabel labelRevenues;

	public WbUILabel labelSubmissionBonusAmount;

	public WbUILabel labelTotal;

	public UIButton buttonAbortMission;

	public UITexture textureBuildingRendering;

	public WbUILabel labelNoAvailableConstructionMissions;
	public GameObject constructionMissionSelectionFrame;
	public UIPanel constructionMissionPanel;
	public Transform constructionMissionParent;
	public WbUIMissionVisualization missionVisualizationPrefab;

	public WbUIBuilderSiteTypeVisualization[] availableBuilderSiteTypes;

	public GameObject builderMissionGroupSelectSite;
	public GameObject builderMissionGroupBuyLicense;

	public GameObject builderLicenseSubGroupBuyLicense;
	public GameObject builderLicenseSubGroupBuyCoins;
	public GameObject builderLicenseSubGroupBuyFullversion;

	public UIButton buttonBuyBuilderLicense;
	public UIButton buttonBuyCoins;
	public UIButton buttonBuyFullversion;

	public WbUILabel labelPlayerBalance;
	public WbUILabel labelBuilderLicenseCost;
	

	#endregion
	
	#region Variables

	/// <summary>
	/// Rows spawned by the builders below, kept so the clear methods can destroy them before the
	/// next rebuild.
	/// </summary>
	private List<WbUITaskVisualization> 	taskVisualList = new List<WbUITaskVisualization>();
	private List<WbUIMissionVisualization>	missionVisualList = new List<WbUIMissionVisualization>();
	
	#endregion

	#region Init

	public override void initScreen() {
		UIEventListener.Get(buttonAbortMission.gameObject).onClick += 	onAbortMission;
		UIEventListener.Get(buttonBuyBuilderLicense.gameObject).onClick += 	onBuyBuilderLicense;
		UIEventListener.Get(buttonBuyCoins.gameObject).onClick += 	onBuyCoins;
		UIEventListener.Get(buttonBuyFullversion.gameObject).onClick += 	onBuyFullversion;
	}
	
	public override void enableScreen() {
		updateScreen();
	}
	
	public override void disableScreen() {
		clearScreen();
	}

	#endregion

	#region Event Handler

	public override void onTabletClose() {
		if(gameObject.activeSelf) {
			clearScreen();
		}
	}

	#endregion

	#region Display

	/// <summary>
	/// Clearing first lets repeated calls replace the rows instead of stacking a second copy. Only
	/// one group stays active, so nothing can be selected while a mission runs.
	/// </summary>
	public override void updateScreen() {
		clearScreen();

		if(WbMissionGenerator.instance.currentMission != null) {
			groupActiveMission.gameObject.SetActive(true);
			groupSelectMission.gameObject.SetActive(false);

			initMissionDetails(WbMissionGenerator.instance.currentMission);
		} else {
			groupActiveMission.gameObject.SetActive(false);
			groupSelectMission.gameObject.SetActive(true);

			initConstructionMissionSelection();
			initBuilderMissionSelection();
		}
	}

	/// <summary>
	/// subMissionCount counts every sub-mission, including skipped NotChoosen ones, while listCount
	/// counts only spawned rows. So init receives each row's position in the full list. Example: if
	/// the first of three sub-missions is NotChoosen, rows appear at y 0 and -60 and receive
	/// numbers 2 and 3.
	/// </summary>
	public void initMissionDetails(WbMission mission) {
		labelMissionHeadline.setText(mission.getMissionHeadline());
		changeBuildingTexture(mission.missionData.getPreviewImagePath());

		updateMissionBreakdown(mission);

		WbUITaskVisualization taskVisual;
		int subMissionCount = 0;
		int listCount = 0;

		foreach(WbSubMission subMission in mission.subMissions) {
			subMissionCount++;

			if(subMission.state == WbMissionState.NotChoosen) {
				continue;
			}

			taskVisual = Instantiate(taskVisualizationPrefab) as WbUITaskVisualization;
			taskVisual.transform.parent = taskParent;
			taskVisual.transform.localScale = Vector3.one;
			taskVisual.transform.localPosition = new Vector3(0, -1 * 60 * listCount, 0);
			taskVisual.gameObject.SetActive(true);
			taskVisual.init(subMission, subMissionCount, this);
			
			taskVisualList.Add(taskVisual);
			listCount++;
		}
	}

	/// <summary>
	/// Construction and Hero missions share one listCount, so hero entries continue below the
	/// construction ones in 112-unit steps. Missions with no available sub-missions get no row.
	/// Example: two eligible construction missions and one eligible hero mission land at y 0, -112
	/// and -224.
	/// </summary>
	private void initConstructionMissionSelection() {
		WbUIMissionVisualization missionVisual;
		int listCount = 0;

		List<WbMissionData> availableMissionList = WbMissionGenerator.instance.getAvailableMissions(WbMissionType.Construction);

		foreach(WbMissionData missionData in availableMissionList) {
			if(missionData.getAvailableSubMissionCount() > 0) {
				missionVisual = Instantiate(missionVisualizationPrefab) as WbUIMissionVisualization;
				missionVisual.transform.parent = constructionMissionParent;
				missionVisual.transform.localScale = Vector3.one;
				missionVisual.transform.localPosition = new Vector3(0, -1 * 112 * listCount, 0);
				missionVisual.gameObject.SetActive(true);
				missionVisual.init(missionData, this);

				missionVisualList.Add(missionVisual);
				listCount++;
			}
		}

		availableMissionList = WbMissionGenerator.instance.getAvailableMissions(WbMissionType.Hero);

		foreach(WbMissionData missionData in availableMissionList) {
			if(missionData.getAvailableSubMissionCount() > 0) {
				missionVisual = Instantiate(missionVisualizationPrefab) as WbUIMissionVisualization;
				missionVisual.transform.parent = constructionMissionParent;
				missionVisual.transform.localScale = Vector3.one;
				missionVisual.transform.localPosition = new Vector3(0, -1 * 112 * listCount, 0);
				missionVisual.gameObject.SetActive(true);
				missionVisual.init(missionData, this);

				missionVisualList.Add(missionVisual);
				listCount++;
			}
		}

		// With nothing listed, the selection frame is swapped for the no-missions label.
		if(listCount == 0) {
			constructionMissionSelectionFrame.SetActive(false);
			labelNoAvailableConstructionMissions.gameObject.SetActive(true);
		} else {
			constructionMissionSelectionFrame.SetActive(true);
			labelNoAvailableConstructionMissions.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The site-type chooser needs both an available builder license and the full version;
	/// otherwise exactly one of three purchase subgroups is shown. A missing full version is
	/// checked first, so without it the full-version offer appears whatever the balance. With it,
	/// the balance against builderLicenseCost decides. Example: full version, cost 500, balance 300
	/// shows the buy-coins subgroup.
	/// </summary>
	private void initBuilderMissionSelection() {
		if(WbMissionGenerator.instance.isBuilderLicenseAvailable() && WbAdministration.isFullversion) {
			builderMissionGroupSelectSite.SetActive(true);
			builderMissionGroupBuyLicense.SetActive(false);

			// The configured site-type entries refresh themselves; none are spawned here, so the
			// clear methods leave them alone.
			foreach(WbUIBuilderSiteTypeVisualization builderSiteType in availableBuilderSiteTypes) {
				builderSiteType.updateVisualization();
			}
		} else {
			builderMissionGroupSelectSite.SetActive(false);
			builderMissionGroupBuyLicense.SetActive(true);

			labelBuilderLicenseCost.setText(WbUtility.getMoneyString(WbMissionGenerator.instance.builderLicenseCost));
			labelPlayerBalance.setText(WbUtility.getMoneyString(WbPlayerManager.getPlayerMoney()));

			if(!WbAdministration.isFullversion) {
				builderLicenseSubGroupBuyLicense.SetActive(false);
				builderLicenseSubGroupBuyCoins.SetActive(false);
				builderLicenseSubGroupBuyFullversion.SetActive(true);
			} else if(WbPlayerManager.getPlayerMoney() >= WbMissionGenerator.instance.builderLicenseCost) {
				builderLicenseSubGroupBuyLicense.SetActive(true);
				builderLicenseSubGroupBuyCoins.SetActive(false);
				builderLicenseSubGroupBuyFullversion.SetActive(false);
			} else {
				builderLicenseSubGroupBuyLicense.SetActive(false);
				builderLicenseSubGroupBuyCoins.SetActive(true);
				builderLicenseSubGroupBuyFullversion.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The total is revenue times the bonus multiplier. Example: revenue 1000 at X2 shows 2000.
	/// </summary>
	private void updateMissionBreakdown(WbMission mission) {
		labelSubmissionCount.setText(mission.getCompletedSubMissions(false) + " #");
		labelRevenues.setText(WbUtility.getMoneyString(mission.getRevenueAmount()));

		labelSubmissionBonusAmount.setText("X" + mission.getBonusMultiplier());

		labelTotal.setText(WbUtility.getMoneyString(mission.getRevenueAmount() * mission.getBonusMultiplier()));
	}

	#endregion
	
	#region WbDisplay

	public void clearScreen() {

		clearMissionTaskList();
		clearConstructionMissionsList();

		clearBuildingTexture();
	}

	/// <summary>
	/// The 0.4 factor is applied after MakePixelPerfect, so it multiplies whatever scale that call
	/// leaves.
	/// </summary>
	public void changeBuildingTexture(string texturePath) {
		clearBuildingTexture();

		textureBuildingRendering.mainTexture = Resources.Load(texturePath) as Texture2D;
		textureBuildingRendering.MakePixelPerfect();
		textureBuildingRendering.transform.localScale *= 0.4f;
	}

	/// <summary>
	/// Releases the asset that changeBuildingTexture loaded; the null check lets this run when no
	/// preview is shown.
	/// </summary>
	private void clearBuildingTexture() {
		if(textureBuildingRendering.mainTexture != null) {
			Resources.UnloadAsset(textureBuildingRendering.mainTexture);
			textureBuildingRendering.mainTexture = null;
		}
	}

	/// <summary>
	/// Unity reports an already destroyed row as null, so such entries are skipped. The panel then
	/// returns to x 0, y 0 with its z kept, so the next list starts at the top.
	/// </summary>
	private void clearMissionTaskList() {
		if(taskVisualList != null) {
			foreach(WbUITaskVisualization taskVisual in taskVisualList) {
				if(taskVisual != null) {
					Destroy(taskVisual.gameObject);
				}
			}

			taskVisualList.Clear();

			subPanel.transform.localPosition = new Vector3(0,0,subPanel.transform.localPosition.z);
		} else {
			taskVisualList = new List<WbUITaskVisualization>();
		}
	}

	private void clearConstructionMissionsList() {
		if(missionVisualList != null) {
			foreach(WbUIMissionVisualization missionVisual in missionVisualList) {
				if(missionVisual != null) {
					Destroy(missionVisual.gameObject);
				}
			}
			
			missionVisualList.Clear();
			
			constructionMissionPanel.transform.localPosition = new Vector3(0,0, constructionMissionPanel.transform.localPosition.z);
		} else {
			missionVisualList = new List<WbUIMissionVisualization>();
		}
	}

	#endregion

	#region EventHandler

	/// <summary>
	/// Sub-mission actions are passed to closeTablet as callbacks rather than called here.
	/// </summary>
	public void skipSubMission(WbSubMission subMission) {
		WbGUIManager.instance.closeTablet(subMission.abortSubMission);
	}

	public void restartSubMission(WbSubMission subMission) {
		WbGUIManager.instance.closeTablet(subMission.restartSubMission);
	}

	/// <summary>
	/// The confirm dialog from onAbortMission calls this. It hands abortMission to closeTablet,
	/// which finishes the current mission with both flags true.
	/// </summary>
	private void initAbortMission() {
		WbGUIManager.instance.closeTablet(abortMission);
	}

	private void abortMission() {
		WbMissionGenerator.instance.currentMission.finishMission(true, true);
	}

	/// <summary>
	/// Ignored for a null entry or while a mission runs. The details screen is activated before
	/// initContractDetails fills it.
	/// </summary>
	public void selectMission(WbMissionData missionData) {
		if(missionData != null && WbMissionGenerator.instance.currentMission == null) {
			gameObject.SetActive(false);
			contractDetailsScreen.gameObject.SetActive(true);
			contractDetailsScreen.initContractDetails(missionData, null);
		}
	}

	public void selectBuilderSite(WbConstructionSite constructionSite) {
		if(constructionSite != null && WbMissionGenerator.instance.currentMission == null) {
			gameObject.SetActive(false);
			builderSelectionScreen.gameObject.SetActive(true);
			builderSelectionScreen.initBuilderSelection(constructionSite);
		}
	}

	public void selectBuilderSiteType(WbSiteType siteType, List<WbConstructionSite> constructionSites) {
		if(siteType == WbSiteType.None) {
			return;
		}
	}

	/// <summary>
	/// Redrawing lets initBuilderMissionSelection pick its group from the updated license and
	/// balance.
	/// </summary>
	private void buyBuilderLicense() {
		WbMissionGenerator.instance.buyBuilderLicense();
		updateScreen();
	}

	#endregion

	#region UIEvent

	private void onAbortMission(GameObject go) {
		if(WbMissionGenerator.instance.currentMission != null) {
			WbDialogueManager.showConfirmWindow("abortMission", "abortMissionConfirmText", initAbortMission);
		}
	}

	private void onBuyBuilderLicense(GameObject go) {
		WbDialogueManager.showConfirmWindow("buyBuilderLicense", "buyBuilderLicenseConfirmText", buyBuilderLicense);
	}

	/// <summary>
	/// The coins and full-version buttons open the same shop popup.
	/// </summary>
	private void onBuyCoins(GameObject go) {
		WbDialogueManager.showShopPopup();
	}

	private void onBuyFullversion(GameObject go) {
		WbDialogueManager.showShopPopup();
	}

	#endregion
}
