/*
 * Shows the contract breakdown for either a generated mission offer or the mission currently
 * running. The breakdown has one task row per chosen sub-mission plus revenue, bonus multiplier
 * and total. The overload for generated missions shows the accept button and works out its figures
 * locally from the sub-mission indices in the offer. The overload for running missions shows the
 * abort button and reads its figures from the mission object. Both first clear old rows and the
 * preview, then build rows from a prefab stacked 60 units apart, then call updateContractInfo.
 * Skipping or restarting a sub-mission, and aborting the whole mission, are handed to closeTablet
 * as callbacks rather than run directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbContractDetailsScreen : WbScreen {

	public WbUILabel labelContractHeadline;
	public WbUILabel labelSubmissionCount;
	public WbUILabel labelRevenues;
	public WbUILabel labelSubmissionBonusAmount;
	public WbUILabel labelTotal;

	public UITexture textureBuildingRendering;
	
	public UISprite spriteEventIcon;

	public UIButton buttonAcceptContract;
	public UIButton buttonAbortContract;
	
	public UIDraggablePanel dragPanel;

	public Transform taskParent;
	public WbUITaskInfo taskInfoPrefab;

	/// <summary>
	/// Rows built by the init methods, which clearSubMissionList destroys and empties.
	/// </summary>
	private List<WbUITaskInfo> taskInfoList = new List<WbUITaskInfo>();

	/// <summary>
	/// Each init overload sets one of these two fields, and updateContractInfo reads the one that
	/// matches its isActive flag.
	/// </summary>
	private WbGeneratedMission currentGeneratedMission;
	private WbMission currentMission;
	private WbMissionData currentMissionData;

	public override void initScreen () {
		UIEventListener.Get(buttonAcceptContract.gameObject).onClick += onAcceptContract;
		UIEventListener.Get(buttonAbortContract.gameObject).onClick += onAbortContract;
	}

	public override void enableScreen () {

	}

	public override void disableScreen () {
		clearScreen ();
	}

	public override void onTabletClose () {
		if(gameObject.activeSelf) {
			this.clearScreen ();
		}
	}

	/// <summary>
	/// Offer view that shows the accept button and lists only the sub-missions included in the
	/// offer.
	/// </summary>
	public void initContractDetails(WbGeneratedMission generatedMission) {
		clearScreen ();

		this.currentGeneratedMission = generatedMission;
		this.currentMissionData = generatedMission.missionData;

		this.buttonAbortContract.gameObject.SetActive (false);
		this.buttonAcceptContract.gameObject.SetActive (true);

		WbUITaskInfo subInfo;
		int index = 0;

		// Keeps sub-missions whose position in the data list appears in submissionIndicies. The
		// index counts only kept rows, so rows stack without gaps: kept positions 0 and 2 are
		// placed at y 0 and -60.
		foreach(WbSubMissionData subMissionData in currentMissionData.subMissions) {
			if(!currentGeneratedMission.submissionIndicies.Contains(currentMissionData.subMissions.IndexOf(subMissionData)))
				continue;
		
			subInfo = Instantiate(taskInfoPrefab) as WbUITaskInfo;
                        subInfo.transform.parent = taskParent;
                        subInfo.transform.localScale = Vector3.one;
                        subInfo.transform.localPosition = new Vector3(0f, -60f * index, 0f);
			subInfo.gameObject.SetActive(true);

			subInfo.init(subMissionData, index, this);

			taskInfoList.Add(subInfo);

			index++;
		}

		this.updateContractInfo (false);
	}

	/// <summary>
	/// Running-mission view that shows the abort button and lists every sub-mission except those
	/// marked NotChoosen.
	/// </summary>
	public void initContractDetails(WbMission mission) {
		clearScreen ();

		this.currentMission = mission;
		this.currentMissionData = mission.missionData;

		this.buttonAbortContract.gameObject.SetActive (true);
		this.buttonAcceptContract.gameObject.SetActive (false);

		WbUITaskInfo subInfo;
		int index = 0;


		foreach(WbSubMission submission in currentMission.subMissions) {
			if(submission.state == WbMissionState.NotChoosen)
				continue;

			subInfo = Instantiate(taskInfoPrefab) as WbUITaskInfo;
			subInfo.transform.parent = taskParent;
			subInfo.transform.localScale = Vector3.one;
			subInfo.transform.localPosition = new Vector3(0f, -60f * index, 0f);
			subInfo.gameObject.SetActive(true);

			subInfo.init(submission, index, this);

			taskInfoList.Add(subInfo);

			index++;
		}

		this.updateContractInfo (true);
	}

	/// <summary>
	/// Returns the scroll panel to its start, then shows either the building preview or, for Event
	/// missions, an icon.
	/// </summary>
	private void updateContractInfo(bool isActive) {
		dragPanel.ResetPosition ();

		if (currentMissionData.missionType != WbMissionType.Event) {
			textureBuildingRendering.gameObject.SetActive(true);
			spriteEventIcon.gameObject.SetActive(false);
		
			this.changeBuildingTexture(currentMissionData.getPreviewImagePath());
		}
		else {
			this.textureBuildingRendering.gameObject.SetActive(false);
			this.spriteEventIcon.gameObject.SetActive(true);
		}

		if (isActive) {
			labelContractHeadline.setText (currentMission.getMissionHeadline ());
			labelSubmissionCount.setText (currentMission.getCompletedSubMissions (false).ToString ());
			labelRevenues.setText (WbUtility.getMoneyString (currentMission.getRevenueAmount()));

			labelSubmissionBonusAmount.setText ("X " + currentMission.getBonusMultiplier().ToString("F2"));
			labelTotal.setText (WbUtility.getMoneyString (currentMission.getRevenueAmount() * currentMission.getBonusMultiplier()));
		}
		else {
			// Offer figures: it counts the offered sub-missions, sums their profit, and picks a
			// multiplier from that count against the mission's full sub-mission list.
			int submissionCount = 0;
			int revenues = 0;
			float multiplier = 1f;

			foreach (WbSubMissionData subMissionData in currentMissionData.subMissions) {
				if(!currentGeneratedMission.submissionIndicies.Contains(currentMissionData.subMissions.IndexOf(subMissionData)))
					continue;

				submissionCount ++;
				revenues += subMissionData.getProfit();
			}

			labelContractHeadline.setText (currentGeneratedMission.getGeneratedMissionHeadline ());
			labelSubmissionCount.setText (submissionCount.ToString ());
			labelRevenues.setText (WbUtility.getMoneyString (revenues));
			
			// Event and Tutorial missions get 1. Taking every sub-mission gets 1.5, and taking at
			// least half, checked in integers as count*2 >= total, gets 1.25. For example, 2 of 4
			// gives 4 >= 4 and so 1.25, and 1 of 3 gives 2 < 3 and so 1. Revenue of 1000 with all
			// sub-missions taken shows a total of 1500.
			if (currentMissionData.missionType == WbMissionType.Event || currentMissionData.missionType == WbMissionType.Tutorial) {
				multiplier = 1f;
			} else if (submissionCount == currentMissionData.subMissions.Count) {
				multiplier = 1.5f;
			} else if (submissionCount * 2 >= currentMissionData.subMissions.Count) {
				multiplier = 1.25f;
			} else {
				multiplier = 1f;
			}
			
			labelTotal.setText(WbUtility.getMoneyString(revenues * multiplier));
			labelSubmissionBonusAmount.setText ("x " + multiplier.ToString ("F2"));
		}

	}

	/// <summary>
	/// Runs before each init and when the screen is disabled, so rows and textures never pile up
	/// across views.
	/// </summary>
	private void clearScreen() {
		this.clearBuildingTexture ();
		this.clearSubMissionList ();
	}

	/// <summary>
	/// Same steps as the selection screen, but the pixel-perfect size is scaled to 0.4, so a
	/// 500-pixel image shows at 200.
	/// </summary>
	private void changeBuildingTexture(string texturePath) {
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

	private void clearSubMissionList() {
		if(taskInfoList != null) {
			foreach(WbUITaskInfo wbInfo in taskInfoList) {
				Destroy(wbInfo.gameObject);
			}
			taskInfoList.Clear();
			dragPanel.ResetPosition();
		}
	}

	/// <summary>
	/// Passes the sub-mission's abort method to closeTablet rather than calling it here;
	/// restartSubMission does the same with restart.
	/// </summary>
	public void skipSubMission(WbSubMission subMission) {
		WbGUIManager.instance.closeTablet(subMission.abortSubMission);
	}

	public void restartSubMission(WbSubMission subMission) {
		WbGUIManager.instance.closeTablet(subMission.restartSubMission);
	}

	private void initAbortMission() {
		WbGUIManager.instance.closeTablet (abortMission);
	}

	/// <summary>
	/// Callback that initAbortMission passes to closeTablet once the player has confirmed.
	/// </summary>
	private void abortMission() {
		WbMissionGenerator.instance.currentMission.finishMission (true, true);
	}
	
	/// <summary>
	/// Starts the offered mission using both its data and the generated offer, then shows the
	/// tablet.
	/// </summary>
	private void onAcceptContract(GameObject go) {
		WbMissionGenerator.instance.startMission (currentMissionData, currentGeneratedMission);
		
		WbGUIManager.instance.showTablet ();
	}

	/// <summary>
	/// Asks for confirmation only when a mission is running; confirming goes through
	/// initAbortMission.
	/// </summary>
	private void onAbortContract(GameObject go) {
		if (WbMissionGenerator.instance.currentMission != null) {
			WbDialogueManager.showConfirmWindow ("abortMission", "abortMissionConfirmText", initAbortMission, null);
		}
	}
}
