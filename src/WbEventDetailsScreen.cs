/*
 * Shows one event or tutorial mission before it starts: its displayable sub-missions and their
 * summed profit. The accept button starts the mission. The screen is filled only through
 * initContractDetails, which the event overview calls after activating it, so enableScreen does
 * nothing. Closing the tablet while this screen is open switches back to the overview.
 */
using System.Collections.Generic;

using UnityEngine;

public class WbEventDetailsScreen : WbScreen {
	
	#region UIVariables

	public WbEventOverviewScreen eventsOverviewScreen;
	
	public WbUILabel labelEventHeadline;
	public WbUILabel labelEventDescription;
	public WbUILabel labelTotal;
	public UISprite spriteEventTypeIcon;
	public UIButton buttonAcceptEvent;
	
	public UIPanel subPanel;
	public Transform subMissionParent;
	public WbUIEventSubMissionVisualization subMissionVisualPrefab;
	
	#endregion
	
	#region Variables

	private WbMissionData currentMissionData;

	private List<WbUIEventSubMissionVisualization>	subMissionVisualList = new List<WbUIEventSubMissionVisualization>();
	
	#endregion

	#region Init

	public override void initScreen() {
		UIEventListener.Get(buttonAcceptEvent.gameObject).onClick += 	onAcceptEvent;
	}
	
	public override void enableScreen() {
	}
	
	public override void disableScreen() {
		clearSubMissionList();
	}

	#endregion

	#region Event Handler

	/// <summary>
	/// Leaves the overview as the active screen instead of this detail view.
	/// </summary>
	public override void onTabletClose() {
		if(gameObject.activeSelf) {
			clearSubMissionList();

			eventsOverviewScreen.gameObject.SetActive(true);
			gameObject.SetActive(false);
		}
	}

	#endregion

	#region Display

	public void initContractDetails(WbMissionData missionData) {
		currentMissionData = missionData;
		
		labelEventHeadline.setText(WbTextManager.getText(currentMissionData.getHeadline()));
		labelEventDescription.setText(WbTextManager.getText(currentMissionData.getDescription()));
		// Event missions get the events icon; every other type gets the tutorial icon.
		if(missionData.missionType == WbMissionType.Event) {
			spriteEventTypeIcon.spriteName = "TabletIconsBig01_Events";
		} else {
			spriteEventTypeIcon.spriteName = "TabletContractIcons01_Tutorial";
		}
		spriteEventTypeIcon.MakePixelPerfect();

		clearSubMissionList();

		WbUIEventSubMissionVisualization subMissionVisual;
		int listCount = 0;
		
		foreach(WbSubMissionData subMissionData in currentMissionData.subMissions) {
			// Each displayed sub-mission is flagged active here, and updateEventBreakdown sums the
			// flagged ones. Hidden sub-missions keep their flag, so they count only if it was
			// already set. Rows are spaced 44 units apart.
			if(subMissionData.displaySubMission) {
				subMissionData.activateSubMission = true;
				subMissionVisual = Instantiate(subMissionVisualPrefab) as WbUIEventSubMissionVisualization;
				subMissionVisual.transform.parent = subMissionParent;
				subMissionVisual.transform.localScale = Vector3.one;
				subMissionVisual.transform.localPosition = new Vector3(0, -1 * 44 * listCount, 0);
				subMissionVisual.gameObject.SetActive(true);
				subMissionVisual.init(subMissionData, listCount);

				subMissionVisualList.Add(subMissionVisual);
				listCount++;
			}
		}

		updateEventBreakdown();
	}

	/// <summary>
	/// Example: two active sub-missions with profits 300 and 200 show 500.
	/// </summary>
	private void updateEventBreakdown() {
		int total = 0;

		foreach(WbSubMissionData subMissionData in currentMissionData.subMissions) {
			if(subMissionData.activateSubMission) {
				total += subMissionData.getProfit();
			}
		}

		labelTotal.setText(WbUtility.getMoneyString(total));
	}

	#endregion
	
	#region WbDisplay

	private void clearSubMissionList() {
		if(subMissionVisualList != null) {
			foreach(WbUIEventSubMissionVisualization subMissionVisual in subMissionVisualList) {
				Destroy(subMissionVisual.gameObject);
			}
			
			subMissionVisualList.Clear();
			
			subPanel.transform.localPosition = new Vector3(0,0,subPanel.transform.localPosition.z);
		} else {
			subMissionVisualList = new List<WbUIEventSubMissionVisualization>();
		}
	}

	#endregion

	#region EventHandler
	
	/// <summary>
	/// Relies on initContractDetails having stored currentMissionData first.
	/// </summary>
	public void onAcceptEvent(GameObject go) {
		WbMissionGenerator.instance.startMission(currentMissionData, null);
		
		WbGUIManager.instance.showTablet(null);
	}

	#endregion
}
