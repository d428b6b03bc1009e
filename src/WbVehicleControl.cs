/*
 * Turns the public input fields (steer, motor, brake, handbrake, gear and the two track drives)
 * into motor and brake values for each wheel, wheel-collider steer angles and a drag force on the
 * Rigidbody. Each frame, updateComponent adds driven distance to achievement counters, refreshes
 * the respawn pose while all four corner wheels report a street hit, and recomputes steerL and
 * steerR. Each physics step, fixedUpdateComponent splits motor and brake between the axles or the
 * tracks, writes the steer angles and applies drag. Respawning tries a primary pose, then a backup
 * pose, then the homebase, and tests each pose against other vehicles' and trailers' trigger
 * bounds. stopVehicle clears the inputs on init, enable, mode switch and repositioning.
 */
using UnityEngine;

public class WbVehicleControl : WbVehicleComponent
{
	private Vector3 lastposition;
		
	/// <summary>
	/// Degrees of steer at full input, further capped by steerAngleMax for ordinary vehicles and
	/// rollers. The forklift uses steerMax01 on one rear wheel and steerMax02 on the other,
	/// swapping sides with the sign of steerInput.
	/// </summary>
	public float steerMax01 = 45;
	public float steerMax02 = 85;
	/// <summary>
	/// When hingeSteering is set, the rear wheels are turned opposite to the fronts by this
	/// fraction of the front angles.
	/// </summary>
	public float hingeSteeringFactor = 0.5f;

	/// <summary>
	/// motorInput is multiplied by this, and applyTraction divides by it again for grounded wheels,
	/// so it must be non-zero. With motorInput 1 and motorMax 2, motorSlip is 2, and a grounded
	/// wheel gets 2 * grip / 2 = grip.
	/// </summary>
	public float motorMax = 2.0f;
	public float brakeMax = 1.0f;
	public bool autoMotorMax = true;
	/// <summary>
	/// If set, applyTraction caps the foot-brake slip at the wheel's forward peak slip before the
	/// handbrake is applied.
	/// </summary>
	public bool autoBrakeMax = true;
	public float antiRollLevel = 1.0f;

	public WbVehicleWheel wheelFL;
	public WbVehicleWheel wheelFR;
	public WbVehicleWheel wheelRL;
	public WbVehicleWheel wheelRR;
	public WbVehicleAntiRollBar antiRollFront;
	public WbVehicleAntiRollBar antiRollRear;

	/// <summary>
	/// Middle track wheels, driven and parameterised only for TrackDrive vehicles;
	/// enableWheelCollider skips any left null.
	/// </summary>
	public WbVehicleWheel trackWheelMFL;
	public WbVehicleWheel trackWheelMFR;
	public WbVehicleWheel trackWheelMRL;
	public WbVehicleWheel trackWheelMRR;

	/// <summary>
	/// Its connected body gets the hinge centre of mass and interpolation, and is frozen and
	/// unfrozen together with this Rigidbody.
	/// </summary>
	public ConfigurableJoint configJoint;
	public Transform centerOfMass;
	public Transform centerOfMassHinge;

	/// <summary>
	/// Its world bounds stand in for the vehicle's footprint when a respawn pose is tested, so it
	/// is moved temporarily during those tests.
	/// </summary>
	public BoxCollider vehicleTrigger;

	public WbVehicleFrictionCurve forwardWheelFriction;
	public WbVehicleFrictionCurve sidewaysWheelFriction;
	public float motorPerformancePeak = 2.0f;
	public float motorForceFactor = 2.0f;
	/// <summary>
	/// Split in 0..1; at 0.5 both axles get the full value, and moving away from 0.5 reduces only
	/// the opposite axle.
	/// </summary>
	public float motorBalance = 0.5f;
	public float brakeForceFactor = 2.0f;
	public float brakeBalance = 0.6f;
	public float sidewaysDriftFriction = 0.5f;
	public float staticFrictionMax = 1500f;

	public float frontSidewaysGrip = 1.0f;
	public float rearSidewaysGrip = 0.9f;

	/// <summary>
	/// Used in fixedUpdateComponent as a quadratic drag coefficient; frictionDrag scales that same
	/// coefficient into a linear term.
	/// </summary>
	public float airDrag = 40;
	public float frictionDrag = 55;
	public float rollingFrictionSlip = 0.075f;

	/// <summary>
	/// Limits in km/h, compared with getVehicleSpeed() * 3.6. Above the limit the motor output
	/// drops to 10%.
	/// </summary>
	public float maxSpeedForward = 120.5f;
	public float maxSpeedBackward = 15.5f;
	/// <summary>
	/// Either 1 or 0.1, recomputed each physics step and applied in applyTraction.
	/// </summary>
	private float maxSpeedModifier = 1.0f;

	public float steerInput = 0.0f;
	public float motorInput = 0.0f;
	public float brakeInput = 0.0f;
	public float handbrakeInput = 0.0f;
	/// <summary>
	/// Only its sign matters: positive is D, negative is R and zero is N.
	/// </summary>
	public int gearInput = 0;
	public float trackDriveLeftInput = 0.0f;
	public float trackDriveRightInput = 0.0f;

	/// <summary>
	/// Intermediate values for each axle, rebuilt every physics step from the inputs.
	/// </summary>
	private float motorSlip = 0.0f;
	private float brakeSlip = 0.0f;
	private float frontMotorSlip = 0.0f;
	private float frontBrakeSlip = 0.0f;
	private float rearMotorSlip = 0.0f;
	private float rearBrakeSlip = 0.0f;

	private float steerL = 0.0f;
	private float steerR = 0.0f;
	/// <summary>
	/// Set in fixedUpdateComponent and read by calculateSteerAngles in updateComponent, so steering
	/// is clamped by the value from the most recent physics step. It starts at 0.
	/// </summary>
	private float steerAngleMax = 0.0f;
	
	public bool hingeSteering = false;
	public float autoSteerLevel = 0.0f;
	
	/// <summary>
	/// Primary respawn pose. A zero position counts as unset in resetComponent.
	/// </summary>
	private Vector3 resetPosition = Vector3.zero;
	private Quaternion resetRotation = Quaternion.identity;

	private Vector3 backupResetPosition = Vector3.zero;
	private Quaternion backupResetRotation = Quaternion.identity;

	/// <summary>
	/// Pose last promoted by updateResetValues. The backup pose takes this value once the vehicle
	/// is more than 20 units away from it.
	/// </summary>
	private Vector3 tmpResetPosition = Vector3.zero;
	private Quaternion tmpResetRotation = Quaternion.identity;

	/// <summary>
	/// Time.time before which the respawn pose isn't refreshed; it is pushed forward by
	/// updateResetPositionDelay seconds after each refresh.
	/// </summary>
	private float updateResetPositionTime = 0.0f;
	private float updateResetPositionDelay = 1.0f;

	/// <summary>
	/// Tracks the last enableWheelCollider call, so enableComponent turns the colliders back on
	/// only if they were off.
	/// </summary>
	private bool wheelColliderEnabled = true;

	private Rigidbody rb;

	/// <summary>
	/// Zero means unset. It is re-seeded from the current position before any distance is measured,
	/// so a respawn jump adds nothing to the counters.
	/// </summary>
	private Vector3 lastVehiclePosition = Vector3.zero;

	public override void updateComponent()
	{
		// While any corner wheel lacks a street hit, the timer isn't advanced, so the refresh is
		// tried again on the next frame.
		if (Time.time > updateResetPositionTime) 
		{
			if(wheelFL.getStreetHit() && wheelFR.getStreetHit() && wheelRL.getStreetHit() && wheelRR.getStreetHit())
			{
				updateResetValues();

				updateResetPositionTime = Time.time + updateResetPositionDelay;
			}
			if (lastposition == Vector3.zero) 
			{
				lastposition = transform.position;
			}
		}

		if(lastVehiclePosition == Vector3.zero)
		{
			lastVehiclePosition = transform.position;
		}

		// Distance since the last frame is divided by 1000 for the km counters. Motor driving
		// counts for this vehicle and overall. Track driving counts only while both tracks share a
		// direction, so turning on the spot adds nothing.
		if(motorInput != 0.0f)
		{
			WbAchievementManager.updateAchievementValue(vehicle.vehicleID+"-km", Vector3.Distance(transform.position, lastVehiclePosition) / 1000.0f);
			WbAchievementManager.updateAchievementValue("overall-km", Vector3.Distance(transform.position, lastVehiclePosition) / 1000.0f);
		}
		else if(trackDriveLeftInput > 0.0f && trackDriveRightInput > 0.0f ||
		        trackDriveLeftInput < 0.0f && trackDriveRightInput < 0.0f)
		{
			WbAchievementManager.updateAchievementValue("excavators-km", Vector3.Distance(transform.position, lastVehiclePosition) / 1000.0f);
		}
		
		lastVehiclePosition = transform.position;

		// Uses the steerAngleMax left by the previous physics step.
		calculateSteerAngles();
	}
	
	public override void fixedUpdateComponent()
	{
		applyFrontParameters(wheelFL);
		applyFrontParameters(wheelFR);
		applyRearParameters(wheelRR);
		applyRearParameters(wheelRL);

		if(vehicle.vehicleType == WbVehicleType.TrackDrive)
		{
			applyFrontParameters(trackWheelMFL);
			applyFrontParameters(trackWheelMFR);
			applyRearParameters(trackWheelMRL);
			applyRearParameters(trackWheelMRR);

			// Tracked vehicles pick the speed limit from the sign of their speed; other vehicles
			// pick it from gearInput.
			maxSpeedModifier = calculateMaxSpeedModifier(WbVehicleType.TrackDrive);
		}
		else
		{
			maxSpeedModifier = calculateMaxSpeedModifier(WbVehicleType.Truck);
		}

		if(vehicle.vehicleType != WbVehicleType.TrackDrive)
		{
			motorSlip = motorInput * motorMax;
			brakeSlip = brakeInput * brakeMax;
			
			// Neutral zeroes only the motor and reverse flips its sign; braking doesn't depend on
			// the gear.
			if (gearInput == 0)
			{
				motorSlip = 0.0f;
			}
			else if (gearInput < 0)
			{
				motorSlip = -motorSlip;
			}
			
			// With motorBalance 0.75 the front gets motorSlip * 0.25 * 2 = half and the rear the
			// full value. The default brakeBalance of 0.6 gives the front 0.8 of brakeSlip and the
			// rear all of it.
			if (motorBalance >= 0.5f)
			{
				frontMotorSlip = motorSlip * (1.0f - motorBalance) * 2.0f;
				rearMotorSlip = motorSlip;
			}
			else
			{
				frontMotorSlip = motorSlip;
				rearMotorSlip = motorSlip * motorBalance * 2.0f;
			}
			if (brakeBalance >= 0.5f)
			{
				frontBrakeSlip = brakeSlip * (1.0f - brakeBalance) * 2.0f;
				rearBrakeSlip = brakeSlip;
			}
			else
			{
				frontBrakeSlip = brakeSlip;
				rearBrakeSlip = brakeSlip * brakeBalance * 2.0f;
			}
			
			applyTraction(wheelFL, frontMotorSlip, frontBrakeSlip, 0.0f);
			applyTraction(wheelFR, frontMotorSlip, frontBrakeSlip, 0.0f);
			// Only the rear wheels receive the handbrake.
			applyTraction(wheelRR, rearMotorSlip, rearBrakeSlip, handbrakeInput);
			applyTraction(wheelRL, rearMotorSlip, rearBrakeSlip, handbrakeInput);
		}
		else
		{
			// Each side's input drives its front, rear and middle wheels, with frontMotorSlip
			// reused as a scratch value. With no foot brake passed in, applyTraction's
			// rolling-friction and airborne terms are the only braking the tracks get.
			frontMotorSlip = trackDriveLeftInput;
			frontBrakeSlip = 0.0f;
			applyTraction(wheelFL, frontMotorSlip, 0.0f, 0.0f);
			applyTraction(wheelRL, frontMotorSlip, 0.0f, 0.0f);
			applyTraction(trackWheelMFL, frontMotorSlip, 0.0f, 0.0f);
			applyTraction(trackWheelMRL, frontMotorSlip, 0.0f, 0.0f);

			frontMotorSlip = trackDriveRightInput;
			frontBrakeSlip = 0.0f;
			applyTraction(wheelFR, frontMotorSlip, 0.0f, 0.0f);
			applyTraction(wheelRR, frontMotorSlip, 0.0f, 0.0f);
			applyTraction(trackWheelMFR, frontMotorSlip, 0.0f, 0.0f);
			applyTraction(trackWheelMRR, frontMotorSlip, 0.0f, 0.0f);
		}

		// Limits steer by forward speed. param1 is |local forward velocity| * autoSteerLevel; once
		// it exceeds the front-left sideways peak slip, the limit is asin(grip / param1). With
		// grip 1 and param1 2, acos(0.5) is 60°, so the limit is 30°.
		if (autoSteerLevel > 0 && vehicle.vehicleType != WbVehicleType.Forklift)
		{
			float grip = wheelFL.getSidewaysPeakSlip();
			float param1 = Mathf.Abs(transform.InverseTransformDirection(rb.velocity).z * autoSteerLevel);
			if (param1 > grip)
			{
				steerAngleMax = 90 - Mathf.Acos(grip/param1) * Mathf.Rad2Deg;
			}
			else
			{
				steerAngleMax = steerMax01;
			}
		}
		else
		{
			steerAngleMax = steerMax01;
		}

		// The forklift steers its rear wheels. TrackDrive turns its rear wheels opposite to the
		// fronts. A roller leaves its colliders unchanged, and any other vehicle steers the
		// fronts.
		if (vehicle.vehicleType == WbVehicleType.Forklift)
		{
			wheelRL.getWheelCollider().steerAngle = steerL;
			wheelRR.getWheelCollider().steerAngle = steerR;
		}
		else if(vehicle.vehicleType == WbVehicleType.TrackDrive)
		{
			wheelFL.getWheelCollider().steerAngle = steerL;
			wheelFR.getWheelCollider().steerAngle = steerR;
			wheelRL.getWheelCollider().steerAngle = -steerL;
			wheelRR.getWheelCollider().steerAngle = -steerR;
		}
		else if(vehicle.vehicleType == WbVehicleType.Roller)
		{
			// The roller's wheel colliders are not steered here.
		}
		else 
		{
			wheelFL.getWheelCollider().steerAngle = steerL;
			wheelFR.getWheelCollider().steerAngle = steerR;

			if (hingeSteering)
			{
				wheelRL.getWheelCollider().steerAngle = -steerL * hingeSteeringFactor;
				wheelRR.getWheelCollider().steerAngle = -steerR * hingeSteeringFactor;
			}
		}

		// With airDrag 40, airVelocity is 25.8 and constantVelocity is 1419. At 10 m/s that gives
		// 2580 quadratic plus 14190 linear, a 16770 force against the motion.
		float airVelocity = 0.5f * airDrag * 1.29f;
		float constantVelocity = frictionDrag * airVelocity;
		Vector3 dragVelocity = -airVelocity * rb.velocity * rb.velocity.magnitude;
		Vector3 frictionVelocity =  -constantVelocity * rb.velocity;
		rb.AddForce(dragVelocity + frictionVelocity);
		
		// Anti-roll bars are optional; each one present gets the same level every step.
		if (antiRollFront)
		{
			antiRollFront.antiRollFactor = antiRollLevel;
		}
		
		if (antiRollRear)
		{
			antiRollRear.antiRollFactor = antiRollLevel;
		}
	}

	public override void initComponent()
	{
		// rb is cached here, and every other method that uses it depends on this having run first.
		rb = rigidbody;

		resetPosition = vehicle.startPosition;
		resetRotation = Quaternion.Euler(vehicle.startRotation);

		// The vehicle starts in neutral with full brake.
		stopVehicle();

		applyCommonParameters(wheelFL);
		applyCommonParameters(wheelFR);
		applyCommonParameters(wheelRR);
		applyCommonParameters(wheelRL);
			
		wheelFL.recalculateStuff();
		wheelFR.recalculateStuff();
		wheelRR.recalculateStuff();
		wheelRL.recalculateStuff();

		if(vehicle.vehicleType == WbVehicleType.TrackDrive)
		{
			applyCommonParameters(trackWheelMFL);
			applyCommonParameters(trackWheelMFR);
			applyCommonParameters(trackWheelMRR);
			applyCommonParameters(trackWheelMRL);

			trackWheelMFL.recalculateStuff();
			trackWheelMFR.recalculateStuff();
			trackWheelMRR.recalculateStuff();
			trackWheelMRL.recalculateStuff();
		}

		if (centerOfMass)
		{
			// Rigidbody.centerOfMass is in the body's local space, so the marker's localPosition
			// matches only when the marker is a direct child.
			rb.centerOfMass = centerOfMass.localPosition;
		}

		if (configJoint != null)
		{
			if (centerOfMassHinge)
			{
				configJoint.connectedBody.centerOfMass = centerOfMassHinge.localPosition;
			}
			configJoint.connectedBody.interpolation = RigidbodyInterpolation.Interpolate;
		}

		// Caps spin at 10 rad/s.
		rb.maxAngularVelocity = 10.0f;
		rb.useConeFriction = false;
	}

	public override void resetComponent ()
	{
		// Each candidate pose is used only if it is set (non-zero) and not overlapping another
		// vehicle or trailer; otherwise the manager sends the vehicle home.
		if (resetPosition != Vector3.zero && !isResetPositionBlocked(resetPosition, resetRotation))
		{
			vehicle.setVehicle(resetPosition, resetRotation, true);
		}
		else if (backupResetPosition != Vector3.zero && !isResetPositionBlocked(backupResetPosition, backupResetRotation))
		{
			vehicle.setVehicle(backupResetPosition, backupResetRotation, true);
		}
		else
		{
			WbVehicleManager.instance.resetToHomebase(vehicle.vehicleID);
		}

		lastVehiclePosition = Vector3.zero;
	}

	public override void enableComponent (bool enabled)
	{
		// Enabling unfreezes the body, but disabling doesn't freeze it; the inputs are cleared in
		// both cases.
		if (enabled)
		{
			freezeVehicle(false);
		}

		// Reset center of mass, if needed.
		if (centerOfMass)
		{
			rb.centerOfMass = centerOfMass.localPosition;
		}
		stopVehicle();

		if(enabled && !wheelColliderEnabled)
		{
			enableWheelCollider(true);
		}
	}

	public override void switchVehicleMode (bool enabled)
	{
		stopVehicle();
	}

	public override void setVehicle (Vector3 position, Quaternion rotation, bool reset = false)
	{
		// Velocities are cleared only on non-kinematic bodies. updateResetValues then records the
		// current transform as the primary respawn pose.
		if (!rb.isKinematic)
		{
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
		}

		updateResetValues();

		// Reset the driving inputs.
		stopVehicle();
	}

	/// <summary>
	/// Moves the trigger to the candidate pose and tests its bounds against every other purchased
	/// vehicle, then every purchased trailer, restoring the local pose afterwards. If a trailer
	/// with a trigger is attached, its trigger is tested the same way at the same pose, skipping
	/// this vehicle and that trailer.
	/// </summary>
	public bool isResetPositionBlocked(Vector3 checkPosition, Quaternion checkRotation)
	{
		// Checks whether the vehicle's trigger bounds at the given pose intersect other vehicles or trailers.
		Vector3 localPosition = vehicleTrigger.transform.localPosition;
		Quaternion localRotation = vehicleTrigger.transform.localRotation;
		bool blocked = false;

		vehicleTrigger.transform.position = checkPosition;
		vehicleTrigger.transform.rotation = checkRotation;

		foreach (string vehicleID in WbVehicleManager.purchasedVehicles) {
			if (vehicleID == vehicle.vehicleID) {
				// Ignore our own trigger area
				continue;
			}

			if (WbVehicleManager.getVehicle(vehicleID) != null && WbVehicleManager.getVehicle(vehicleID).checkVehicleBounds(vehicleTrigger.bounds)) {
				blocked = true;
				break;
			}
		}

		if(!blocked)
		{
			foreach (string trailerID in WbVehicleManager.purchasedTrailers) {
				if (WbVehicleManager.getTrailer(trailerID) != null && WbVehicleManager.getTrailer(trailerID).checkTrailerBounds(vehicleTrigger.bounds)) {
					blocked = true;
					break;
				}
			}
		}

		vehicleTrigger.transform.localPosition = localPosition;
		vehicleTrigger.transform.localRotation = localRotation;

		// Returns early when already blocked or with no trailer to test.
		if(blocked || vehicle.trailer == null)
		{
			return blocked;
		}

		BoxCollider trailerVehicleTrigger = vehicle.trailer.getVehicleTrigger();
		
		if(trailerVehicleTrigger == null)
		{
			return blocked;
		}
		
		localPosition = trailerVehicleTrigger.transform.localPosition;
		localRotation = trailerVehicleTrigger.transform.localRotation;
		
		trailerVehicleTrigger.transform.position = checkPosition;
		trailerVehicleTrigger.transform.rotation = checkRotation;
		
		foreach (string vehicleID in WbVehicleManager.purchasedVehicles) {
			if (vehicleID == vehicle.vehicleID) {
				// Ignore our own trigger area
				continue;
			}
			
			if (WbVehicleManager.getVehicle(vehicleID) != null && WbVehicleManager.getVehicle(vehicleID).checkVehicleBounds(trailerVehicleTrigger.bounds)) {
				blocked = true;
				break;
			}
		}
		
		if(!blocked)
		{
			foreach (string trailerID in WbVehicleManager.purchasedTrailers) {
				if (trailerID == vehicle.trailer.vehicleID) {
					// Ignore our own trailer trigger area
					continue;
				}
				if (WbVehicleManager.getTrailer(trailerID) != null && WbVehicleManager.getTrailer(trailerID).checkTrailerBounds(trailerVehicleTrigger.bounds	)) {
					blocked = true;
					break;
				}
			}
		}
		
		trailerVehicleTrigger.transform.localPosition = localPosition;
		trailerVehicleTrigger.transform.localRotation = localRotation;
		
		return blocked;
	}

	/// <summary>
	/// Bounds are world axis-aligned boxes, so a rotated trigger is tested with its enclosing box,
	/// which is larger than the collider itself.
	/// </summary>
	public bool checkVehicleBounds(Bounds bounds)
	{
		if (vehicleTrigger.bounds.Intersects(bounds))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Leaves brakeInput at 1, so the vehicle is held until new input arrives.
	/// </summary>
	public void stopVehicle()
	{
		steerL = 0.0f;
		steerR = 0.0f;
		steerInput = 0.0f;
		motorInput = 0.0f;
		brakeInput = 1.0f;
		gearInput = 0;
		trackDriveLeftInput = 0.0f;
		trackDriveRightInput = 0.0f;
	}

	/// <summary>
	/// Does nothing if the body is already in the requested state. Unfreezing always applies, but
	/// freezing happens only while the body sleeps or when forceFreeze is set. Interpolation is off
	/// while kinematic, and the jointed body follows when present.
	/// </summary>
	public void freezeVehicle(bool freeze, bool forceFreeze = false)
	{
		if (rb.isKinematic != freeze)
		{
			if (!freeze || freeze && (rb.IsSleeping() || forceFreeze))
			{
				rb.isKinematic = freeze;
				rb.interpolation = (freeze) ? RigidbodyInterpolation.None : RigidbodyInterpolation.Interpolate;
				if (configJoint != null && configJoint.connectedBody != null)
				{
					configJoint.connectedBody.isKinematic = freeze;
					configJoint.connectedBody.interpolation = (freeze) ? RigidbodyInterpolation.None : RigidbodyInterpolation.Interpolate;
				}
			}
		}
	}

	public void enableWheelCollider(bool enable)
	{
		if (wheelFL != null)
		{
			wheelFL.getWheelCollider().enabled = enable;
		}
		
		if (wheelFR != null)
		{
			wheelFR.getWheelCollider().enabled = enable;
		}
		
		if (wheelRL != null)
		{
			wheelRL.getWheelCollider().enabled = enable;
		}
		if (wheelRR != null)
		{
			wheelRR.getWheelCollider().enabled = enable;
		}
		
		if (trackWheelMFL != null)
		{
			trackWheelMFL.getWheelCollider().enabled = enable;
		}
		
		if (trackWheelMFR != null)
		{
			trackWheelMFR.getWheelCollider().enabled = enable;
		}
		
		if (trackWheelMRL != null)
		{
			trackWheelMRL.getWheelCollider().enabled = enable;
		}
		if (trackWheelMRR != null)
		{
			trackWheelMRR.getWheelCollider().enabled = enable;
		}

		wheelColliderEnabled = enable;
	}

	/// <summary>
	/// Returns 0.1 above the limit and 1 otherwise. A speed of 35 gives 126 km/h, which exceeds
	/// 120.5, so the result is 0.1. Reverse speed is negative, hence the -3.6, and a non-tracked
	/// vehicle in neutral always gets 1.
	/// </summary>
	private float calculateMaxSpeedModifier(WbVehicleType vehicleType)
	{
		if(vehicleType == WbVehicleType.TrackDrive)
		{
			if(vehicle.getVehicleSpeed () >= 0.0f)
			{
				return vehicle.getVehicleSpeed () * 3.6f > maxSpeedForward ? 0.1f : 1.0f;
			}
			else
			{
				return vehicle.getVehicleSpeed () * -3.6f > maxSpeedBackward ? 0.1f : 1.0f;
			}
		}
		else
		{
			if (gearInput > 0)
			{
				return vehicle.getVehicleSpeed() * 3.6f > maxSpeedForward ? 0.1f : 1.0f;
			}
			else if (gearInput < 0)
			{
				return vehicle.getVehicleSpeed () * -3.6f > maxSpeedBackward ? 0.1f : 1.0f;
			}
			else
			{
				return 1.0f;
			}
		}
	}
	
	/// <summary>
	/// lengthFL is the front track width (FL to FR) and lengthRL is the wheelbase (FR to RR). For
	/// ordinary vehicles the inner wheel gets the input angle and the outer wheel gets cot(outer) =
	/// cot(inner) + width / wheelbase. An inner angle of 30° with a ratio of 0.5 gives atan(1 /
	/// 2.232), about 24.1° outward.
	/// </summary>
	public void calculateSteerAngles()
	{
		float lengthFL;
		float lengthRL;

		Vector3 resultFL = wheelFL.transform.position - wheelFR.transform.position;
		lengthFL = resultFL.magnitude;

		Vector3 resultRL = wheelFR.transform.position - wheelRR.transform.position;
		lengthRL = resultRL.magnitude;

		if (vehicle.vehicleType == WbVehicleType.Forklift)
		{
			if (steerInput > 0)
			{
				// Input is negated here, and the left wheel takes the larger steerMax02 for
				// positive input.
				steerR = steerMax01 * -steerInput;
				steerL = steerMax02 * -steerInput;
			}
			else if (steerInput < 0)
			{
				steerL = steerMax01 * -steerInput;
				steerR = steerMax02 * -steerInput;
			}
			else 
			{
				steerL = 0.0f;
				steerR = 0.0f;
			}
		}
		else if(vehicle.vehicleType == WbVehicleType.TrackDrive)
		{
			if(trackDriveLeftInput > 0.0f && trackDriveRightInput > 0.0f)
			{
				// Both wheels turn by the difference between the tracks. Left 1 and right 0.5 give
				// 45 * 0.5 = 22.5°.
				steerL = steerR = steerMax01 * (Mathf.Clamp01(trackDriveLeftInput) - Mathf.Clamp01(trackDriveRightInput));
			}
			else if(trackDriveLeftInput < 0.0f && trackDriveRightInput < 0.0f)
			{
				// Clamp01 maps both negative inputs to 0, so reversing on both tracks gives no
				// steer.
				steerL = steerR = steerMax01 * (Mathf.Clamp01(trackDriveLeftInput) - Mathf.Clamp01(trackDriveRightInput));
			}
			else
			{
				// With the tracks opposed or one idle, the wheels splay apart in proportion to
				// each track's input.
				steerL = steerMax01 * Mathf.Abs(trackDriveLeftInput);
				steerR = -steerMax01 * Mathf.Abs(trackDriveRightInput);
			}
		}
		else if (vehicle.vehicleType == WbVehicleType.Roller)
		{
			if (steerInput > 0)
			{
				steerR = steerMax01 * steerInput;
				if (steerR > steerAngleMax)
				{
					steerR = steerAngleMax;
				}
				// The roller turns both sides by the same clamped angle.
				steerL = steerR;
			}
			else if (steerInput < 0)
			{
				steerL = steerMax01 * steerInput;
				if (steerL < -steerAngleMax)
				{
					steerL = -steerAngleMax;
				}
				steerR = steerL;
			}
			else 
			{
				steerL = 0.0f;
				steerR = 0.0f;
			}
		}
		else
		{
			if (steerInput > 0)
			{
				steerR = steerMax01 * steerInput;
				if (steerR > steerAngleMax)
				{
					steerR = steerAngleMax;
				}
				
				steerL = Mathf.Rad2Deg * Mathf.Atan(1.0f/(Mathf.Tan((90 - steerR) * Mathf.Deg2Rad) + lengthFL / lengthRL));
			}
			else if (steerInput < 0)
			{
				steerL = steerMax01 * steerInput;
				if (steerL < -steerAngleMax)
				{
					steerL = -steerAngleMax;
				}
				
				steerR = -Mathf.Rad2Deg * Mathf.Atan(1.0f/(Mathf.Tan((90 + steerL) * Mathf.Deg2Rad) + lengthFL / lengthRL));
			}
			else 
			{
				steerL = 0.0f;
				steerR = 0.0f;
			}
		}
	}

	public void applyCommonParameters(WbVehicleWheel wheel)
	{
		if (wheel != null)
		{
			wheel.forwardWheelFriction = forwardWheelFriction;
			wheel.sidewaysWheelFriction = sidewaysWheelFriction;
			wheel.brakeForceFactor = brakeForceFactor;
			wheel.motorForceFactor = motorForceFactor;
			wheel.performancePeak = motorPerformancePeak;
			wheel.sidewaysDriftFriction = sidewaysDriftFriction;
			wheel.staticFrictionMax = staticFrictionMax;
		}
	}

	/// <summary>
	/// A grounded wheel gets forwardGrip * |motorSlip| / motorMax with the sign kept, and an
	/// airborne wheel gets the raw slip. The brake is capped at grip if autoBrakeMax is set, then
	/// raised to at least handbrake * max slip.
	/// </summary>
	public void applyTraction (WbVehicleWheel wheel, float motorSlip, float brakeSlip, float handBrakeInput)
	{
		float forwardGrip = wheel.getForwardPeakSlip();
		float forwardMaxSlip = wheel.getForwardMaxSlip();
		float actualMotorSlip;
		float steerMotorSlip = Mathf.Abs(motorSlip);

		WheelHit hitStream;
		bool wheelGrounded = wheel.getWheelCollider().GetGroundHit(out hitStream);
		if (wheelGrounded)
		{
			actualMotorSlip = (forwardGrip * steerMotorSlip) / motorMax;
			if (motorSlip < 0)
			{
				actualMotorSlip = -actualMotorSlip;
			}
		}
		else
		{
			actualMotorSlip = motorSlip;
		}

		if (autoBrakeMax && brakeSlip > forwardGrip)
		{
			brakeSlip = forwardGrip;
		}

		brakeSlip = Mathf.Max(brakeSlip, handBrakeInput * forwardMaxSlip); 

		// Reads this class's motorInput field, not the parameter, so rolling friction is added
		// whenever the driver gives no motor input.
		if (motorInput == 0)
		{
			brakeSlip += rollingFrictionSlip / brakeForceFactor;
		}
		
		if(!wheelGrounded)
		{
			// Adds brake that grows with the square of wheel spin. At rpm 100: 1.745² * 0.08 / 2 ≈
			// 0.122.
			float rpm = wheel.getWheelCollider().rpm * Mathf.Deg2Rad;
			brakeSlip = brakeSlip + ((rpm * rpm)) * 0.08f / brakeForceFactor;
		}

		wheel.motorInput = actualMotorSlip * maxSpeedModifier;
		wheel.brakeInput = brakeSlip;
	}
	
	public void applyFrontParameters(WbVehicleWheel wheel)
	{
		wheel.sidewaysForceFactor = frontSidewaysGrip;
	}
	
	public void applyRearParameters(WbVehicleWheel wheel)
	{
		wheel.sidewaysForceFactor = rearSidewaysGrip;
	}

	/// <summary>
	/// The primary pose is always the current transform. The backup becomes the previous tmp pose
	/// each time the vehicle is more than 20 units from tmp, so it stays at least that far behind.
	/// initialUpdate sets all three poses, and any attached trailer refreshes its own poses.
	/// </summary>
	public void updateResetValues(bool initialUpdate = false)
	{
		vehicle.resetValuesUpdated = true;

		// The default vehicle position/orientation to use when the vehicle respawns. 
		resetPosition = transform.position;
		resetRotation = transform.rotation;

		if (initialUpdate)
		{
			backupResetPosition = tmpResetPosition = resetPosition;
			backupResetRotation = tmpResetRotation = resetRotation;
		}
		else if (Vector3.Distance(tmpResetPosition, resetPosition) > 20)
		{
			backupResetPosition = tmpResetPosition;
			backupResetRotation = tmpResetRotation;
			tmpResetPosition = resetPosition;
			tmpResetRotation = resetRotation;
		}

		if (vehicle.trailer != null) 
		{
			vehicle.trailer.updateTrailerResetValues();
		}
	}
	
	public Vector3 getResetPosition()
	{
		return resetPosition;
	}

	public void setResetPosition(Vector3 position)
	{
		resetPosition = position;
	}

	public Quaternion getResetRotation()
	{
		return resetRotation;
	}

	public void setResetRotation(Quaternion rotation)
	{
		resetRotation = rotation;
	}

	public string getGear()
	{
		// Maps the sign of gearInput to D, R or N.
		return (gearInput > 0) ? "D" : ((gearInput < 0) ? "R": "N");
	}
	
	public float getMotor()
	{
		return motorInput;
	}

	public float getBrake()
	{
		return brakeInput;
	}

	public float getHandbrake()
	{
		return handbrakeInput;
	}

	public float getSteerL()
	{
		return steerL;
	}

	public float getSteerR()
	{
		return steerR;
	}
}
