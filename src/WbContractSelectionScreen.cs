/*
 * Shows generated missions as a horizontal strip of contract cards, with one card and one index
 * dot per mission. The dot of the centred card is highlighted. The selected page is derived from
 * selectionSubPanel's clip range, stored in currentSelectionIndex when the screen is disabled and
 * restored by updateScreen. Dragging refreshes the dots through onPositionUpdated. Regenerating or
 * unlocking missions rebuilds the whole strip.
 */
using System.Collections.Generic;

using UnityEngine;

public class WbContractSelectionScreen : WbScreen {

	#region UIVariables

	public WbContractDetailsScreen contractDetailsScreen;
	
	public UIButton buttonGenerateMissions;
	
	public UIGrid selectionGridAnchor;
	public UIPanel selectionSubPanel;
	public UIDraggablePanel selectionDragPanel;

	public Transform indexFrame;
	public UIGrid indexGridAnchor;
	public UISprite spriteIndexPoint;
	/// <summary>
	/// Starts null; clearContractInfoList creates it, so updateScreen must clear before adding
	/// dots.
	/// </summary>
	private List<UISprite> indexPointList;

	public WbUILabel labelScreenHeader;

	public WbUIContractInfo contractInfoPrefab;
	private List<WbUIContractInfo> contractInfoList;
	
	#endregion
	
	#region Variables
	
	private WbMissionData unlockMissionData;
	
	private int	currentSelectionIndex;
	
	#endregion
	
	#region Init
	
	public override void initScreen() {
		UIEventListener.Get(buttonGenerateMissions.gameObject).onClick += 	onGenerateNewMissions;
		
		selectionDragPanel.onPositionUpdated += setIndexPoints;
	}

	#endregion

	#region Event Handler
	
	public override void enableScreen() {
		updateScreen();
	}
	
	public override void disableScreen() {
		// The page is read before the cards are destroyed so the next updateScreen can reopen at
		// it.
		currentSelectionIndex = getSelectedContractIndex();
		
		clearContractInfoList();
	}

	public override void onTabletClose() {
		if(gameObject.activeSelf) {
			clearContractInfoList();
		}		
	}

	#endregion

	#region Display

	public override void updateScreen() {
		clearContractInfoList();
		List<WbGeneratedMission> generatedMissions = WbMissionGenerator.instance.getGeneratedMissions();
		
		// Selection priority: the remembered page, then the running mission's card, then the first
		// New card, which overrides both. Example: remembered 3, running mission at 1, first New
		// at 4 gives 4.
		if(WbMissionGenerator.instance.currentMission != null && WbMissionGenerator.instance.currentMission.generatedMission != null) {
			currentSelectionIndex = generatedMissions.IndexOf(WbMissionGenerator.instance.currentMission.generatedMission);
		}

		UISprite script;
		WbUIContractInfo info;
		int listCount = 0;

		bool newNotDisplayed = false;

		foreach(WbGeneratedMission generatedMission in generatedMissions) {
			script = Instantiate(spriteIndexPoint) as UISprite;
			script.gameObject.SetActive(true);
			script.transform.parent = indexGridAnchor.transform;
			script.transform.localScale = new Vector2(10,10);
			script.transform.localPosition = new Vector3(listCount * indexGridAnchor.cellWidth, 0, 0);
			indexPointList.Add(script);

			info = Instantiate(contractInfoPrefab) as WbUIContractInfo;
			info.gameObject.SetActive(true);
			info.transform.parent = selectionGridAnchor.transform;
			info.transform.localScale = Vector3.one;
			info.transform.localPosition = new Vector3(listCount * selectionGridAnchor.cellWidth, 0, 0);

			if(generatedMission.missionAvailabilty == WbGeneratedMissionAvailability.New && !newNotDisplayed) {
				currentSelectionIndex = listCount;
				newNotDisplayed = true;
			}
			
			info.initContractInfo(generatedMission);
			contractInfoList.Add(info);

			listCount++;
		}

		// A remembered index outside the list falls back to the first page; an empty list marks no dot.
		if(currentSelectionIndex < 0 || currentSelectionIndex >= listCount) {
			currentSelectionIndex = 0;
		}
		if(listCount > 0) {
			indexPointList[currentSelectionIndex].transform.localScale = new Vector2(14, 14);
			indexPointList[currentSelectionIndex].color = WbGUIManager.getColorYellow();
		}

		// Centres the dot row. Example: 5 dots 20 units apart move the frame to x -40, putting the
		// middle dot at 0.
		indexFrame.localPosition = new Vector3(-((listCount-1) * indexGridAnchor.cellWidth) * 0.5f, 0, 0);

		// Offset and clip range move together by whole cells. Example: page 2 with cellWidth 400
		// gives x -800 and clip x 800.
		selectionSubPanel.transform.localPosition = new Vector3(-currentSelectionIndex * selectionGridAnchor.cellWidth, 0, selectionSubPanel.transform.localPosition.z);
		selectionSubPanel.clipRange = new Vector4(currentSelectionIndex * selectionGridAnchor.cellWidth, selectionSubPanel.clipRange.y, selectionSubPanel.clipRange.z, selectionSubPanel.clipRange.w);
	}
	
	/// <summary>
	/// Cards and dots are cleared together so both lists hold one entry per generated mission,
	/// which the index lookup in updateScreen relies on.
	/// </summary>
	private void clearContractInfoList() {
		if(contractInfoList != null) {
			foreach(WbUIContractInfo info in contractInfoList) {
				if(info != null) {
					Destroy(info.gameObject);
				}
			}
			
			contractInfoList.Clear();
		} else {
			contractInfoList = new List<WbUIContractInfo>();
		}

		clearIndexPoints();
	}

	private void clearIndexPoints() {
		if(indexPointList != null) {
			foreach(UISprite script in indexPointList) {
				if(script != null) {
					Destroy(script.gameObject);
				}
			}

			indexPointList.Clear();
		} else {
			indexPointList = new List<UISprite>();
		}
	}

	/// <summary>
	/// Runs on every drag update. The dot at the centred page turns yellow at size 14; the others
	/// become half-transparent black at 10.
	/// </summary>
	private void setIndexPoints() {
		int selected = getSelectedContractIndex();;

		foreach(UISprite sprite in indexPointList) {
			if(selected == indexPointList.IndexOf(sprite)) {
				sprite.color = WbGUIManager.getColorYellow();
				sprite.transform.localScale = new Vector2(14, 14);
			} else {
				sprite.color = new Color(0,0,0,0.5f);
				sprite.transform.localScale = new Vector2(10, 10);
			}
		}
	}

	/// <summary>
	/// Rounds the clip offset to the nearest page by integer division. Example: cellWidth 400 and
	/// clip x 650 give (650 + 200) / 400 = 2, while 590 gives 1.
	/// </summary>
	public int getSelectedContractIndex() {
		return ((int) selectionSubPanel.clipRange.x + (int) (selectionGridAnchor.cellWidth * 0.5f)) / (int) (selectionGridAnchor.cellWidth);
	}

	#endregion
	
	#region EventHandler
	
	public void showContractDetails	(WbGeneratedMission generatedMission) {
		gameObject.SetActive(false);
		contractDetailsScreen.gameObject.SetActive(true);
		contractDetailsScreen.initContractDetails(generatedMission);
	}

	public void showContractDetails	(WbMission mission) {
		gameObject.SetActive(false);
		contractDetailsScreen.gameObject.SetActive(true);
		contractDetailsScreen.initContractDetails(mission);
	}

	/// <summary>
	/// Reached only through the confirm dialog from onGenerateNewMissions.
	/// </summary>
	private void generateNewMissions() {
		WbMissionGenerator.instance.generateMissions(false, false);
		
		updateScreen();
	}

	/// <summary>
	/// Stores the mission that acceptMissionUnlock will charge for and open.
	/// </summary>
	public void initMissionUnlock(WbMissionData missionData) {
		unlockMissionData = missionData;
	}

	/// <summary>
	/// Expects initMissionUnlock to have stored a mission first; after cancelMissionUnlock the
	/// stored value is null.
	/// Takes the unlock cost; the generator's Update opens the locked card before the redraw.
	/// </summary>
	public void acceptMissionUnlock() {
		WbPlayerManager.addPlayerMoney(-unlockMissionData.getUnlockCost(), true, "unlockWithBribeConfirmHeader", false);
		unlockMissionData.availability = WbMissionAvailability.New;
		WbMissionGenerator.instance.Update();

		updateScreen();
	}

	public void cancelMissionUnlock() {
		unlockMissionData = null;
	}
	
	#endregion
	
	#region UIEvent
	
	private void onGenerateNewMissions(GameObject go) {
		WbDialogueManager.showConfirmWindow("generateNewMissionsConfirmHeader", "generateNewMissionsConfirmText", generateNewMissions);
	}
	
	#endregion
}
