/*
 * Shows a top-down map on the tablet with a player marker and one button per unlocked, visible map
 * marker. initScreen derives a scale factor and an offset that convert world x and z into
 * map-local units. enableScreen rebuilds all marker buttons from WbMapManager. Disabling the
 * screen or closing the tablet hides the info window that showMarkerInfo opens over a selected
 * button. Marker buttons are tracked in activeMarkerList, which is emptied and refilled on each
 * enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbMapScreen : WbScreen {

	public Transform mapParent;
	public UISprite mapSprite;
	public UISprite spritePlayerLocation;

	// Map Marker
	public WbUIMarkerButton markerButtonPrefab;
	public WbUIMarkerInfoWindow markerInfoWindow;
	/// <summary>
	/// Maps each shown marker to its button; clearMarkerButtons destroys the buttons and empties
	/// it.
	/// </summary>
	public Dictionary<WbMapMarker, WbUIMarkerButton> activeMarkerList;
	float markerOffset;
	private float conversionFactor = 1f;

	public override void initScreen () {
		if(mapSprite != null && Terrain.activeTerrain != null) {
			activeMarkerList = new Dictionary<WbMapMarker, WbUIMarkerButton>();
			// The scale is map sprite width over terrain width; e.g. a 1000-wide sprite on a
			// 2000-unit terrain gives 0.5 map units per world unit. The offset is the x coordinate
			// of the terrain's centre.
			conversionFactor = mapSprite.transform.localScale.x / (Terrain.activeTerrain.terrainData.size.x);
			markerOffset = Terrain.activeTerrain.GetPosition().x + (Terrain.activeTerrain.terrainData.size.x * 0.5f);
		} else {
			activeMarkerList = new Dictionary<WbMapMarker, WbUIMarkerButton>();
			// Without a terrain, a fixed world width of 1500 and a zero offset are assumed;
			// mapSprite is still read here, so it must be assigned.
			conversionFactor = mapSprite.transform.localScale.x / 1500f;
			markerOffset = 0f;
		}
	}
	public override void enableScreen () {
		updateMapMarker();
	}
	public override void disableScreen () {
		hideMarkerInfo();
	}

	public override void onTabletClose () {
		hideMarkerInfo();
	}

	public void showMarkerInfo (WbUIMarkerButton markerButton) {
        // The window is moved to the button's local position before its info is filled in, and
        // activated only if it is not already active.
        markerInfoWindow.transform.localPosition = markerButton.transform.localPosition;
		if(!markerInfoWindow.gameObject.activeInHierarchy) {markerInfoWindow.gameObject.SetActive(true);}
		markerInfoWindow.setInfo(markerButton.mapMarker);
	}
	public void hideMarkerInfo () {
		markerInfoWindow.gameObject.SetActive(false);
	}

	public void clearMarkerButtons () {
		if(activeMarkerList == null) {
			activeMarkerList = new Dictionary<WbMapMarker, WbUIMarkerButton>();
		} else {
			foreach (WbUIMarkerButton markerButton in activeMarkerList.Values) {
                if (markerButton != null)
				    Destroy(markerButton.gameObject);
			}
			activeMarkerList.Clear();
		}
	}

	private void updateMapMarker () {
		float x;
		float y;

		// update player position marker
		if(spritePlayerLocation != null) {
			// Example: with factor 0.5 and offset 1000, a vehicle at world x 1200 lands at map x
			// 100; both coordinates are rounded to whole map units.
			x = (WbVehicleManager.instance.currentVehicle.transform.position.x - markerOffset) * conversionFactor;
			y = (WbVehicleManager.instance.currentVehicle.transform.position.z - markerOffset) * conversionFactor;
			spritePlayerLocation.transform.localPosition = new Vector3(Mathf.Round(x), Mathf.Round(y), 0f);
		}

		// update other marker
		clearMarkerButtons();

		WbUIMarkerButton markerButton;

		foreach (WbMapMarker mapMarker in WbMapManager.instance.getMapMarkers().Values) {
			// Locked or hidden markers get no button.
			if(!mapMarker.isUnlocked || !mapMarker.isVisible)
				continue;


			if(activeMarkerList.ContainsKey(mapMarker)) {
				markerButton = activeMarkerList[mapMarker];
			} else {
				markerButton = Instantiate(markerButtonPrefab) as WbUIMarkerButton;
				markerButton.transform.parent = mapParent;
				markerButton.transform.localScale = Vector3.one;
				activeMarkerList.Add(mapMarker, markerButton);
			}
			x = (mapMarker.transform.position.x - markerOffset) * conversionFactor;
			y = (mapMarker.transform.position.z - markerOffset) * conversionFactor;
			markerButton.transform.localPosition = new Vector3(Mathf.Round(x), Mathf.Round(y), 0f);
			markerButton.gameObject.SetActive(true);
			markerButton.init(mapMarker);

			// special icon for mission target
			if(mapMarker.markerType == WbMapMarkerType.CurrentMissionTarget) {
				markerButton.buttonIcon.spriteName = WbMapManager.instance.getMarkerSprite(mapMarker);
				markerButton.buttonIcon.color = WbGUIManager.getColorGreen();
				markerButton.buttonIcon.MakePixelPerfect();
				// MakePixelPerfect resets the icon to its sprite's native size, so halving
				// afterwards draws it at half native size; swapping the two calls would lose the
				// halving.
				markerButton.buttonIcon.transform.localScale *= 0.5f;
				markerButton.buttonIcon.depth = 10;
				markerButton.buttonBackground.gameObject.SetActive(false);
				markerButton.collider.enabled = false;
			} else {

				// Other markers get a background chosen by whether the marker is active in the
				// mission, with the icon at depth 3 drawn over the background at depth 2.
				markerButton.buttonBackground.spriteName = mapMarker.isActiveInMission() ? 
					"TabletMapMarker01_Active" : markerButton.buttonBackground.spriteName = "TabletMapMarker01_Template";
				markerButton.buttonBackground.MakePixelPerfect();
				markerButton.buttonBackground.transform.localScale *= 0.5f;

				markerButton.buttonIcon.spriteName = WbMapManager.instance.getMarkerSprite(mapMarker);
				markerButton.buttonIcon.MakePixelPerfect();
				markerButton.buttonIcon.transform.localScale *= 0.5f;

				markerButton.buttonBackground.depth = 2;
				markerButton.buttonIcon.depth = 3;
			}
		}
	}
}
