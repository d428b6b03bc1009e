using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named spot whose trigger collider tracks the vehicle and trailer ids inside it. It registers
/// with WbLocationManager by locationName and fires "vehicleEnteredLocation" when one enters.
/// </summary>
public class WbLocation : MonoBehaviour
{
	public string locationName = string.Empty;
	public bool containsVehicle;
	public List<string> vehicleIds = new List<string>();

	public void Start()
	{
		WbLocationManager.registerLocation(this);
	}

	public void OnTriggerEnter(Collider other)
	{
		string vehicleId = getVehicleId(other);
		// Several colliders of one rigidbody can enter, so ids are kept unique and the event fires
		// once per entry.
		if (vehicleId != null && !vehicleIds.Contains(vehicleId))
		{
			vehicleIds.Add(vehicleId);
			containsVehicle = true;

			WbEventParameter parameter = new WbEventParameter();
			parameter.addParameter("location", this);
			parameter.addParameter("vehicleID", vehicleId);
			WbEventManager.fireEvent("vehicleEnteredLocation", parameter);
		}
	}

	public void OnTriggerExit(Collider other)
	{
		string vehicleId = getVehicleId(other);
		if (vehicleId != null && vehicleIds.Remove(vehicleId))
		{
			containsVehicle = vehicleIds.Count > 0;
		}
	}

	/// <summary>
	/// The id of the vehicle or trailer the collider belongs to, or null for anything else.
	/// </summary>
	private string getVehicleId(Collider other)
	{
		if (other.attachedRigidbody == null)
		{
			return null;
		}
		if (other.attachedRigidbody.GetComponent<WbVehicle>() != null)
		{
			return other.attachedRigidbody.GetComponent<WbVehicle>().vehicleID;
		}
		if (other.attachedRigidbody.GetComponent<WbTrailer>() != null)
		{
			return other.attachedRigidbody.GetComponent<WbTrailer>().vehicleID;
		}
		return null;
	}
}
