/*
 * Tracks which vehicle and trailer ids are inside a box trigger and keeps isOccupied in step with
 * that set. Physics enter and exit events add ids and remove them once their last collider has
 * left. setOccupied and setClear let map markers reserve or release the area for a jumped vehicle
 * without physics events. containsVehicle and getLocation serve the jump logic in WbMapMarker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WbTriggerArea : MonoBehaviour
{
	public bool trailerArea;
	public bool isOccupied;
	
	public Transform triggerLocation;
	
	[HideInInspector]
	public BoxCollider triggerCollider;
	
	/// <summary>
	/// The ids that count for occupancy. It is kept apart from idColliders because setOccupied can
	/// add an id that has no colliders inside.
	/// </summary>
	private List<string> vehicleIds;
	
	/// <summary>
	/// Colliders of each vehicle or trailer id currently inside the trigger.
	/// </summary>
	private Dictionary<string, List<Collider>> idColliders;

	public void Awake()
	{
		triggerCollider = GetComponent<BoxCollider>();
		vehicleIds = new List<string>();
		idColliders = new Dictionary<string, List<Collider>>();
	}
	
	private void colliderEnter(string id, Collider col)
	{
		if(!idColliders.ContainsKey(id))
		{
			idColliders.Add(id, new List<Collider>());
		}
		// The same collider is only stored once per id.
		if(!idColliders[id].Contains(col))
		{
			idColliders[id].Add(col);
		}
	}
	
	/// <summary>
	/// True once none of the id's colliders is left inside. A collider switched off inside (a
	/// carried vehicle's wheels) sends no exit, so it is dropped here too.
	/// </summary>
	private bool colliderExit(string id, Collider col)
	{
		if(!idColliders.ContainsKey(id))
		{
			return true;
		}
		idColliders[id].Remove(col);
		idColliders[id].RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
		if(idColliders[id].Count > 0)
		{
			return false;
		}
		idColliders.Remove(id);
		return true;
	}

	public void OnTriggerEnter(Collider col)
	{
		// Every entering collider is expected to have an attached rigidbody. Vehicles are checked
		// before trailers.
		if(col.attachedRigidbody.GetComponent<WbVehicle>() != null)
		{
			colliderEnter(col.attachedRigidbody.GetComponent<WbVehicle>().vehicleID, col);
			if(!vehicleIds.Contains(col.attachedRigidbody.GetComponent<WbVehicle>().vehicleID))
			{
				vehicleIds.Add(col.attachedRigidbody.GetComponent<WbVehicle>().vehicleID);
			}
		}
		else if(col.attachedRigidbody.GetComponent<WbTrailer>() != null)
		{
			colliderEnter(col.attachedRigidbody.GetComponent<WbTrailer>().vehicleID, col);
			if(!vehicleIds.Contains(col.attachedRigidbody.GetComponent<WbTrailer>().vehicleID))
			{
				vehicleIds.Add(col.attachedRigidbody.GetComponent<WbTrailer>().vehicleID);
			}
		}
		
		// Entry can only set the area occupied, never clear it.
		if(vehicleIds.Count > 0)
		{
			isOccupied = true;
		}
	}
	
	public void OnTriggerExit(Collider col)
	{
		if(col.attachedRigidbody.GetComponent<WbVehicle>() != null)
		{
			// An id is dropped only when its last collider leaves. A vehicle with body and wheel
			// colliders stays listed while any of them is inside.
			if(colliderExit(col.attachedRigidbody.GetComponent<WbVehicle>().vehicleID, col) && vehicleIds.Contains(col.attachedRigidbody.GetComponent<WbVehicle>().vehicleID))
			{
				vehicleIds.Remove(col.attachedRigidbody.GetComponent<WbVehicle>().vehicleID);
			}
		}
		else if(col.attachedRigidbody.GetComponent<WbTrailer>() != null)
		{
			if(colliderExit(col.attachedRigidbody.GetComponent<WbTrailer>().vehicleID, col) && vehicleIds.Contains(col.attachedRigidbody.GetComponent<WbTrailer>().vehicleID))
			{
				vehicleIds.Remove(col.attachedRigidbody.GetComponent<WbTrailer>().vehicleID);
			}
		}
		
		// Occupancy clears only when no id remains, whether from physics or from setOccupied.
		if(vehicleIds.Count == 0)
		{
			isOccupied = false;
		}
	}
	
	public Transform getLocation()
	{
		// Falls back to the area's own transform when no separate triggerLocation is set.
		return (triggerLocation != null ? triggerLocation : this.transform);
	}
	
	public void setOccupied(string vehicleId)
	{
		if(!vehicleIds.Contains(vehicleId))
		{
			vehicleIds.Add(vehicleId);
		}
		
		isOccupied = true;
	}
	
	/// <summary>
	/// Releases a reserved id. Unknown ids are ignored, and idColliders is left untouched.
	/// </summary>
	public void setClear(string checkVehicleId)
	{
		if(!vehicleIds.Contains(checkVehicleId))
		{
			return;
		}
		
		vehicleIds.Remove(checkVehicleId);
		if(vehicleIds.Count == 0)
		{
			isOccupied = false;
		}
	}
	
	public bool containsVehicle(string vehicleId)
	{
		return vehicleIds.Contains(vehicleId);
	}
}
