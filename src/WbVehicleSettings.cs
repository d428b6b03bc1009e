using UnityEngine;

/// <summary>
/// Marks a vehicle's settings object; WbVehicle only fetches it.
/// </summary>
public class WbVehicleSettings : MonoBehaviour
{
}
