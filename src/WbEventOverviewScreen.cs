/*
 * Event counterpart of the contract overview. enableScreen clears spawned rows, then shows either
 * the running mission's displayed sub-missions and revenue, or every available Event mission.
 * Picking an entry passes it to eventDetailsScreen through selectMission, which does nothing while
 * a mission runs. Aborting goes through a confirm dialog, then closeTablet, then finishMission on
 * the current mission.
 */
using System.Collections.Generic;

using UnityEngine;

public class WbEventOverviewScreen : WbScreen {

	#region UIVariables

	public WbEventDetailsScreen eventDetailsScreen;

	public GameObject groupSelectEvent;
	public GameObject groupActiveEvent;

	public WbUIEventTaskVisualization taskVisualizationPrefab;
	public UIPanel subPanel;
	public Transform taskParent;
	
	public WbUILabel labelEventHeadline;
	public WbUILabel labelEventDescription;

	public WbUILabel labelTotal;

	public UISprite spriteEventTypeIcon;

	public UIButton buttonAbortEvent;

	public WbUIEventMissionVisualization eventVisualizationPrefab;

	public UIPanel subPanelTutorials;
	public Transform tutorialMissionParent;

	public UIPanel subPanelEvents;
	public Transform eventMissionParent;

	#endregion
	
	#region Variables
	
	private List<WbUIEventTaskVisualization> 	taskVisualList = new List<WbUIEventTaskVisualization>();
	private List<WbUIEventMissionVisualization>	eventVisualList = new List<WbUIEventMissionVisualization>();

	#endregion

	#region Init

	public override void initScreen() {
		UIEventListener.Get(buttonAbortEvent.gameObject).onClick += 	onAbortEvent;
	}
	
	/// <summary>
	/// Rebuilds on every enable; clearing first keeps rows from stacking, and only one of the two
	/// groups is left active.
	/// </summary>
	public override void enableScreen() {
		clearScreen();

		if(WbMissionGenerator.instance.currentMission != null) {
			groupActiveEvent.gameObject.SetActive(true);
			groupSelectEvent.gameObject.SetActive(false);

			initEventDetails(WbMissionGenerator.instance.currentMission);
		} else {
			groupActiveEvent.gameObject.SetActive(false);
			groupSelectEvent.gameObject.SetActive(true);

			initEventMissionSelection();
		}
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

	/// <summary>
	/// Only sub-missions with displaySubMission get a row, and init receives the row number, so
	/// hidden ones shift later rows up. Example: with the second of three hidden, rows at y 0 and
	/// -60 receive 0 and 1.
	/// </summary>
	public void initEventDetails(WbMission mission) {
		labelEventHeadline.setText(mission.getMissionHeadline());
		labelEventDescription.setText(WbTextManager.getText(mission.description));
		if(mission.type == WbMissionType.Event) {
			spriteEventTypeIcon.spriteName = "TabletIconsBig01_Events";
		} else {
			spriteEventTypeIcon.spriteName = "TabletContractIcons01_Tutorial";
		}
		spriteEventTypeIcon.MakePixelPerfect();

		updateMissionBreakdown(mission);

		WbUIEventTaskVisualization taskVisual;
		int listCount = 0;
		
		foreach(WbSubMission subMission in mission.subMissions) {
			if(subMission.displaySubMission) {
				taskVisual = Instantiate(taskVisualizationPrefab) as WbUIEventTaskVisualization;
				taskVisual.transform.parent = taskParent;
				taskVisual.transform.localScale = Vector3.one;
				taskVisual.transform.localPosition = new Vector3(0, -1 * 60 * listCount, 0);
				taskVisual.gameObject.SetActive(true);
				taskVisual.init(subMission, listCount, this);
				
				taskVisualList.Add(taskVisual);
				listCount++;
			}
		}
	}

	/// <summary>
	/// Every available Event mission gets a row, with no further filter. listCount rises after the
	/// position is set, so entries sit at y 0, -112, -224 in list order.
	/// </summary>
	private void initEventMissionSelection() {
		WbUIEventMissionVisualization missionVisual;
		int listCount = 0;

		List<WbMissionData> availableMissionList = WbMissionGenerator.instance.getAvailableMissions(WbMissionType.Event);

		foreach(WbMissionData missionData in availableMissionList) {
			missionVisual = Instantiate(eventVisualizationPrefab) as WbUIEventMissionVisualization;
			missionVisual.transform.parent = eventMissionParent;
			missionVisual.transform.localPosition = new Vector3(0, -1 * 112 * listCount, 0);
			listCount++;
			missionVisual.transform.localScale = Vector3.one;
			missionVisual.gameObject.SetActive(true);
			missionVisual.init(missionData, this);
			
			eventVisualList.Add(missionVisual);
		}
	}

	/// <summary>
	/// The total here is plain revenue, with no bonus multiplier.
	/// </summary>
	private void updateMissionBreakdown(WbMission mission) {
		labelTotal.setText(WbUtility.getMoneyString(mission.getRevenueAmount()));
	}



	#endregion
	
	#region WbDisplay
	
	public void clearScreen() {
	
		clearEventTaskList();
		clearEventMissionsList();
	}
	
	/// <summary>
	/// Destroyed rows read as null in Unity, hence the check. The panel then returns to x 0, y 0
	/// with its z kept.
	/// </summary>
	private void clearEventTaskList() {
		if(taskVisualList != null) {
			foreach(WbUIEventTaskVisualization taskVisual in taskVisualList) {
				if(taskVisual != null) {
					Destroy(taskVisual.gameObject);
				}
			}
			
			taskVisualList.Clear();
			
			subPanel.transform.localPosition = new Vector3(0,0,subPanel.transform.localPosition.z);
		} else {
			taskVisualList = new List<WbUIEventTaskVisualization>();
		}
	}
	
	/// <summary>
	/// After the rows are destroyed, both selection panels return to their origin.
	/// </summary>
	private void clearEventMissionsList() {
		if(eventVisualList != null) {
			foreach(WbUIEventMissionVisualization missionVisual in eventVisualList) {
				if(missionVisual != null) {
					Destroy(missionVisual.gameObject);
				}
			}
			
			eventVisualList.Clear();
			
			subPanelEvents.transform.localPosition = new Vector3(0,0, subPanelEvents.transform.localPosition.z);
			subPanelTutorials.transform.localPosition = new Vector3(0,0, subPanelTutorials.transform.localPosition.z);
		} else {
			eventVisualList = new List<WbUIEventMissionVisualization>();
		}
	}
	
	#endregion

	#region EventHandler
	
	public void restartSubMission(WbSubMission subMission) {
		WbGUIManager.instance.closeTablet(subMission.restartSubMission);
	}
	
	/// <summary>
	/// Called by the confirm dialog. abortEvent runs as the closeTablet callback and finishes the
	/// current mission with both flags true.
	/// </summary>
	private void initAbortEvent() {
		WbGUIManager.instance.closeTablet(abortEvent);
	}
	
	private void abortEvent() {
		WbMissionGenerator.instance.currentMission.finishMission(true, true);
	}

	/// <summary>
	/// Ignored for a null entry or while a mission runs; the details screen is activated before
	/// initContractDetails fills it.
	/// </summary>
	public void selectMission(WbMissionData missionData) {
		if(missionData != null && WbMissionGenerator.instance.currentMission == null) {
			gameObject.SetActive(false);
			eventDetailsScreen.gameObject.SetActive(true);
			eventDetailsScreen.initContractDetails(missionData);
		}
	}
	
	#endregion

	#region UIEvent

	/// <summary>
	/// No dialog appears when no mission is running.
	/// </summary>
	private void onAbortEvent(GameObject go) {
		if(WbMissionGenerator.instance.currentMission != null) {
			WbDialogueManager.showConfirmWindow("abortMission", "abortMissionConfirmText", initAbortEvent);
		}
	}

	#endregion
}
