using UnityEngine;

/// <summary>
/// Drives its WheelCollider with the game's tyre model. The vehicle control sets motorInput and
/// brakeInput as slips (m/s); each physics step they become wheel torques, and the friction curves
/// become the collider's forward and sideways friction.
/// </summary>
[RequireComponent(typeof(WheelCollider))]
public class WbVehicleWheel : MonoBehaviour
{
	public WbVehicleFrictionCurve forwardWheelFriction = new WbVehicleFrictionCurve();
	public WbVehicleFrictionCurve sidewaysWheelFriction = new WbVehicleFrictionCurve();
	public float motorForceFactor = 1.0f;
	public float brakeForceFactor = 1.0f;
	/// <summary>
	/// Wheel speed in m/s up to which the motor gives its full force; above it the force falls
	/// with speed, as from a motor at its power peak.
	/// </summary>
	public float performancePeak = 2.0f;
	/// <summary>
	/// Share of the sideways grip left to a wheel braked to its maximum forward slip.
	/// </summary>
	public float sidewaysDriftFriction = 0.5f;
	/// <summary>
	/// Grip of a standing wheel, in the units of the friction curves, so a parked vehicle does not
	/// creep; it fades out by 1 m/s.
	/// </summary>
	public float staticFrictionMax = 1500.0f;
	public float sidewaysForceFactor = 1.0f;

	[HideInInspector]
	public float motorInput = 0.0f;
	[HideInInspector]
	public float brakeInput = 0.0f;
	[HideInInspector]
	public bool isGrounded = false;

	private WheelCollider wheelCollider;
	private WheelHit wheelHit;
	/// <summary>
	/// (slip, value) at the peak of each curve, from recalculateStuff.
	/// </summary>
	private Vector2 forwardPeak = Vector2.one;
	private Vector2 sidewaysPeak = Vector2.one;

	public void Awake()
	{
		wheelCollider = GetComponent<WheelCollider>();
	}

	public void FixedUpdate()
	{
		isGrounded = wheelCollider.GetGroundHit(out wheelHit);

		float wheelSpeed = Mathf.Abs(wheelCollider.rpm) * wheelCollider.radius * Mathf.PI / 30.0f;

		// A slip becomes torque along the curve's rise: the peak slip gives the peak value at the
		// tyre's radius. The friction tables give kN (slope 1000, a tonne's grip, is 9.8 at slip 1),
		// so the defaults' peak (2.92, 21.2) gives 7260 N per unit of slip, 3630 Nm on a 0.5 m wheel.
		float slipTorque = forwardPeak.y / forwardPeak.x * 1000.0f * wheelCollider.radius;
		float motorPerformance = (wheelSpeed > performancePeak) ? performancePeak / wheelSpeed : 1.0f;
		wheelCollider.motorTorque = motorInput * motorForceFactor * slipTorque * motorPerformance;
		wheelCollider.brakeTorque = brakeInput * brakeForceFactor * slipTorque;

		float staticGrip = Mathf.Lerp(staticFrictionMax, 0.0f, wheelSpeed);
		// A wheel braked past its peak slip slides, so its sideways grip drops towards
		// sidewaysDriftFriction at the maximum slip (the handbrake's).
		float drift = Mathf.Lerp(1.0f, sidewaysDriftFriction, Mathf.InverseLerp(forwardPeak.x, getForwardMaxSlip(), brakeInput));
		wheelCollider.forwardFriction = getFrictionCurve(forwardWheelFriction, staticGrip, 1.0f);
		wheelCollider.sidewaysFriction = getFrictionCurve(sidewaysWheelFriction, staticGrip, sidewaysForceFactor * drift);
	}

	/// <summary>
	/// Finds the curves' peaks; call after changing the friction curves.
	/// </summary>
	public void recalculateStuff()
	{
		forwardPeak = WbVehicleWheelFriction.getPeakValue(WbVehicleWheelFriction.mcForward, forwardWheelFriction.grip, forwardWheelFriction.gripRange, forwardWheelFriction.drift);
		sidewaysPeak = WbVehicleWheelFriction.getPeakValue(WbVehicleWheelFriction.mcSideways, sidewaysWheelFriction.grip, sidewaysWheelFriction.gripRange, sidewaysWheelFriction.drift);
	}

	public WheelCollider getWheelCollider()
	{
		return wheelCollider;
	}

	/// <summary>
	/// True while the wheel stands on a collider tagged "Street".
	/// </summary>
	public bool getStreetHit()
	{
		WheelHit hit;
		return wheelCollider.GetGroundHit(out hit) && WbVehicleVisuals.isHardSurface(hit.collider);
	}

	public float getForwardPeakSlip()
	{
		return forwardPeak.x;
	}

	/// <summary>
	/// The slip where the forward curve reaches its drift value.
	/// </summary>
	public float getForwardMaxSlip()
	{
		return 1.0f + forwardWheelFriction.gripRange;
	}

	public float getSidewaysPeakSlip()
	{
		return sidewaysPeak.x;
	}

	/// <summary>
	/// The ground contact's forward slip over the peak slip, so 1 is the grip limit; 0 while
	/// airborne.
	/// </summary>
	public float getForwardSlipRatio()
	{
		return wheelHit.forwardSlip / forwardPeak.x;
	}

	public float getSidewaysSlipRatio()
	{
		return wheelHit.sidewaysSlip / sidewaysPeak.x;
	}

	/// <summary>
	/// The collider's curve: grip at slip 1 (at least minGrip), drift at slip 1 + gripRange.
	/// </summary>
	private WheelFrictionCurve getFrictionCurve(WbVehicleFrictionCurve curve, float minGrip, float stiffness)
	{
		WheelFrictionCurve frictionCurve = new WheelFrictionCurve();
		frictionCurve.extremumSlip = 1.0f;
		frictionCurve.extremumValue = Mathf.Max(curve.grip, minGrip);
		frictionCurve.asymptoteSlip = 1.0f + curve.gripRange;
		frictionCurve.asymptoteValue = curve.drift;
		frictionCurve.stiffness = stiffness;
		return frictionCurve;
	}
}
