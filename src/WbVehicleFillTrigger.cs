using UnityEngine;

/// <summary>
/// Sits on a vehicle's fill collider and tells loaders which vehicle they fill.
/// </summary>
public class WbVehicleFillTrigger : MonoBehaviour
{
	public WbVehicle vehicle;
	/// <summary>
	/// Set only on vehicles that take concrete from a pump.
	/// </summary>
	public WbConcretePumpComponent concretePumpComponent;
	/// <summary>
	/// The fill plane, scaled by its WbScaleComponent as the fill state changes.
	/// </summary>
	public GameObject fillplane;
}
