/*
 * Draws the minimap each frame. The vehicle's world x/z position is turned into map-sprite units,
 * the player arrow is placed and rotated, and the clipped panel is shifted so the view follows the
 * player but stops at the map edges. Every map marker is converted the same way, pinned to the
 * visible border when out of view, and moved onto the one icon for its type. init builds the
 * type-to-sprite table and the world-to-map scale; showMinimap and setIconPriority call it on
 * demand.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WbUIMinimap : MonoBehaviour {

	public UIPanel panelMinimap;
	public Transform bgFrame;
	public UISprite spriteMap;

	public Transform spritePlayerLocation;

	public Transform spriteConstructionSite;
	public Transform spriteCurrentMissionTarget;

	public Transform spriteHomebase;
	public Transform spriteSawmill;
	public Transform spriteSandbox;
	public Transform spriteIronFoundry;
	public Transform spriteHarbour;
	public Transform spriteMaterialsTrader;

	public float minimapSize = 152;
	public int minimapIconOffset = 14;
	public float minimapMinSize = 152;
	public float minimapMaxSize = 500;
	
	/// <summary>
	/// Set in Update and read by clampMarkerPosition, so the clamp always uses the current size.
	/// </summary>
	private float minimapHalfSize;
	/// <summary>
	/// World coordinate subtracted from both x and z before scaling, making the terrain's middle
	/// the map origin.
	/// </summary>
	private float markerOffset;

	/// <summary>
	/// Player position in map units; it is shared with clampMarkerPosition, which measures markers
	/// against it.
	/// </summary>
	private float posX;
	private float posY;
	private float rotZ;

	private bool initialized = false;
	private Dictionary<WbMapMarkerType, UISprite> markerIcons = new Dictionary<WbMapMarkerType, UISprite> ();
	/// <summary>
	/// Active icons get the higher depth so they draw above the normal ones.
	/// </summary>
	private int depthNormal = 60;
	private int depthActive = 70;

	/// <summary>
	/// Map units per world unit; stays 1 until init computes it.
	/// </summary>
	private float conversionFactor = 1f;
	private bool minimapActive = true;

	public void Update () {
		if (minimapActive && WbVehicleManager.getCurrentVehicle () != null) {
			minimapHalfSize = minimapSize / 2;

			Transform playerVehicleTransform = WbVehicleManager.getCurrentVehicle ().transform;
			
			//capture player position and rotation
			posX = (playerVehicleTransform.position.x - markerOffset) * conversionFactor;
			posY = (playerVehicleTransform.position.z - markerOffset) * conversionFactor;
			
			// The vehicle's yaw becomes a negated z rotation, because world z is the map's
			// vertical axis.
			rotZ = playerVehicleTransform.eulerAngles.y;
			spritePlayerLocation.localPosition = new Vector3 (posX, posY, 0);
			spritePlayerLocation.localEulerAngles = new Vector3 (0, 0, -rotZ);
			
			// diffX is how far the view window would stick out past the map edge. Example: map
			// scale 1000 (half 500), minimap 152 (half 76), posX 450 gives 450+76-500 = 26; the
			// panel moves to -450+26 = -424, so the window edge stays at 424+76 = 500.
			float diffX = (posX > 0 ? posX : -posX) + minimapHalfSize - spriteMap.transform.localScale.x * 0.5f;
			float diffY = (posY > 0 ? posY : -posY) + minimapHalfSize - spriteMap.transform.localScale.y * 0.5f;
			if (diffX < 0) {
				diffX = 0;
			}
			if (diffY < 0) {
				diffY = 0;
			}
			
			// The overflow takes the sign of the player's position, so the panel is pulled back
			// toward the map's interior on whichever side overflows.
			Vector2 iconDiff = new Vector2 (posX > 0 ? diffX : -diffX, posY > 0 ? diffY : -diffY);
			panelMinimap.transform.localPosition = new Vector2 (-posX, -posY) + iconDiff;
			// The clip centre follows the player and the clip grows by twice the overflow, so the
			// part of the map pushed into view at an edge is not cut off.
			panelMinimap.clipRange = new Vector4 (posX, posY, minimapSize + 2 * diffX, minimapSize + 2 * diffY);
			
			//handle changes in size
			minimapHalfSize = minimapSize / 2;

			// update all markers on map
			bool constructionSiteActive = false;
			bool currentMissionTargetActive = false;
			float currentX, currentY;
			foreach (WbMapMarker mapMarker in WbMapManager.instance.getMapMarkers ().Values) {
				Vector2 iconPosition = new Vector2 (mapMarker.transform.position.x, mapMarker.transform.position.z);
				currentX = (iconPosition.x - markerOffset) * conversionFactor;
				currentY = (iconPosition.y - markerOffset) * conversionFactor;
				// Icons are clamped against the same edge shift applied to the panel.
				iconPosition = clampMarkerPosition (currentX, currentY, iconDiff.x, iconDiff.y);
				if (mapMarker.markerType == WbMapMarkerType.Homebase) {
					spriteHomebase.localPosition = new Vector2 (iconPosition.x, iconPosition.y);
				}
				else if (mapMarker.markerType == WbMapMarkerType.Sandbox) {
					spriteSandbox.localPosition = new Vector2 (iconPosition.x, iconPosition.y);
				}
				else if (mapMarker.markerType == WbMapMarkerType.Sawmill) {
					spriteSawmill.localPosition = new Vector2 (iconPosition.x, iconPosition.y);
				}
				else if (mapMarker.markerType == WbMapMarkerType.IronFoundry) {
					spriteIronFoundry.localPosition = new Vector2 (iconPosition.x, iconPosition.y);
				}
				else if (mapMarker.markerType == WbMapMarkerType.Harbour) {
					spriteHarbour.localPosition = new Vector2 (iconPosition.x, iconPosition.y);
				}
				else if (mapMarker.markerType == WbMapMarkerType.MaterialsTrader) {
					spriteMaterialsTrader.localPosition = new Vector2 (iconPosition.x, iconPosition.y);
				}
				else if (mapMarker.markerType == WbMapMarkerType.Mission) {
					spriteConstructionSite.localPosition = new Vector2 (iconPosition.x, iconPosition.y);
					// One sprite serves all Mission markers, so each one overwrites position and
					// visibility, and the marker visited last decides both.
					constructionSiteActive = mapMarker.isVisible;
				}
				else if (mapMarker.markerType == WbMapMarkerType.CurrentMissionTarget) {
					spriteCurrentMissionTarget.localPosition = new Vector2 (iconPosition.x, iconPosition.y);
					// The target icon shows whenever such a marker exists; unlike Mission markers,
					// isVisible is not checked.
					currentMissionTargetActive = true;
				}
			}

			// activate construction site icon
			if (constructionSiteActive && !spriteConstructionSite.gameObject.activeInHierarchy) {
				// SetActive is only called when the state actually changes.
				spriteConstructionSite.gameObject.SetActive (true);
			} else if (!constructionSiteActive && spriteConstructionSite.gameObject.activeInHierarchy) {
				spriteConstructionSite.gameObject.SetActive (false);
			}
			// activate current mission target icon
			if (currentMissionTargetActive && !spriteCurrentMissionTarget.gameObject.activeInHierarchy) {
				spriteCurrentMissionTarget.gameObject.SetActive (true);
			} else if (!currentMissionTargetActive && spriteCurrentMissionTarget.gameObject.activeInHierarchy) {
				spriteCurrentMissionTarget.gameObject.SetActive (false);
			}
		}
	}

	public void init () {
		// Dictionary.Add throws on a duplicate key, so init may only run once; every caller checks
		// initialized first. CurrentMissionTarget has no entry, so setIconPriority never recolors
		// its icon.
		markerIcons.Add (WbMapMarkerType.Homebase, spriteHomebase.GetComponent<UISprite> ());
		markerIcons.Add (WbMapMarkerType.Sandbox, spriteSandbox.GetComponent<UISprite> ());
		markerIcons.Add (WbMapMarkerType.Sawmill, spriteSawmill.GetComponent<UISprite> ());
		markerIcons.Add (WbMapMarkerType.IronFoundry, spriteIronFoundry.GetComponent<UISprite> ());
		markerIcons.Add (WbMapMarkerType.MaterialsTrader, spriteMaterialsTrader.GetComponent<UISprite> ());
		markerIcons.Add (WbMapMarkerType.Harbour, spriteHarbour.GetComponent<UISprite> ());
		markerIcons.Add (WbMapMarkerType.Mission, spriteConstructionSite.GetComponent<UISprite> ());

		if (spriteMap != null && Terrain.activeTerrain != null) {
			// Example: map sprite scale 1000 over a 2000-wide terrain gives 0.5 map units per
			// world unit; a terrain at x = -1000 gives markerOffset 0.
			conversionFactor = spriteMap.transform.localScale.x / Terrain.activeTerrain.terrainData.size.x;
			markerOffset = Terrain.activeTerrain.GetPosition ().x + Terrain.activeTerrain.terrainData.size.x * 0.5f;
		} else {
			// Without an active terrain, the code assumes a world 1500 units wide centered on the
			// origin.
			conversionFactor = spriteMap.transform.localScale.x / 1500f;
			markerOffset = 0f;
		}

		initialized = true;
	}

	public void showMinimap (bool show) {
		if (show && !initialized) init ();
		this.minimapActive = show;
	}

	private Vector2 clampMarkerPosition (float iconPosX, float iconPosY, float diffX, float diffY) {
		// A marker counts as out of view when its edge-corrected distance from the player plus the
		// icon margin exceeds half the minimap. It is then placed on that side's edge,
		// minimapIconOffset inside it, and each axis is clamped on its own.
		if (Mathf.Abs (posX - iconPosX - diffX) + minimapIconOffset > minimapHalfSize) {
			if (iconPosX < posX) {
				iconPosX = posX - minimapHalfSize + minimapIconOffset - diffX;
			} else {
				iconPosX = posX + minimapHalfSize - minimapIconOffset - diffX;
			}
		}
		if (Mathf.Abs (posY - iconPosY - diffY) + minimapIconOffset > minimapHalfSize) {
			if (iconPosY < posY) {
				iconPosY = posY - minimapHalfSize + minimapIconOffset - diffY;
			} else {
				iconPosY = posY + minimapHalfSize - minimapIconOffset - diffY;
			}
		}
		return new Vector2 (iconPosX, iconPosY);
	}

	public void setIconPriority (List<WbMapMarkerType> activeMarkers = null) {
		if (!initialized) init ();
		// A null list resets every icon to normal and marks all map markers inactive.
		if (activeMarkers == null) {
			// reset markers
			foreach (UISprite markerIcon in markerIcons.Values) {
				setIconToNormal (markerIcon);
			}
			WbMapManager.instance.setAllMapMarkerToInactive ();
		} else {
			// Only types in markerIcons are handled; active types are raised and recolored, and
			// all the others are set back to normal.
			foreach (WbMapMarkerType mapMarkerType in markerIcons.Keys) {
				if (activeMarkers.Contains (mapMarkerType)) {
					setIconToActive (markerIcons [mapMarkerType]);
					WbMapManager.instance.setMapMarkerToActive (mapMarkerType, true);
				} else {
					setIconToNormal (markerIcons [mapMarkerType]);
					WbMapManager.instance.setMapMarkerToActive (mapMarkerType, false);
				}
			}
		}
	}

	public void setIconToNormal (UISprite markerIcon) {
		markerIcon.color = WbGUIManager.getColorYellow ();
		markerIcon.depth = depthNormal;
	}

	public void setIconToActive (UISprite markerIcon) {
		markerIcon.color = WbGUIManager.getColorGreen ();
		markerIcon.depth = depthActive;
	}

}
