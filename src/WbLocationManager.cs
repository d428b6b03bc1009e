/*
 * Indexes WbLocation objects by locationName and answers whether a location holds vehicles. On
 * request it passes the vehicles and trailers at a location to WbVehicleManager.setToLocation.
 * init rebuilds the index from this object's children, and registerLocation also accepts locations
 * added later and ignores duplicate names. ExecuteInEditMode makes Awake run in the editor too, so
 * instance is set there.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode()]
public class WbLocationManager: MonoBehaviour
{
	public static WbLocationManager instance;

	/// <summary>
	/// Counts registered names, not children; a duplicate name is not counted.
	/// </summary>
	public int nbOfLocations;
	private Dictionary<string, WbLocation> locations;

	public void Awake()
	{
		DontDestroyOnLoad(this);
		instance = this;
	}

	/// <summary>
	/// The index is reached through instance while the children come from this object, so init is
	/// meant to be called on instance.
	/// </summary>
	public void init()
	{
		if (instance.locations == null)
		{
			instance.locations = new Dictionary<string, WbLocation>();
		}
		nbOfLocations = 0;
		instance.locations.Clear();
		WbLocation[] locations = gameObject.GetComponentsInChildren<WbLocation>();
		foreach (WbLocation location in locations)
		{
			registerLocation(location);
		}
	}

	/// <summary>
	/// An unknown name returns false, the same as an occupied location.
	/// </summary>
	public static bool isLocationEmpty(string locationName)
	{
		if (instance.locations.ContainsKey(locationName))
		{
			return !instance.locations[locationName].containsVehicle;
		}
		Debug.Log("LocationManager: No Location with this name found!");
		return false;
	}

	public static bool containsVehcile(string vehicleId, string locationName)
	{
		if (instance.locations.ContainsKey(locationName))
		{
			return instance.locations[locationName].vehicleIds.Contains(vehicleId);
		}
		Debug.Log("LocationManager: No Location with this name found!");
		return false;
	}

	/// <summary>
	/// Returns a new list on each call, so changing it leaves the index alone.
	/// </summary>
	public static List<string> getLocationNames()
	{
		List<string> locationNames = new List<string>();
		foreach (string locationName in instance.locations.Keys)
		{
			locationNames.Add(locationName);
		}
		return locationNames;
	}

	public static List<WbLocation> getLocations()
	{
		List<WbLocation> locations = new List<WbLocation>();
		foreach (WbLocation location in instance.locations.Values)
		{
			locations.Add(location);
		}
		return locations;
	}

	/// <summary>
	/// Does nothing until Awake has set instance.
	/// </summary>
	public static void registerLocation(WbLocation location)
	{
		if (instance != null)
		{
			if (instance.locations == null)
			{
				instance.locations = new Dictionary<string, WbLocation>();
			}
			if (!instance.locations.ContainsKey(location.locationName))
			{
				instance.locations.Add(location.locationName, location);
				instance.nbOfLocations++;
			}
		}
	}

	/// <summary>
	/// For an occupied location, each vehicle it lists is passed to setToLocation, except
	/// ignoreVehicleId. For an empty one, every purchased vehicle and trailer whose bounds check
	/// passes against the location's collider bounds is passed on instead.
	/// </summary>
	public static void clearLocation(string locationId, string ignoreVehicleId = "")
	{
		if (instance.locations.ContainsKey(locationId))
		{
			if (!isLocationEmpty(locationId))
			{
				foreach (string vehicleId in instance.locations[locationId].vehicleIds)
				{
					if (vehicleId == ignoreVehicleId)
					{
						continue;
					}
					WbVehicleManager.instance.setToLocation(locationId, vehicleId, true, true);
				}
			}
			else
			{
				foreach (string vehicleId in WbVehicleManager.purchasedVehicles)
				{
					if ((WbVehicleManager.getVehicle(vehicleId) != null) && (WbVehicleManager.getVehicle(vehicleId).checkVehicleBounds(instance.locations[locationId].collider.bounds)))
					{
						if (vehicleId == ignoreVehicleId)
						{
							continue;
						}
						WbVehicleManager.instance.setToLocation(locationId, vehicleId, true, true);
					}
				}
				foreach (string trailerId in WbVehicleManager.purchasedTrailers)
				{
					if ((WbVehicleManager.getTrailer(trailerId) != null) && (WbVehicleManager.getTrailer(trailerId).checkTrailerBounds(instance.locations[locationId].collider.bounds)))
					{
						if (trailerId == ignoreVehicleId)
						{
							continue;
						}
						WbVehicleManager.instance.setToLocation(locationId, trailerId, true, true);
					}
				}
			}
		}
		else
		{
			Debug.LogError("Couldn't clear location " + locationId + ". Location does not exist!");
		}
	}
}
