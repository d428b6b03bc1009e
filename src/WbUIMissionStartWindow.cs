/*
 * Modal window shown at mission start. Opening it flags a dialogue window as open, hides other
 * panels and pauses the game unless it is already paused. Closing reverses these steps, fires
 * "startWindowEnded" and destroys the window object. initWindow fills the headline, step counter
 * and dialogue text from a WbMissionStartWindowData and instantiates one row per item, stacked
 * downward.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbUIMissionStartWindow : WbUIWindow
{
	public UISprite spriteMissionIcon;
	public WbUILabel labelSubMissionHeadline;
	public WbUILabel labelMissionHeadline;
	public WbUILabel labelMissionStep;
	public WbUILabel labelDialogueText;
	public WbUIMissionStartWindowItem prefabMissionItem;
	public UIButton buttonCloseWindow;
	public Transform missionItemAnchor;
	public Transform subPanelTransform;
	private List<WbUIMissionStartWindowItem> missionVisualItems = new List<WbUIMissionStartWindowItem>();
	/// <summary>
	/// Records whether this window did the pausing, so closing unpauses only a game it paused
	/// itself and keeps an earlier pause.
	/// </summary>
	private bool pausedGame;
	private bool initialized;
	private WbMissionStartWindowData currentMissionData;

	public override void openWindow()
	{
		WbDialogueManager.setDialogueWindowOpen(true);
		WbGUIManager.hidePanels(true, false);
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
		if (WbAdministration.gamePaused && pausedGame) {
			WbAdministration.setGamePaused(false, true);
		}
		WbEventManager.fireEvent("startWindowEnded", new WbEventParameter());
		WbDialogueManager.setDialogueWindowOpen(false);
		WbGUIManager.hidePanels(false, false);
		if (gameObject != null) {
			Destroy(gameObject);
		}
	}

	public void initWindow(WbMissionStartWindowData missionData)
	{
		UIEventListener.Get(buttonCloseWindow.gameObject).onClick += onCloseWindow;
		currentMissionData = missionData;
		labelDialogueText.setText(WbTextManager.getText(missionData.dialogueText, false));
		// Construction and Hero missions show the step counter, for example "subMission: 2 / 5"; the
		// headline itself is used untranslated.
		if (missionData.missionType == WbMissionType.Construction || missionData.missionType == WbMissionType.Hero) {
			labelMissionHeadline.setText(missionData.missionHeadline);
			labelSubMissionHeadline.setText(WbTextManager.getText(missionData.subMissionHeadline, false));
			labelMissionStep.gameObject.SetActive(true);
			labelMissionStep.setText(WbTextManager.getText("subMission", false)+ ": " + missionData.currentMissionStep + " / " + missionData.maxMissionStep);
		}
		else {
			// Without a sub headline, the main headline goes into the sub headline label and the
			// main label is blanked.
			if (missionData.subMissionHeadline != null && missionData.subMissionHeadline != string.Empty) {
				labelSubMissionHeadline.setText(WbTextManager.getText(missionData.subMissionHeadline, false));
				labelMissionHeadline.setText(missionData.missionHeadline);
			}
			else {
				labelSubMissionHeadline.setText(missionData.missionHeadline);
				labelMissionHeadline.setText(string.Empty);
			}
			labelMissionStep.gameObject.SetActive(false);
		}
		int itemIndex = 0;
		WbUIMissionStartWindowItem missionItem;
		foreach (WbMissionStartWindowItemData itemData in missionData.missionItems) {
			missionItem = Instantiate(prefabMissionItem) as WbUIMissionStartWindowItem;
			// Setting the parent keeps world scale, so local scale is reset to one to size the row
			// relative to the anchor.
			missionItem.transform.parent = missionItemAnchor;
			missionItem.transform.localScale = Vector3.one;
			// Rows sit 80 units apart going down: index 0 at y 0, 1 at -80, 2 at -160.
			missionItem.transform.localPosition = new Vector3(0f, itemIndex * -80f, 0f);
			itemIndex++;
			missionItem.gameObject.SetActive(true);
			missionItem.init(itemData);
			missionVisualItems.Add(missionItem);
		}
	}

	/// <summary>
	/// Destroys all item rows, starts an empty list and returns the sub panel to x and y zero while
	/// keeping its z.
	/// </summary>
	private void clearMissionStartWindow()
	{
		if (missionVisualItems != null) {
			foreach (WbUIMissionStartWindowItem visualItem in missionVisualItems) {
				Destroy(visualItem.gameObject);
			}
			missionVisualItems = new List<WbUIMissionStartWindowItem>();
			subPanelTransform.localPosition = new Vector3(0f, 0f, subPanelTransform.localPosition.z);
		}
	}

	/// <summary>
	/// go defaults to null so the method works both as a click listener and as a direct call.
	/// </summary>
	public void onCloseWindow(GameObject go = null)
	{
		closeWindow();
	}
}

/// <summary>
/// Content for the start window; strings default to empty rather than null, and the step fields are
/// shown only for Construction and Hero missions.
/// </summary>
public class WbMissionStartWindowData
{
	public WbMissionType missionType;
	public string missionHeadline = string.Empty;
	public string subMissionHeadline = string.Empty;
	public string dialogueText = string.Empty;
	public List<WbMissionStartWindowItemData> missionItems = new List<WbMissionStartWindowItemData>();
	public int currentMissionStep;
	public int maxMissionStep;
}

/// <summary>
/// Content of one row: a map marker type defaulting to Mission, its text and two action sprite
/// names.
/// </summary>
public class WbMissionStartWindowItemData
{
	public WbMapMarkerType itemMarkerType = WbMapMarkerType.Mission;
	public string itemText = string.Empty;
	public string spriteNameActionA = string.Empty;
	public string spriteNameActionB = string.Empty;
}
