/*
 * Keeps map markers and districts by id, and maps each marker type to a sprite name, falling back
 * to the template sprite for types with none. createMapMarker either puts a new marker component
 * on a given object or instantiates the prefab under this manager; addMapMarker then registers the
 * marker under an id in a separate step. Districts register through the static methods and have
 * registerObject called in initMapDistricts.
 */
using System.Collections.Generic;
using UnityEngine;

public class WbMapManager: MonoBehaviour
{
	public WbMapMarker mapMarkerPrefab;

	private Dictionary<string, WbMapMarker> mapMarkers;
	private Dictionary<WbMapMarkerType, string> markerMapSprites;
	private Dictionary<string, WbMapDistrict> mapDistricts;
	public static WbMapManager instance = null;

	public void Awake()
	{
		instance = this;
		init();
	}

	/// <summary>
	/// Replaces all three dictionaries, so calling it again drops every registered marker and
	/// district without destroying their objects.
	/// </summary>
	public void init()
	{
		mapMarkers = new Dictionary<string, WbMapMarker>();
		mapDistricts = new Dictionary<string, WbMapDistrict>();
		markerMapSprites = new Dictionary<WbMapMarkerType, string>();
		markerMapSprites.Add(WbMapMarkerType.Homebase, "TabletMapMarker01_Homebase");
		markerMapSprites.Add(WbMapMarkerType.Sandbox, "TabletMapMarker01_Sandbox");
		markerMapSprites.Add(WbMapMarkerType.Sawmill, "TabletMapMarker01_Sawmill");
		markerMapSprites.Add(WbMapMarkerType.Harbour, "TabletMapMarker01_Harbour");
		markerMapSprites.Add(WbMapMarkerType.IronFoundry, "TabletMapMarker01_IronFoundry");
		markerMapSprites.Add(WbMapMarkerType.MaterialsTrader, "TabletMapMarker01_MaterialsTrader");
		markerMapSprites.Add(WbMapMarkerType.Mission, "TabletMapMarker01_ContractIcon");
		markerMapSprites.Add(WbMapMarkerType.CurrentMissionTarget, "HudMinimapMarker01_Event");
		markerMapSprites.Add(WbMapMarkerType.Unknown, "TabletMapMarker01_Template");
	}

	public void initMapDistricts()
	{
		foreach (WbMapDistrict mapDistrict in mapDistricts.Values)
		{
			mapDistrict.registerObject();
		}
	}

	/// <summary>
	/// The returned marker is not registered; it only enters the registry through addMapMarker.
	/// </summary>
	public WbMapMarker createMapMarker(GameObject markerObject = null)
	{
		WbMapMarker newMarker;
		if (markerObject != null)
		{
			// An existing marker component on the object is unregistered and destroyed, then the
			// object, which that deactivates, is activated and a fresh one is added.
			if (markerObject.GetComponent<WbMapMarker>() != null)
			{
				removeMapMarker(markerObject.GetComponent<WbMapMarker>().markerId, true);
			}
			markerObject.SetActive(true);
			newMarker = markerObject.AddComponent<WbMapMarker>();
		}
		else
		{
			newMarker = Instantiate(mapMarkerPrefab) as WbMapMarker;
			newMarker.transform.parent = transform;
		}
		return newMarker;
	}

	/// <summary>
	/// A duplicate id keeps the first marker and only logs a warning.
	/// </summary>
	public void addMapMarker(string markerID, WbMapMarker mapMarker)
	{
		if (!mapMarkers.ContainsKey(markerID))
		{
			mapMarkers.Add(markerID, mapMarker);
		}
		else
		{
			Debug.LogWarning("WbMapManager: Couldn't add MapMarker " + markerID + " to the list of markers. ID exists already.");
		}
	}

	/// <summary>
	/// destroyComponentOnly removes only the marker component and deactivates its object, leaving
	/// the object in the scene; otherwise the whole object is destroyed. The id is dropped even if
	/// the marker is already gone.
	/// </summary>
	public void removeMapMarker(string markerID, bool destroyComponentOnly = false)
	{
		if (mapMarkers.ContainsKey(markerID))
		{
			if (mapMarkers[markerID] != null)
			{
				if (destroyComponentOnly)
				{
					// Destroy takes effect at the end of the frame, so the component can still
					// reach its gameObject on the next line.
					Destroy(mapMarkers[markerID]);
					mapMarkers[markerID].gameObject.SetActive(false);
				}
				else
				{
					Destroy(mapMarkers[markerID].gameObject);
				}
			}
			mapMarkers.Remove(markerID);
		}
	}

	public WbMapMarker getMapMarker(string markerID)
	{
		if (mapMarkers.ContainsKey(markerID))
		{
			return mapMarkers[markerID];
		}
		return null;
	}

	public void setMapMarkerToActive(WbMapMarkerType markerType, bool activeInMission)
	{
		foreach (WbMapMarker mapMarker in mapMarkers.Values)
		{
			if (mapMarker.markerType == markerType)
			{
				mapMarker.setToActive(activeInMission);
			}
		}
	}

	public void setAllMapMarkerToInactive()
	{
		foreach (WbMapMarker mapMarker in mapMarkers.Values)
		{
			mapMarker.setToActive(false);
		}
	}

	/// <summary>
	/// Returns the live dictionary, so the caller's changes affect the registry.
	/// </summary>
	public Dictionary<string, WbMapMarker> getMapMarkers()
	{
		return mapMarkers;
	}

	public string getMarkerSprite(WbMapMarker mapMarker)
	{
		if (markerMapSprites.ContainsKey(mapMarker.markerType))
		{
			return markerMapSprites[mapMarker.markerType];
		}
		return "TabletMapMarker01_Template";
	}

	/// <summary>
	/// Increments WbPlayerManager's jumped-on-last-submission value before WbVehicleManager starts
	/// the jump.
	/// </summary>
	public void jumpToMarker(WbMapMarker mapMarker)
	{
		WbPlayerManager.setJumpedOnLastSubmission(WbPlayerManager.getJumpedOnLastSubmission() + 1);
		WbVehicleManager.instance.initJump(mapMarker);
	}

	public static void addMapDistrict(string districtId, WbMapDistrict mapDistrict)
	{
		if (!instance.mapDistricts.ContainsKey(districtId))
		{
			instance.mapDistricts.Add(districtId, mapDistrict);
		}
	}

	public static void removeMapDistrict(string districtId)
	{
		if (instance.mapDistricts.ContainsKey(districtId))
		{
			instance.mapDistricts.Remove(districtId);
		}
	}

	public static WbMapDistrict getMapDistrict(string districtId)
	{
		if (instance.mapDistricts.ContainsKey(districtId))
		{
			return instance.mapDistricts[districtId];
		}
		return null;
	}

	/// <summary>
	/// Unlike getMapMarkers, this returns a copy.
	/// </summary>
	public static List<WbMapDistrict> getMapDistricts()
	{
		return new List<WbMapDistrict>(instance.mapDistricts.Values);
	}

	/// <summary>
	/// An unknown id is logged and counts as locked.
	/// </summary>
	public static bool isDistrictUnlocked(string districtId)
	{
		if (instance.mapDistricts.ContainsKey(districtId))
		{
			return instance.mapDistricts[districtId].isUnlocked;
		}
		Debug.Log("district (" + districtId + ") not found");
		return false;
	}
}
