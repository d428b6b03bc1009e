using UnityEngine;

/// <summary>
/// Anti-roll bar between the two wheels of an axle: the more one side's suspension is compressed
/// than the other's, the harder the body is lifted over that wheel and pulled down over the other.
/// </summary>
public class WbVehicleAntiRollBar : WbVehicleComponent
{
	public WheelCollider wheelL;
	public WheelCollider wheelR;
	/// <summary>
	/// Bar stiffness as a share of the suspension spring; the vehicle or trailer control sets it.
	/// </summary>
	public float antiRollFactor = 1.0f;

	public override void fixedUpdateComponent()
	{
		float travelL = getTravel(wheelL);
		float travelR = getTravel(wheelR);

		// Travel is 1 at full droop and 0 fully compressed, so a fully compressed left wheel beside
		// a hanging right one gives the force of the spring over the whole suspension distance.
		float antiRollForce = (travelL - travelR) * wheelL.suspensionSpring.spring * wheelL.suspensionDistance * antiRollFactor;
		Rigidbody body = wheelL.attachedRigidbody;

		if (travelL < 1.0f)
		{
			body.AddForceAtPosition(wheelL.transform.up * -antiRollForce, wheelL.transform.position);
		}
		if (travelR < 1.0f)
		{
			body.AddForceAtPosition(wheelR.transform.up * antiRollForce, wheelR.transform.position);
		}
	}

	/// <summary>
	/// Suspension extension from 0 (compressed) to 1 (full droop); 1 while the wheel is airborne.
	/// </summary>
	private float getTravel(WheelCollider wheel)
	{
		WheelHit hit;
		if (wheel.GetGroundHit(out hit))
		{
			return (-wheel.transform.InverseTransformPoint(hit.point).y - wheel.radius) / wheel.suspensionDistance;
		}
		return 1.0f;
	}
}
