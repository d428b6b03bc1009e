/*
 * Fills one row of the mission start window. init picks the minimap icon for the item's marker
 * type, falling back to a template sprite for any other type. It then sets the localized item text
 * and shows up to two action sprites. Each sprite is set to pixel-perfect size and then scaled to
 * half.
 */
using UnityEngine;

public class WbUIMissionStartWindowItem : MonoBehaviour {

	public UISprite spriteMarkerIcon;
	public WbUILabel labelItemText;
	public GameObject missionActionA;
	public GameObject missionActionB;
	public UISprite spriteMissionActionA;
	public UISprite spriteMissionActionB;

	public void init (WbMissionStartWindowItemData itemData) {
		if (itemData.itemMarkerType == WbMapMarkerType.Harbour) {
			spriteMarkerIcon.spriteName = "HudMinimapMarker01_Harbour";
		} else if (itemData.itemMarkerType == WbMapMarkerType.Homebase) {
			spriteMarkerIcon.spriteName = "HudMinimapMarker01_Homebase";
		} else if (itemData.itemMarkerType == WbMapMarkerType.IronFoundry) {
			spriteMarkerIcon.spriteName = "HudMinimapMarker01_IronFoundry";
		} else if (itemData.itemMarkerType == WbMapMarkerType.MaterialsTrader) {
			spriteMarkerIcon.spriteName = "HudMinimapMarker01_MaterialsTrader";
		} else if (itemData.itemMarkerType == WbMapMarkerType.Mission) {
			spriteMarkerIcon.spriteName = "HudMinimapMarker01_Mission";
		} else if (itemData.itemMarkerType == WbMapMarkerType.Sandbox) {
			spriteMarkerIcon.spriteName = "HudMinimapMarker01_Sandbox";
		} else if (itemData.itemMarkerType == WbMapMarkerType.Sawmill) {
			spriteMarkerIcon.spriteName = "HudMinimapMarker01_Sawmill";
		} else if (itemData.itemMarkerType == WbMapMarkerType.CurrentMissionTarget) {
			// The current mission target uses the event icon.
			spriteMarkerIcon.spriteName = "HudMinimapMarker01_Event";
		} else {
			spriteMarkerIcon.spriteName = "HudMinimapMarker01_Template";
		}
		// The halving comes after MakePixelPerfect, so it applies to the size that call sets.
		spriteMarkerIcon.MakePixelPerfect ();
		spriteMarkerIcon.transform.localScale *= 0.5f;
		labelItemText.setText (WbTextManager.getText (itemData.itemText, false));
		// An empty action sprite name hides that action slot. The check compares against
		// string.Empty, so a null name counts as present and is assigned as the sprite name.
		if (itemData.spriteNameActionA != string.Empty) {
			missionActionA.SetActive (true);
			spriteMissionActionA.spriteName = itemData.spriteNameActionA;
			spriteMissionActionA.MakePixelPerfect ();
			spriteMissionActionA.transform.localScale *= 0.5f;
		} else {
			missionActionA.SetActive (false);
		}
		// Slot B follows the same rules as slot A, independently of it.
		if (itemData.spriteNameActionB != string.Empty) {
			missionActionB.SetActive (true);
			spriteMissionActionB.spriteName = itemData.spriteNameActionB;
			spriteMissionActionB.MakePixelPerfect ();
			spriteMissionActionB.transform.localScale *= 0.5f;
		} else {
			missionActionB.SetActive (false);
		}
	}

}
