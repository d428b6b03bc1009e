/*
 * Lets the player browse the builder missions available for a construction site, preview each
 * building, pick roof and wall colours, and pass the choice on to the details screen.
 * initBuilderSelection(site) fetches the mission list from the mission generator and shows the
 * first entry. The previous and next buttons move the index with wraparound and reload the labels
 * and preview. Colour choices are kept in two Color fields and mirrored on swatch sprites, and
 * they are written to the construction site only when selectBuilding goes through. The preview
 * texture is loaded from Resources and unloaded when it is replaced, when the screen is disabled,
 * or when the tablet closes with this screen active.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbBuilderMissionSelectionScreen : WbScreen {

	public WbBuilderMissionDetailsScreen builderDetailsScreen;

	public UIButton buttonPreviousBuilding;

	public UIButton buttonNextBuilding;

	public GameObject buttonOpenColorPicker;

	public UIButton buttonSelectBuilding;
	
	public UIPanel texturePanel;

	public UITexture textureBuildingRendering;

	public WbUIColorPicker colorPicker;

	public WbUILabel labelHeadline;
	public WbUILabel labelAvailableSubMissions;
	public UISprite spriteRoofColor;

	public Color selectedRoofColor;

	public UISprite spriteWallColor;

	public Color selectedWallColor;

	/// <summary>
	/// Missions offered for the current site's type, filled by initBuilderSelection(site) and read
	/// at missionIndex.
	/// </summary>
	private List<WbMissionData> availableMissions;
	private int missionIndex;

	private WbConstructionSite currentConstructionSite;
	private WbMissionData currentMissionData;

	public override void initScreen () {
		UIEventListener.Get(buttonPreviousBuilding.gameObject).onClick += onPreviousBuilding;
		UIEventListener.Get(buttonNextBuilding.gameObject).onClick += onNextBuilding;
		UIEventListener.Get(buttonOpenColorPicker).onClick += onOpenColorPicker;
		UIEventListener.Get(buttonSelectBuilding.gameObject).onClick += onSelectBuilding;
	}

	public override void enableScreen () {

	}

	public override void disableScreen () {
		clearBuildingTexture ();
	}

	/// <summary>
	/// Releases the preview texture only if this screen is active when the tablet closes.
	/// </summary>
	public override void onTabletClose () {
		if(gameObject.activeSelf) {
			this.clearBuildingTexture ();
		}
	}
	
	/// <summary>
	/// Starts a fresh selection for a site. It resets the colour choices to what the swatch sprites
	/// currently show, hides the picker and shows the first mission.
	/// </summary>
	public void initBuilderSelection(WbConstructionSite constructionSite) {
		selectedRoofColor = spriteRoofColor.color;
		selectedWallColor = spriteWallColor.color;

		closeColorPicker ();

		this.currentConstructionSite = constructionSite;

		availableMissions = WbMissionGenerator.instance.getAvailableMissions (WbMissionType.Builder, currentConstructionSite.type);

		missionIndex = 0;
		this.loadBuildingData (availableMissions [missionIndex]);
	}

	/// <summary>
	/// Re-entry overload that shows the mission at the remembered index again, if an earlier call
	/// left a site and a non-empty list. Otherwise it falls back to the builder mission map screen.
	/// </summary>
	public void initBuilderSelection() {
		if(currentConstructionSite != null && availableMissions != null && availableMissions.Count > 0) {
			closeColorPicker ();

			this.loadBuildingData (availableMissions [missionIndex]);
		}
		else {
			WbUITabletController.openScreen(WbScreenType.BuilderMissionMap);
		}
	}

	/// <summary>
	/// Stores the mission for selectBuilding, then refreshes the headline and the counter of
	/// available sub-missions over the total, for example "availableSubMissions: 2 / 5".
	/// </summary>
	public void loadBuildingData(WbMissionData missionData) {
		this.currentMissionData = missionData;

		labelHeadline.setText (WbTextManager.getText (missionData.getHeadline (), false));
		labelAvailableSubMissions.setText (WbTextManager.getText ("availableSubMissions",false) + ": " + missionData.getAvailableSubMissionCount () + " / " + missionData.subMissions.Count);

		changeBuildingTexture (missionData.getPreviewImagePath ());
	}

	/// <summary>
	/// Shows a popup instead when a mission is already running or nothing is loaded. Otherwise it
	/// commits the chosen colours to the site before opening the details screen.
	/// </summary>
	public void selectBuilding() {
		if(WbMissionGenerator.instance.currentMission == null && currentMissionData != null) {
			currentConstructionSite.setColorRoof(selectedRoofColor);
			currentConstructionSite.setColorWalls(selectedWallColor);
			
			WbUITabletController.openBuilderMissionDetailsScreen(currentMissionData, currentConstructionSite);
		}
		else {
			WbDialogueManager.showPopupWindow("completeCurrentMissionFirstHeader", "completeCurrentMissionFirstText", true, false, false);
		}
	}

	/// <summary>
	/// The previous texture is unloaded first so a replaced preview does not stay loaded.
	/// MakePixelPerfect sizes the widget to the texture, and halving the scale then shows a 512x512
	/// image at 256x256.
	/// </summary>
	public void changeBuildingTexture(string texturePath) {
		clearBuildingTexture ();

		textureBuildingRendering.mainTexture = Resources.Load (texturePath) as Texture2D;
		textureBuildingRendering.MakePixelPerfect ();

		textureBuildingRendering.transform.localScale *= 0.5f;
	}

	/// <summary>
	/// Unloads the Resources asset and drops the reference, and does nothing when no texture is
	/// set.
	/// </summary>
	private void clearBuildingTexture() {
		if(textureBuildingRendering.mainTexture != null) {
			Resources.UnloadAsset(textureBuildingRendering.mainTexture);
			textureBuildingRendering.mainTexture = null;
		}
	}

	/// <summary>
	/// Updates both the stored choice and its swatch for the given element; any other element type
	/// is ignored.
	/// </summary>
	public void setBuildingColor(WbColorPickerElementType eleType,  Color newColor) {
		if(eleType == WbColorPickerElementType.Roof) {
			selectedRoofColor = newColor;
			spriteRoofColor.color = newColor;
		}
		else if (eleType == WbColorPickerElementType.Walls) {
			selectedWallColor = newColor;
			spriteWallColor.color = newColor;
		}
	}

	/// <summary>
	/// Shows the picker and hands it this screen; nothing happens when no picker is assigned.
	/// </summary>
	private void openColorPicker() {
		if(colorPicker != null) {
			colorPicker.gameObject.SetActive (true);
			colorPicker.init(this);
		}
	}
	
	public void closeColorPicker() {
		colorPicker.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Wraps from the first mission to the last: index 0 with 4 missions becomes 3.
	/// </summary>
	private void onPreviousBuilding(GameObject go) {
		missionIndex --;
		if(missionIndex < 0) {
			missionIndex = availableMissions.Count - 1;
		}
		this.loadBuildingData (availableMissions [missionIndex]);
	}
	
	/// <summary>
	/// Wraps past the last mission back to the first: index 3 with 4 missions becomes 0.
	/// </summary>
	private void onNextBuilding(GameObject go) {
		missionIndex ++;
		if(missionIndex >= availableMissions.Count) {
			missionIndex = 0;
		}
		this.loadBuildingData (availableMissions[missionIndex]);
	}

	private void onOpenColorPicker(GameObject go) {
		openColorPicker ();
	}

	private void onSelectBuilding(GameObject go) {
		selectBuilding();
	}
}
