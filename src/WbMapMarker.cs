/*
 * Marks a map location that vehicles can be jumped to through child trigger areas. On Start it
 * collects its WbTriggerArea children and registers itself with the map manager under markerId.
 * getJumpLocation picks the first area that is free, or already held by the same id, and
 * overlapped by no other purchased vehicle or trailer. It reserves that area and clears the id and
 * its trailer from every other area on every registered marker.
 */
using UnityEngine;

public class WbMapMarker : MonoBehaviour
{
	WbTriggerArea[] jumpAreas;
	
	public bool isJumpable;
	public bool freeOfCharge;
	/// <summary>
	/// Set only through setToActive and read only through isActiveInMission.
	/// </summary>
	private bool activeInMission;
	
	public WbMapMarkerType markerType = WbMapMarkerType.Unknown;
	public string markerId = "uniqueID";
	public string markerName = "name";
	public string markerText = "text";
	
	public bool isUnlocked = true;
	public bool isVisible = true;
	
	
	public void Start()
	{
	    init();
	}
	
	private void init()
	{
		jumpAreas = GetComponentsInChildren<WbTriggerArea>();
		
		if(jumpAreas == null)
		{
			jumpAreas = new WbTriggerArea[0];
		}
		
		// Registration is skipped when no map manager instance exists, so such a marker is not
		// found through the manager.
		if(WbMapManager.instance != null)
		{
			WbMapManager.instance.addMapMarker(markerId, this);
		}
	}
	
	public Transform getJumpLocation(string vehicleId, bool trailerLocation = false)
	{
		// Non-jumpable markers never hand out a location.
		if(!isJumpable)
		{
			return null;
		}
		
		// For a vehicle, non-trailer areas are tried first. If none fits, the loop below also
		// accepts trailer areas, because its skip only applies when trailerLocation is true.
		if(!trailerLocation)
		{
			foreach(WbTriggerArea tarea in jumpAreas)
			{
				if(tarea.trailerArea)
				{
					continue;
				}
				// An area held by another id is skipped, but one already holding this id can be
				// reused.
				if(tarea.isOccupied && !tarea.containsVehicle(vehicleId))
				{
					continue;
				}
				if(doubleCheckTriggerArea(tarea, vehicleId))
				{
					continue;
				}
				
				// The area is reserved before the return, and updateTriggerAreas then releases
				// this id everywhere else.
				tarea.setOccupied(vehicleId);
				updateTriggerAreas(vehicleId, tarea);
				
				return tarea.getLocation();
			}
		}
		
		// For a trailer only trailer areas pass. For a vehicle this is the fallback over all
		// areas.
		foreach(WbTriggerArea tarea in jumpAreas)
		{
			if(trailerLocation && !tarea.trailerArea)
			{
				continue;
			}
			if(tarea.isOccupied && !tarea.containsVehicle(vehicleId))
			{
				continue;
			}
			if(doubleCheckTriggerArea(tarea, vehicleId))
			{
				continue;
			}
			
			tarea.setOccupied(vehicleId);
			updateTriggerAreas(vehicleId, tarea);
				
			return tarea.getLocation();
		}
		return null;
	}
	
	/// <summary>
	/// Returns true when any other purchased vehicle or trailer overlaps the area's collider
	/// bounds. The id being jumped is skipped, so it never blocks itself.
	/// </summary>
	private bool doubleCheckTriggerArea(WbTriggerArea triggerArea, string vehicleIdToJump)
	{
		foreach(string vehicleId in WbVehicleManager.purchasedVehicles)
		{
			if(vehicleIdToJump == vehicleId)
			{
				continue;
			}
			
			if(WbVehicleManager.getVehicle(vehicleId) != null)
			{
				if(WbVehicleManager.getVehicle(vehicleId).checkVehicleBounds(triggerArea.triggerCollider.bounds))
				{
					return true;
				}
			}
		}
		
		foreach(string trailerId in WbVehicleManager.purchasedTrailers)
		{
			if(vehicleIdToJump == trailerId)
			{
				continue;
			}
			
			if(WbVehicleManager.getTrailer(trailerId) != null)
			{
				if(WbVehicleManager.getTrailer(trailerId).checkTrailerBounds(triggerArea.triggerCollider.bounds))
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Looks up the vehicle's trailer id first, so the trailer is released together with the
	/// vehicle.
	/// </summary>
	private void updateTriggerAreas(string vehicleId, WbTriggerArea newTriggerArea)
	{
		string trailerId = string.Empty;
		
		if(WbVehicleManager.getVehicle(vehicleId) != null)
		{
			if(WbVehicleManager.getVehicle(vehicleId).trailer != null)
			{
				trailerId = WbVehicleManager.getVehicle(vehicleId).trailer.vehicleID;
			}
		}
		
		foreach(WbMapMarker mapMarker in WbMapManager.instance.getMapMarkers().Values)
		{
			foreach(WbTriggerArea tarea in mapMarker.getTriggerAreas())
			{
				// Every area except the newly reserved one loses this id, including other areas of
				// the same marker.
				if(tarea != newTriggerArea)
				{
					if(tarea.isOccupied)
					{
						tarea.setClear(vehicleId);
						
						if(trailerId != string.Empty)
						{
							tarea.setClear(trailerId);
						}
					}
				}
			}
		}
	}
	
	public WbTriggerArea[] getTriggerAreas()
	{
		return jumpAreas;
	}
	
	public void setToActive(bool activeInMission)
	{
		this.activeInMission = activeInMission;
	}
	
	public bool isActiveInMission()
	{
		return activeInMission;
	}
}
