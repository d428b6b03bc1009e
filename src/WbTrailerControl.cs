/*
 * Runs a trailer's own physics and reset logic. It tunes the rigidbody at init, applies drag and
 * anti-roll updates each physics step, brakes all six wheels while disabled, and can freeze the
 * body. It also stores a pose to reset to: resetComponent returns to that pose only when no other
 * purchased vehicle or trailer overlaps it, and otherwise sends the trailer to its home base.
 */
using UnityEngine;

public class WbTrailerControl : WbVehicleComponent
{
	public WbVehicleAntiRollBar antiRollFront;
	public WbVehicleAntiRollBar antiRollRear;
	public float antiRollLevel = 2f;
	public WheelCollider wheelColL01;
	public WheelCollider wheelColR01;
	public WheelCollider wheelColL02;
	public WheelCollider wheelColR02;
	public WheelCollider wheelColL03;
	public WheelCollider wheelColR03;
	public float airDrag = 6.6000004f;
	public float frictionDrag = 30f;
	public Transform centerOfMass;
	public BoxCollider vehicleTrigger;
	private WbTrailer trailer;
	private Rigidbody rb;
	private Vector3 resetPosition = Vector3.zero;
	private Quaternion resetRotation = Quaternion.identity;
	
	public override void initComponent ()
	{
		trailer = GetComponent<WbTrailer>();
		rb = rigidbody;
		
		if ((bool)centerOfMass)
		{
			rb.centerOfMass = centerOfMass.localPosition;
		}
		
		rb.maxAngularVelocity = 10f;
		rb.useConeFriction = false;
	}

	public override void enableComponent (bool enabled)
	{	
		if (enabled)
		{
			freezeTrailer(false, false);
		}
		
		// Disabling sets 30 brake torque on every wheel; enabling releases the brakes and makes
		// the body non-kinematic first.
		lockTrailerWheels(!enabled);
	}
	
	public override void fixedUpdateComponent ()
	{	
		if ((bool)antiRollFront)
		{
			antiRollFront.fixedUpdateComponent();
		}
		
		if ((bool)antiRollRear)
		{
			antiRollRear.fixedUpdateComponent();
		}
		
		// With the default airDrag of 6.6 this coefficient is about 4.26 and frictionResistance
		// about 127.7. At 10 m/s the body is therefore slowed by roughly 426 N of quadratic drag
		// plus 1277 N of linear friction.
		float airDensity = 0.5f * airDrag * 1.29f;
		float frictionResistance = frictionDrag * airDensity;

		Vector3 dragForce = -airDensity * rb.velocity * rb.velocity.magnitude;
		Vector3 frictionForce = -frictionResistance * rb.velocity;
		
		rb.AddForce(dragForce + frictionForce);
		
		// Written after the bars have run, so a changed antiRollLevel takes effect on the next
		// step.
		if ((bool)antiRollFront)
		{
			antiRollFront.antiRollFactor = antiRollLevel;
		}
		
		if ((bool)antiRollRear)
		{
			antiRollRear.antiRollFactor = antiRollLevel;
		}
	}

	public override void setVehicle (Vector3 position, Quaternion rotation, bool reset = false)
	{	
		if (!rb.isKinematic)
		{
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
		}
	}
	
	public override void resetComponent ()
	{
		// A zero reset position is read as never stored, so a trailer whose saved pose is exactly
		// the origin also goes to its home base.
		if (resetPosition != Vector3.zero && !isResetPositionBlocked(resetPosition, resetRotation))
		{
			trailer.setTrailer(resetPosition, resetRotation);
		}
		else
		{
			WbVehicleManager.instance.resetToHomebase(trailer.vehicleID, false);
		}
	}
	
	private bool isResetPositionBlocked (Vector3 checkPosition, Quaternion checkRotation)
	{
		Vector3 oldPosition = vehicleTrigger.transform.localPosition;
		Quaternion oldRotation = vehicleTrigger.transform.localRotation;
		bool isBlocked = false;
		// The trigger is moved to the candidate pose only for the bounds checks, and its local
		// pose is restored before returning. Vehicles carrying a WbTruckConnector, and this
		// trailer itself, are not counted as blockers.
		vehicleTrigger.transform.position = checkPosition;
		vehicleTrigger.transform.rotation = checkRotation;
		
		foreach (string id in WbVehicleManager.purchasedVehicles)
		{
			if (WbVehicleManager.getVehicle(id) == null)
			{
				continue;
			}
			
			if (WbVehicleManager.getVehicle(id).GetComponent<WbTruckConnector>() != null)
			{
				continue;
			}
			
			if (WbVehicleManager.getVehicle(id).checkVehicleBounds(vehicleTrigger.bounds))
			{
				isBlocked = true;
				break;
			}
		}
		
		if (!isBlocked)
		{
			foreach (string id in WbVehicleManager.purchasedTrailers)
			{
				if (id == trailer.vehicleID)
				{
					continue;
				}

				if (WbVehicleManager.getTrailer(id) == null)
				{
					continue;
				}	
				
				if (WbVehicleManager.getTrailer(id).checkTrailerBounds(vehicleTrigger.bounds))
				{
					isBlocked = true;
					break;
				}
			}
		}

		vehicleTrigger.transform.localPosition = oldPosition;
		vehicleTrigger.transform.localRotation = oldRotation;

		return isBlocked;
	}
	
	public void lockTrailerWheels (bool stop)
	{	
		wheelColL01.brakeTorque = stop ? 30 : 0;
		wheelColR01.brakeTorque = stop ? 30 : 0;
		
		wheelColL02.brakeTorque = stop ? 30 : 0;
		wheelColR02.brakeTorque = stop ? 30 : 0;
		
		wheelColL03.brakeTorque = stop ? 30 : 0;
		wheelColR03.brakeTorque = stop ? 30 : 0;
	}
		
	public void freezeTrailer (bool freeze, bool forceFreeze = false)
	{	
		if (rb.isKinematic != freeze)
		{
			// Unfreezing always applies; freezing waits until the body is asleep unless
			// forceFreeze is set. Interpolation is turned off while the body is kinematic.
			if (!freeze || (freeze && (rb.IsSleeping() || forceFreeze)))
			{
				rb.isKinematic = freeze;
				rb.interpolation = freeze ? RigidbodyInterpolation.None : RigidbodyInterpolation.Interpolate;
			}
		}
	}
	
	public void updateResetValues ()
	{
		resetPosition = transform.position;	
		resetRotation = transform.rotation;
	}
	
	public Vector3 getResetPosition ()
	{
		return resetPosition;
	}
	
	public Quaternion getResetRotation ()
	{		
		return resetRotation;
	}

	public bool checkTrailerBounds (Bounds bounds)
	{
		if (vehicleTrigger.bounds.Intersects(bounds))
		{
			return true;
		}
		
		return false;
	}
}
