/*
 * Acts as a clickable district button on the mission map. init runs once: it finds the district by
 * mapDistrictId, keeps the owning map screen and wires the click handler. updateDistrict sets the
 * icon and background tint from the district's unlock state. A click shows a popup while a mission
 * is running, and otherwise asks the screen to show this district's info.
 */
using UnityEngine;

public class WbUIMapDistrictButton : MonoBehaviour {

	public string mapDistrictId = "mapDistrict00";
	public UISprite spriteDistrictBackground;
	public WbUIButton wbButtonSelectDistrict;

	private WbBuilderMissionMapScreen builderMissionMap;
	private WbMapDistrict mapDistrict;
	private bool initialized = false;

	public void init (WbBuilderMissionMapScreen builderMissionMap) {
		// Returning early keeps a second init from adding another onClick handler.
		if (initialized) return;
		this.mapDistrict = WbMapManager.getMapDistrict (mapDistrictId);
		this.builderMissionMap = builderMissionMap;
		UIEventListener.Get (wbButtonSelectDistrict.getListenerGO ()).onClick += onSelectDistrict;
		initialized = true;
	}
	
	public void updateDistrict () {
		// mapDistrict is only set in init, so init must be called before this.
		if (mapDistrict.isUnlocked) {
			wbButtonSelectDistrict.setIconSprite ("HudIconsSmall02_ZoomIn", 0.5f);
			spriteDistrictBackground.color = WbGUIManager.getColorLightGreen ();
		} else {
			wbButtonSelectDistrict.setIconSprite ("HudIconsSmall02_Money", 0.5f);
			spriteDistrictBackground.color = Color.white;
		}
	}

	private void onSelectDistrict (GameObject go) {
		if (WbMissionGenerator.instance.currentMission != null) {
			WbDialogueManager.showPopupWindow (
				"completeCurrentMissionFirstHeader",
				"completeCurrentMissionFirstText",
				true,
				false,
				false
			);
		} else {
			builderMissionMap.showMapDistrictInfo (mapDistrict);
		}
	}

}
