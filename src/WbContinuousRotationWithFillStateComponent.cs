using UnityEngine;

/// <summary>
/// Keeps a mixer drum turning while the vehicle holds a load: rotationDirection 1 turns it to mix,
/// -1 backwards to discharge.
/// </summary>
public class WbContinuousRotationWithFillStateComponent : WbVehicleComponent
{
	public Vector3 rotationAxis = Vector3.forward;
	/// <summary>
	/// Degrees per second.
	/// </summary>
	public float rotationSpeed = 30.0f;
	[HideInInspector]
	public float rotationDirection = 1.0f;

	public override void updateComponent()
	{
		if (vehicle.getFillState() > 0.0f)
		{
			transform.Rotate(rotationAxis, rotationSpeed * rotationDirection * Time.deltaTime, Space.Self);
		}
	}
}
