/*
 * An earlier contract-details screen where the player switches each sub-mission of a mission on or
 * off before accepting. initContractDetails builds one visualization row per sub-mission and
 * passes each row this screen and its index. enableSubMission sets the data's activateSubMission
 * flag and recomputes the breakdown. The multiplier depends on how many sub-missions are chosen
 * and on whether the mission is a Builder mission. The accept button cannot be clicked while none
 * are chosen. Closing the tablet while this screen is active clears it and switches back to the
 * contracts overview screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbContractDetailsScreenOld : WbScreen {

	public WbContractOverviewScreen contractsOverviewScreen;

	public WbUILabel labelContractHeadline;
	public WbUILabel labelSubmissionCount;
	public WbUILabel labelRevenues;
	public WbUILabel labelSubmissionBonusAmount;
	public WbUILabel labelTotal;

	public UITexture textureBuildingRendering;

	public UIButton buttonAcceptContract;

	public UIPanel subPanel;
	public Transform subMissionParent;
	public WbUISubMissionVisualization subMissionVisualPrefab;

	/// <summary>
	/// Site passed to initContractDetails. When it is null, acceptContract leaves the mission
	/// data's site as it was.
	/// </summary>
	private WbConstructionSite builderSite;

	private WbMissionData currentMissionData;

	private List<WbUISubMissionVisualization> subMissionVisualList = new List<WbUISubMissionVisualization>();

	public override void initScreen () {
		UIEventListener.Get(buttonAcceptContract.gameObject).onClick += acceptContract;
	}

	public override void enableScreen () {

	}

	public override void disableScreen () {
		clearBuildingTexture ();
		clearSubMissionList ();
	}

	public override void onTabletClose () {
		if(gameObject.activeSelf) {
			this.clearBuildingTexture ();
			this.clearSubMissionList();

			contractsOverviewScreen.gameObject.SetActive(true);
			this.gameObject.SetActive (false);
		}
	}

	public void initContractDetails(WbMissionData missionData, WbConstructionSite constructionSite) {
		this.currentMissionData = missionData;
		this.builderSite = constructionSite;

		labelContractHeadline.setText (WbTextManager.getText (currentMissionData.getHeadline(), false));

		this.changeBuildingTexture (missionData.getPreviewImagePath());

		// Rows from any earlier call are destroyed before new ones are built.
		if(subMissionVisualList != null) {
			this.clearSubMissionList ();
		} else {
			subMissionVisualList = new List<WbUISubMissionVisualization>();
		}

		WbUISubMissionVisualization subInfo;

		foreach(WbSubMissionData subMissionData in currentMissionData.subMissions) {
			subInfo = Instantiate(subMissionVisualPrefab) as WbUISubMissionVisualization;

			subInfo.transform.parent = subMissionParent;
			subInfo.transform.localScale = Vector3.one;
			// Row height comes from the sub-mission's position in the list, so the third
			// sub-mission sits at y -120.
			subInfo.transform.localPosition = new Vector3(0, -60f * currentMissionData.subMissions.IndexOf(subMissionData),0);
			subInfo.gameObject.SetActive(true);
			
			subInfo.init (this, subMissionData, currentMissionData.subMissions.IndexOf(subMissionData));
			
			subMissionVisualList.Add(subInfo);
		}

		this.updateBreakdown ();
	}

	/// <summary>
	/// subMissionIndex is a position in currentMissionData.subMissions. The flag is stored on the
	/// mission data itself, so it is still set when acceptContract starts the mission.
	/// </summary>
	public void enableSubMission(int subMissionIndex, bool enable) {
		currentMissionData.subMissions [subMissionIndex].activateSubMission = enable;
		this.updateBreakdown ();
	}

	private void updateBreakdown() {
		int choosenSubMissions = 0;
		int revenues = 0;
		float multiplier = 1f;

		foreach(WbSubMissionData subMissionData in currentMissionData.subMissions) {
			if (subMissionData.activateSubMission) {
				choosenSubMissions++;
				revenues += subMissionData.getProfit ();		
			}
		}

		labelSubmissionCount.setText (choosenSubMissions + " #");
		labelRevenues.setText (WbUtility.getMoneyString (revenues));

		// Builder missions get 2, 1.75 or 1.5, and other missions get 1.5, 1.25 or 1. The half
		// check uses floats, so 2 of 5 fails (2 < 2.5) and 3 of 5 passes. A Builder mission with 3
		// of 5 chosen and revenue 1000 shows a total of 1750.
		if (choosenSubMissions == currentMissionData.subMissions.Count) {
			multiplier = currentMissionData.missionType == WbMissionType.Builder ? 2f : 1.5f;
		} else if (choosenSubMissions >= currentMissionData.subMissions.Count * 0.5f) {
			multiplier = currentMissionData.missionType == WbMissionType.Builder ? 1.75f : 1.25f;
		} else {
			multiplier = currentMissionData.missionType == WbMissionType.Builder ? 1.5f : 1f;
		}

		labelTotal.setText(WbUtility.getMoneyString(revenues * multiplier));

		labelSubmissionBonusAmount.setText("x " + multiplier.ToString("F2"));

		// Turning off the collider stops clicks on accept while no sub-mission is chosen, and
		// UpdateColor is given the matching enabled state.
		if (choosenSubMissions == 0) {
			buttonAcceptContract.collider.enabled = false;
			buttonAcceptContract.UpdateColor (false, false);
		} else {
			buttonAcceptContract.collider.enabled = true;
			buttonAcceptContract.UpdateColor(true, false);
		}
	}

	public void changeBuildingTexture(string texturePath) {
		clearBuildingTexture ();

		textureBuildingRendering.mainTexture = Resources.Load (texturePath) as Texture2D;
		textureBuildingRendering.MakePixelPerfect ();

		textureBuildingRendering.transform.localScale *= 0.4f;
	}

	private void clearBuildingTexture() {
		if(textureBuildingRendering.mainTexture != null) {
			Resources.UnloadAsset(textureBuildingRendering.mainTexture);
			textureBuildingRendering.mainTexture = null;
		}
	}

	/// <summary>
	/// Setting the panel's local x and y to zero while keeping z makes a rebuilt list start
	/// unscrolled.
	/// </summary>
	private void clearSubMissionList() {
		if(subMissionVisualList != null) {
			foreach(WbUISubMissionVisualization wbUISubMission in subMissionVisualList) {
				Destroy(wbUISubMission.gameObject);
			}
			subMissionVisualList.Clear();
			subPanel.transform.localPosition = new Vector3(0,0,subPanel.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Attaches the site only when one was given, then starts the mission with no generated offer.
	/// </summary>
	public void acceptContract(GameObject go) {
		if(builderSite != null) {
			currentMissionData.constructionSite = builderSite;
		}
		WbMissionGenerator.instance.startMission (this.currentMissionData,null);

		WbGUIManager.instance.showTablet ();
	}
}
