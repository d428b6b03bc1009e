using System;
using System.Linq;
using UnityEngine;

public class WbVehicleVisuals : WbVehicleComponent
{
	/// <summary>
	/// Shadowplane right under vehicle.
	/// </summary>
	public Transform shadowParent;
	/// <summary>
	/// The layer used by shadowplane detection (raycast).
	/// </summary>
	public LayerMask shadowplaneTargetLayer;
	/// <summary>
	/// The shadowplane offset to avoid shader artifacts.
	/// </summary>
	public Vector3 shadowplaneGroundOffset = new Vector3(0, 0.015f, 0);

	/// <summary>
	/// Transform of front left wheel mesh.
	/// </summary>
	public Transform pivotFL;
	/// <summary>
	/// Transform of front right wheel mesh.
	/// </summary>
	public Transform pivotFR;
	/// <summary>
	/// Transform of rear left wheel mesh.
	/// </summary>
	public Transform pivotRL;
	/// <summary>
	/// Transform of rear right wheel mesh.
	/// </summary>
	public Transform pivotRR;

	/// <summary>
	/// Meshes of the left side wheels.
	/// </summary>
	public Transform meshFL, meshRL;
	/// <summary>
	/// Meshes of the right side wheels.
	/// </summary>
	public Transform meshFR, meshRR;
	/// <summary>
	/// Object of the steering wheel.
	/// </summary>
	public Transform steeringWheel;
	/// <summary>
	/// The front axis (used in forklift).
	/// </summary>
	public Transform frontAxis;
	/// <summary>
	/// Transform of the rotating roller drum (only on rollers).
	/// </summary>
	public Transform rollerDrum;
	/// <summary>
	/// The drum wheel collider of front left drum.
	/// </summary>
	public WheelCollider drumWheelColFL;
	/// <summary>
	/// The drum wheel collider of front right drum.
	/// </summary>
	public WheelCollider drumWheelColFR;
	/// <summary>
	/// The configurable joint used to steer the roller drum.
	/// </summary>
	public ConfigurableJoint confJoint;
	/// <summary>
	/// The drum skidmarks width.
	/// </summary>
	public float drumSkidmarksWidth = 0.75f;

	/// <summary>
	/// The left track pivot (Used in Forklift).
	/// </summary>
	public Transform steeringPivotL;
	/// <summary>
	/// The right track pivot.
	/// </summary>
	public Transform steeringPivotR;
	/// <summary>
	/// The renderer of left tracks.
	/// </summary>
	public Renderer trackDriveLeftRenderer;
	/// <summary>
	/// The renderer of right tracks.
	/// </summary>
	public Renderer trackDriveRightRenderer;
	/// <summary>
	/// The movement speed of tracks.
	/// </summary>
	public float trackDriveMovementSpeed = 1;
	/// <summary>
	/// The current texture offsets of tracks.
	/// </summary>
	[HideInInspector] public Vector2 trackDriveLeftTexOffset, trackDriveRightTexOffset;
	/// <summary>
	/// The ignored colliders on steering.
	/// </summary>
	public Collider[] ignoredColliders;
	/// <summary>
	/// The target layer mask used for wheel raycasts.
	/// </summary>
	public LayerMask targetLayer;
	/// <summary>
	/// The forward skidmarks start.
	/// </summary>
	public float forwardSkidmarksBegin = 1.5f;
	/// <summary>
	/// The forward skidmarks range.
	/// </summary>
	public float forwardSkidmarksRange = 1f;
	/// <summary>
	/// The sideways skidmarks start.
	/// </summary>
	public float sidewaysSkidmarksBegin = 1.5f;
	/// <summary>
	/// The sideways skidmarks range.
	/// </summary>
	public float sidewaysSkidmarksRange = 1f;
	/// <summary>
	/// The width of skidmarks.
	/// </summary>
	public float skidmarksWidth = 0.275f;
	/// <summary>
	/// The position offset from wheel collider.
	/// </summary>
	public float skidmarksOffset;
	/// <summary>
	/// Whether always skid marks should be drawn.
	/// </summary>
	public bool alwaysDrawSkidmarks;
	/// <summary>
	/// Whether the skidmakrs should be drawn on soft surfaces.
	/// </summary>
	public bool softSurfaceSkidmarks = true;
	/// <summary>
	/// The forward skid smoke begin.
	/// </summary>
	public float forwardSmokeBegin = 5f;
	/// <summary>
	/// The forward skid smoke range.
	/// </summary>
	public float forwardSmokeRange = 3f;
	/// <summary>
	/// The sideways skid smoke start.
	/// </summary>
	public float sidewaysSmokeBegin = 4f;
	/// <summary>
	/// The sideways skid smoke range.
	/// </summary>
	public float sidewaysSmokeRange = 3f;
	/// <summary>
	/// The skid smoke start time.
	/// </summary>
	public float smokeStartTime = 2f;
	/// <summary>
	/// The skid smoke peak time.
	/// </summary>
	public float smokePeakTime = 8f;
	/// <summary>
	/// The skid smoke drop time.
	/// </summary>
	public float smokeMaxTime = 10f;
	/// <summary>
	/// The wheel grounded bias.
	/// </summary>
	public float wheelGroundedBias = 0.02f;
	/// <summary>
	/// Whether wheel visuals are disabled completely.
	/// </summary>
	public bool disableWheelVisuals;
	/// <summary>
	/// Whether the wheel raycasts are disabled.
	/// </summary>
	public bool disableRaycast;
	/// <summary>
	/// Whether the current surface is hard surface.
	/// </summary>
	public bool onHardSurface;
	/// <summary>
	/// The maximum steering wheel angle.
	/// </summary>
	public float steeringWheelMax = 520;

	/// <summary>
	/// The spin rate of front left wheel mesh (rad per second).
	/// </summary>
	[HideInInspector] public float spinRateFL;
	/// <summary>
	/// The spin rate of front right wheel mesh.
	/// </summary>
	[HideInInspector] public float spinRateFR;
	/// <summary>
	/// The spin rate of rear left wheel mesh.
	/// </summary>
	[HideInInspector] public float spinRateRL;
	/// <summary>
	/// The spin rate of rear right wheel mesh.
	/// </summary>
	[HideInInspector] public float spinRateRR;
	/// <summary>
	/// The skid value of front left wheel.
	/// </summary>
	[HideInInspector] public float skidValueFL;
	/// <summary>
	/// The skid value of front right wheel.
	/// </summary>
	[HideInInspector] public float skidValueFR;
	/// <summary>
	/// The skid value of rear left wheel.
	/// </summary>
	[HideInInspector] public float skidValueRL;
	/// <summary>
	/// The skid value of rear right wheel.
	/// </summary>
	[HideInInspector] public float skidValueRR;
	/// <summary>
	/// The suspension stress of front left wheel.
	/// </summary>
	[HideInInspector] public float suspensionStressFL;
	/// <summary>
	/// The suspension stree of front right wheel.
	/// </summary>
	[HideInInspector] public float suspensionStressFR;
	/// <summary>
	/// The suspension stress of rear left wheel.
	/// </summary>
	[HideInInspector] public float suspensionStressRL;
	/// <summary>
	/// The suspension stress of rear right wheel.
	/// </summary>
	[HideInInspector] public float suspensionStressRR;

	/// <summary>
	/// The impact px position in local coordinates.
	/// </summary>
	[HideInInspector] public Vector3 localImpactPosition = Vector3.zero;
	/// <summary>
	/// The impact px velocity in local coordinates.
	/// </summary>
	[HideInInspector] public Vector3 localImpactVelocity = Vector3.zero;
	/// <summary>
	/// The drag px position in local coordinates.
	/// </summary>
	[HideInInspector] public Vector3 localDragPosition = Vector3.zero;
	/// <summary>
	/// The drag px velocity in local coordinates.
	/// </summary>
	[HideInInspector] public Vector3 localDragVelocity = Vector3.zero;
	/// <summary>
	/// The latest impact px position in local coordinates.
	/// </summary>
	[HideInInspector] public Vector3 localDragPositionDiscrete = Vector3.zero;
	/// <summary>
	/// The latest drag px velocity in local coordinates.
	/// </summary>
	[HideInInspector] public Vector3 localDragVelocityDiscrete = Vector3.zero;
	/// <summary>
	/// Whether the current impact surface is soft.
	/// </summary>
	[HideInInspector] public bool localImpactSoftSurface;
	/// <summary>
	/// Whether the current drag surface is soft.
	/// </summary>
	[HideInInspector] public bool localDragSoftSurface;
	/// <summary>
	/// The impact threeshold.
	/// </summary>
	public float impactThreeshold = 0.6f;
	/// <summary>
	/// The impact reporting interval.
	/// </summary>
	public float impactInterval = 0.2f;
	/// <summary>
	/// The randomization of impact threshold.
	/// </summary>
	public float impactIntervalRandom = 0.4f;
	/// <summary>
	/// The minumum speed for impact calculation.
	/// </summary>
	public float impactMinSpeed = 2f;
	
	/// <summary>
	/// The attached vehicle control component.
	/// </summary>
	WbVehicleControl vehicleControl;
	/// <summary>
	/// The skidmarks singleton instance.
	/// </summary>
	WbSkidmarks skidmarks;
	/// <summary>
	/// The skid smoke particle system.
	/// </summary>
	ParticleSystem skidSmokeSystem;
	/// <summary>
	/// The wheel visual data array for each wheel mesh.
	/// </summary>
	WbWheelVisualData[] wheelData;
	/// <summary>
	/// The original steering wheel position.
	/// </summary>
	Vector3 steeringWheelOriginalPosition;
	/// <summary>
	/// The original steering wheel rotation.
	/// </summary>
	Vector3 steeringWheelOriginalRotation;
	/// <summary>
	/// The impact components for process.
	/// </summary>
	int sumImpactCount = 0;
	/// <summary>
	/// The soft impact components for process.
	/// </summary>
	int sumImpactCountSoft = 0;
	/// <summary>
	/// The impact px for process.
	/// </summary>
	Vector3 sumImpactPosition = Vector3.zero;
	/// <summary>
	/// The impact px velocity for process.
	/// </summary>
	Vector3 sumImpactVelocity = Vector3.zero;
	/// <summary>
	/// The latest impact time for process.
	/// </summary>
	float lastImpactTime = 0;
	/// <summary>
	/// Shadowplane raycast hit struct.
	/// </summary>
	RaycastHit shadowHit;

	/// <summary>
	/// Updates the component (run every script Update).
	/// </summary>
	public override void updateComponent()
	{
		//Shadowplane detection & positioning
		if(shadowParent!=null)
		{
			// The ray starts 0.25 m above the pivot and reaches 2 m, so ground farther than 1.75 m
			// below leaves the shadow where it was.
			if(Physics.Raycast(transform.position + new Vector3(0,0.25f,0), -Vector3.up, out shadowHit, 2, shadowplaneTargetLayer))
			{
				shadowParent.position = shadowHit.point + shadowplaneGroundOffset;
				
				// The shadow is shown only on nearly flat ground (under 4 degrees of tilt), so it
				// is never drawn hovering over steep slopes.
				if(Vector3.Angle(shadowHit.normal, Vector3.up)<4)					
				{
					shadowParent.gameObject.SetActive(true);
					shadowParent.rotation = Quaternion.FromToRotation(Vector3.up, shadowHit.normal) ;
				}
				else
				{
					shadowParent.gameObject.SetActive(false);
				}
			
				// Yaw always follows the vehicle, so the shadow turns with it while pitch and roll
				// follow the ground.
				shadowParent.eulerAngles = new Vector3(shadowParent.eulerAngles.x, transform.eulerAngles.y, shadowParent.eulerAngles.z);
			}
		}

		//Wheel visuals
		if(vehicle.vehicleType == WbVehicleType.Truck)
		{
			doWheelVisuals(vehicleControl.wheelFL, meshFL, pivotFL, wheelData[0]);
			doWheelVisuals(vehicleControl.wheelFR, meshFR, pivotFR, wheelData[1]);
			doWheelVisuals(vehicleControl.wheelRL, meshRL, pivotRL, wheelData[2]);
			doWheelVisuals(vehicleControl.wheelRR, meshRR, pivotRR, wheelData[3]);
		}
		else if(vehicle.vehicleType == WbVehicleType.Roller)
		{
			if(drumWheelColFL!=null && drumWheelColFR!=null)
			{
				doDrumVisual();
			}
			else
			{
				doWheelVisuals(vehicleControl.wheelFL, meshFL, pivotFL, wheelData[0]);
				doWheelVisuals(vehicleControl.wheelFR, meshFR, pivotFR, wheelData[1]);
			}
			doWheelVisuals(vehicleControl.wheelRL, meshRL, pivotRL, wheelData[2]);
			doWheelVisuals(vehicleControl.wheelRR, meshRR, pivotRR, wheelData[3]);
		}
		else if(vehicle.vehicleType == WbVehicleType.Forklift)
		{
			doWheelVisuals(vehicleControl.wheelFL, meshFL, pivotFL, wheelData[0]);
			doWheelVisuals(vehicleControl.wheelFR, meshFR, pivotFR, wheelData[1]);
			doWheelVisuals(vehicleControl.wheelRL, meshRL, pivotRL, wheelData[2]);
			doWheelVisuals(vehicleControl.wheelRR, meshRR, pivotRR, wheelData[3]);
		}
		else if(vehicle.vehicleType == WbVehicleType.TrackDrive)
		{
			doWheelVisuals(vehicleControl.wheelFL, meshFL, pivotFL, wheelData[0]);
			// Both the outer wheel and the middle track wheel drive the same mesh and data slot,
			// so the later call's values win for that slot.
			doWheelVisuals(vehicleControl.trackWheelMFL, meshFL, pivotFL, wheelData[0]);
			doWheelVisuals(vehicleControl.wheelFR, meshFR, pivotFR, wheelData[1]);
			doWheelVisuals(vehicleControl.trackWheelMFR, meshFR, pivotFR, wheelData[1]);
			doWheelVisuals(vehicleControl.wheelRL, meshRL, pivotRL, wheelData[2]);
			doWheelVisuals(vehicleControl.trackWheelMRL, meshRL, pivotRL, wheelData[2]);
			doWheelVisuals(vehicleControl.wheelRR, meshRR, pivotRR, wheelData[3]);
			doWheelVisuals(vehicleControl.trackWheelMRR, meshRR, pivotRR, wheelData[3]);

			doTrackVisuals();
		}

		// Slot order is fixed everywhere: 0 FL, 1 FR, 2 RL, 3 RR.
		spinRateFL = wheelData[0].angularVelocity;
		spinRateFR = wheelData[1].angularVelocity;
		spinRateRL = wheelData[2].angularVelocity;
		spinRateRR = wheelData[3].angularVelocity;
		skidValueFL = wheelData[0].skidValue;
		skidValueFR = wheelData[1].skidValue;
		skidValueRL = wheelData[2].skidValue;
		skidValueRR = wheelData[3].skidValue;
		suspensionStressFL = wheelData[0].suspensionStress;
		suspensionStressFR = wheelData[1].suspensionStress;
		suspensionStressRL = wheelData[2].suspensionStress;
		suspensionStressRR = wheelData[3].suspensionStress;

		//Boody impact/drag process
		processImpacts();
		// Called every frame with zero velocity so the drag velocity eases back to zero when no
		// contact has fed a drag this frame.
		processDrags(Vector3.zero, Vector3.zero, false);

		//Positioning
		float steerL = vehicleControl.getSteerL();
		float steerR = vehicleControl.getSteerR();

		foreach(Collider col in ignoredColliders) { col.gameObject.layer = 2; }

		if(vehicle.vehicleType == WbVehicleType.Truck)
		{
			doWheelPosition(vehicleControl.wheelFL, pivotFL, steerL, wheelData[0]);
			doWheelPosition(vehicleControl.wheelFR, pivotFR, steerR, wheelData[1]);

			if(!vehicleControl.hingeSteering)
			{
                doWheelPosition(vehicleControl.wheelRL, pivotRL, 0, wheelData[2]);
                doWheelPosition(vehicleControl.wheelRR, pivotRR, 0, wheelData[3]);
			}
			else
			{
				// Hinge steering turns the rear wheels opposite to the front, scaled by
				// hingeSteeringFactor.
				doWheelPosition(vehicleControl.wheelRL, pivotRL, -steerL * vehicleControl.hingeSteeringFactor, wheelData[2]);
				doWheelPosition(vehicleControl.wheelRR, pivotRR, -steerR * vehicleControl.hingeSteeringFactor, wheelData[3]);				
			}
		}
		else if(vehicle.vehicleType == WbVehicleType.Roller)
		{
			confJoint.targetRotation = Quaternion.Euler(steerL, 0, 0);
			Vector3 localRollVelocity = transform.InverseTransformDirection(rigidbody.velocity);

			if(rollerDrum!=null)
			{
				// Spins the drum by forward speed times 60 degrees per second; no radius is used,
				// so this is a visual rate only.
				rollerDrum.Rotate(localRollVelocity.z * Time.deltaTime * 60, 0, 0);
			}

			doWheelPosition(vehicleControl.wheelRL, pivotRL, 0, wheelData[2]);
			doWheelPosition(vehicleControl.wheelRR, pivotRR, 0, wheelData[3]);
			
			if(pivotFL != null && pivotFR != null && meshFL != null && meshFR != null)
			{
				doWheelPosition(vehicleControl.wheelFL, pivotFL, 0, wheelData[0]);
				doWheelPosition(vehicleControl.wheelFR, pivotFR, 0, wheelData[1]);
			}
		}
		else if(vehicle.vehicleType == WbVehicleType.Forklift)
		{
			doWheelPosition(vehicleControl.wheelFL, pivotFL, 0, wheelData[0]);
			doWheelPosition(vehicleControl.wheelFR, pivotFR, 0, wheelData[1]);
			doWheelPosition(vehicleControl.wheelRL, pivotRL, 0, wheelData[2]);
			doWheelPosition(vehicleControl.wheelRR, pivotRR, 0, wheelData[3]);
			
			// Forklift track pivots steer by the rear wheel colliders' yaw plus the steer angle.
			steeringPivotL.localEulerAngles = new Vector3(steeringPivotL.localEulerAngles.x, vehicleControl.wheelRL.transform.localEulerAngles.y + steerL, steeringPivotL.localEulerAngles.z);
			steeringPivotR.localEulerAngles = new Vector3(steeringPivotR.localEulerAngles.x, vehicleControl.wheelRR.transform.localEulerAngles.y + steerR, steeringPivotR.localEulerAngles.z);
		}

		// Restores the ignored colliders to the Default layer; this must run after every
		// doWheelPosition call, or they stay invisible to all other raycasts.
		foreach(Collider col in ignoredColliders) { col.gameObject.layer = 0; }

		//Steering wheel
		if(steeringWheel)
		{
			// Takes the angle of the wheel on the inside of the turn.
			float refAngle = vehicleControl.steerInput >= 0 ? steerR : steerL;
			
			// Resets to the saved pose before rotating, so the turn is absolute each frame and
			// does not add up.
			steeringWheel.localEulerAngles = steeringWheelOriginalRotation;
			steeringWheel.localPosition = steeringWheelOriginalPosition;
			
			if(vehicle.vehicleType.Equals(WbVehicleType.Forklift))
				steeringWheel.RotateAround(steeringWheel.position, -steeringWheel.up, steeringWheelMax*refAngle/vehicleControl.steerMax01);
			else steeringWheel.RotateAround(steeringWheel.position, steeringWheel.up, steeringWheelMax*refAngle/vehicleControl.steerMax01);
		}
	}

	/// <summary>
	/// Initialize the component (called by root vehicle script).
	/// </summary>
	public override void initComponent()
	{
		vehicleControl = vehicle.vehicleControl;
		if(WbSkidmarks.instance!=null && WbSkidmarks.instance.skidmarksEnabled)
		{
			skidmarks = WbSkidmarks.instance;
		}

		wheelData = new WbWheelVisualData[4];
		for(int i=0; i<4; i++)
		{
			wheelData[i] = new WbWheelVisualData();
		}

		if(vehicle.vehicleType == WbVehicleType.Roller && drumWheelColFL != null && drumWheelColFR != null)
		{
			// Drum offsets come from the drum colliders' own positions, not pivot minus wheel like
			// the other slots.
			wheelData[0].colliderOffset = transform.InverseTransformPoint(drumWheelColFL.transform.position).x;
			wheelData[1].colliderOffset = transform.InverseTransformPoint(drumWheelColFR.transform.position).x;
		}
		else
		{
			wheelData[0].colliderOffset = transform.InverseTransformDirection(pivotFL.position - vehicleControl.wheelFL.transform.position).x;
			wheelData[1].colliderOffset = transform.InverseTransformDirection(pivotFR.position - vehicleControl.wheelFR.transform.position).x;
		}
		wheelData[3].colliderOffset = transform.InverseTransformDirection(pivotRR.position - vehicleControl.wheelRR.transform.position).x;
		wheelData[2].colliderOffset = transform.InverseTransformDirection(pivotRL.position - vehicleControl.wheelRL.transform.position).x;

		// Left wheels move their marks by minus skidmarksOffset and right wheels by plus, so a
		// positive value spreads the marks outward.
		wheelData[0].skidmarkOffset = wheelData[0].colliderOffset - skidmarksOffset;
		wheelData[1].skidmarkOffset = wheelData[1].colliderOffset + skidmarksOffset;
		wheelData[3].skidmarkOffset = wheelData[3].colliderOffset + skidmarksOffset;
		wheelData[2].skidmarkOffset = wheelData[2].colliderOffset - skidmarksOffset;


		if(steeringWheel)
		{
			steeringWheelOriginalRotation = steeringWheel.localEulerAngles;
			steeringWheelOriginalPosition = steeringWheel.localPosition;
		}

		if(vehicle.vehicleType == WbVehicleType.TrackDrive)
		{
			// Starts from the materials' current offsets so scrolling continues from the authored
			// texture placement.
			trackDriveLeftTexOffset = trackDriveLeftRenderer.material.GetTextureOffset("_MainTex");
			trackDriveRightTexOffset = trackDriveRightRenderer.material.GetTextureOffset("_MainTex");
		}
	}

	/// <summary>
	/// Disables or enables the component (called by root vehicle script).
	/// </summary>
	public override void enableComponent(bool enabled)
	{
		if(!enabled)
		{
			// Clears all skidmarks in the shared system, including those left by other vehicles.
			WbSkidmarks.resetSkidmarks();
		}
	}

	/// <summary>
	/// Handles the vehicle reset (called by root vehicle script).
	/// </summary>
	public override void resetComponent()
	{
		WbSkidmarks.resetSkidmarks();
	}

	/// <summary>
	/// Handles the vehicle respawn (called by root vehicle script).
	/// </summary>
	public override void setVehicle(Vector3 position, Quaternion rotation, bool reset = false)
	{
		//Reset skidmarks
		if(vehicle == WbVehicleManager.getCurrentVehicle())
		{
			WbSkidmarks.resetSkidmarks();
		}
	}

	/// <summary>
	/// Determines whether the specified collider is hard surface.
	/// </summary>
	public static bool isHardSurface(Collider col)
	{
		// Only colliders tagged "Street" count as hard; every other surface is soft.
		return col.tag=="Street";
	}

	/// <summary>
	/// Determines whether the specified collider is static.
	/// </summary>
	public static bool isStaticSurface(Collider col)
	{
		// Colliders with no attached rigidbody count as static ground.
		return !col.attachedRigidbody;
	}

	/// <summary>
	/// Does the special drum skidmarks processing on rollers.
	/// </summary>
	public void doDrumVisual()
	{
		WheelHit hitL, hitR;
		if(skidmarks!=null && !disableWheelVisuals && softSurfaceSkidmarks && drumWheelColFL.GetGroundHit(out hitL) && drumWheelColFR.GetGroundHit(out hitR))
		{
			float oldSkidmarkTime;

			// Suspension load as a fraction of spring strength, clamped to 0..1, sets mark
			// intensity; only the left drum's force is used.
			float suspForce = Mathf.Clamp01(hitL.force / drumWheelColFL.suspensionSpring.spring);
			float newSkid = 0;

			//This is how often should skidmark be redrawn
			oldSkidmarkTime = wheelData[3].skidmarkTime;
			// A zero time would place the mark with no lead, so one frame's time is used instead.
			if(oldSkidmarkTime==0)
				oldSkidmarkTime = Time.deltaTime;

			if(!onHardSurface || alwaysDrawSkidmarks)
			{
				if(wheelData[3].groundSpeed.magnitude > 0.01f)
				{
					newSkid = suspForce;
				}
			}


			if(newSkid > 0)
			{
				if(softSurfaceSkidmarks)
				{
					wheelData[0].lastSkidmark = skidmarks.addSkidMark(
						hitL.point + wheelData[3].wheelVelocity * oldSkidmarkTime + transform.right * wheelData[0].skidmarkOffset, 
						hitL.normal, newSkid, drumSkidmarksWidth, wheelData[0].lastSkidmark);
				}
				else
					wheelData[0].lastSkidmark = -1;
			}
			else
				wheelData[0].lastSkidmark = -1;
		}
	}

	/// <summary>
	/// Does the tracks visual processing.
	/// </summary>
	public void doTrackVisuals()
	{
		// A side's track is treated as stopped only when both its outer and middle wheels are off
		// the ground.
		if(!vehicleControl.wheelFL.isGrounded && !vehicleControl.trackWheelMFL.isGrounded)
			wheelData[0].groundSpeed = Vector3.zero;
		if(!vehicleControl.wheelRL.isGrounded && !vehicleControl.trackWheelMRL.isGrounded)
			wheelData[2].groundSpeed = Vector3.zero;
		if(!vehicleControl.wheelFR.isGrounded && !vehicleControl.trackWheelMFR.isGrounded)
			wheelData[1].groundSpeed = Vector3.zero;
		if(!vehicleControl.wheelRR.isGrounded && !vehicleControl.trackWheelMRR.isGrounded)
			wheelData[3].groundSpeed = Vector3.zero;

		// Each track scrolls by the average forward ground speed of its front and rear slots.
		float leftTracksSpeed = (wheelData[0].groundSpeed.z + wheelData[2].groundSpeed.z) * 0.5f;
		float rightTracksSpeed = (wheelData[1].groundSpeed.z + wheelData[3].groundSpeed.z) * 0.5f;

		trackDriveLeftTexOffset.x += leftTracksSpeed * trackDriveMovementSpeed * Time.deltaTime;
		trackDriveRightTexOffset.x += rightTracksSpeed * trackDriveMovementSpeed * Time.deltaTime;

		trackDriveLeftRenderer.material.SetTextureOffset("_MainTex", trackDriveLeftTexOffset);
		// The normal map is scrolled by the same offset so the bumps stay lined up with the colour
		// texture.
		trackDriveLeftRenderer.material.SetTextureOffset("_BumpMap", trackDriveLeftTexOffset);
		trackDriveRightRenderer.material.SetTextureOffset("_MainTex", trackDriveRightTexOffset);
		trackDriveRightRenderer.material.SetTextureOffset("_BumpMap", trackDriveRightTexOffset);
	}
	
	/// <summary>
	/// Does basic visual wheel mesh processing.
	/// </summary>
	public void doWheelVisuals(WbVehicleWheel wheel, Transform graphic, Transform pivot, WbWheelVisualData wheelData)
	{
		WheelCollider wheelCol = wheel.getWheelCollider();
		WheelHit hit;

		if(!disableWheelVisuals && wheelCol.GetGroundHit(out hit))
		{
			//Calculate vertical suspension stress
			wheelData.suspensionStress =  hit.force - wheelData.lastSuspensionForce;
			wheelData.lastSuspensionForce = hit.force;

			//Calculate wheel point velocity and local ground speed
			wheelData.wheelVelocity = rigidbody.GetPointVelocity(hit.point);

			if(hit.collider.attachedRigidbody)
			{
				// Speed is taken relative to a moving ground body, so a wheel resting on a moving
				// platform does not spin.
				wheelData.wheelVelocity -= hit.collider.attachedRigidbody.GetPointVelocity(hit.point);
			}

			wheelData.groundSpeed = pivot.transform.InverseTransformDirection(wheelData.wheelVelocity);
			wheelData.groundSpeed.y = 0;

			//Do basic spin rate estimation proportional to slip ratio
			float peakSlip = wheel.getForwardPeakSlip();
			float minSlip = wheel.getForwardMaxSlip();
			float motorInput = wheel.motorInput;
			float brakeInput = wheel.brakeInput;

			// Positive means driving outweighs braking; Mathf.Max with one argument just returns
			// brakeInput.
			float normalEstimated = Mathf.Abs(motorInput)-Mathf.Max(brakeInput);
			float finalSpeed;
			
			if(normalEstimated>=0)
			{
				// Throttle beyond the peak slip value is added to ground speed to show wheelspin,
				// e.g. input 1, peak 0.2, 5 m/s gives 5.8.
				float dF = (normalEstimated - peakSlip);
				
				if(dF > 0)
				{
					finalSpeed = Mathf.Abs(wheelData.groundSpeed.z) + dF;
					if(motorInput<0)
						finalSpeed = -finalSpeed;
				}
				else
				{
					finalSpeed = wheelData.groundSpeed.z;
				}
			}
			else
			{
				// Braking scales the shown speed down: the harder the brake between the min and
				// peak slip, the more the wheel looks locked.
				float p = Mathf.InverseLerp(minSlip, peakSlip, -normalEstimated);
				
				finalSpeed = wheelData.groundSpeed.z * p;
			}
			
			// Speed over scaled radius gives rad/s; e.g. 6 m/s on a 0.5 m wheel at scale 1 gives
			// 12 rad/s.
			wheelData.angularVelocity = (finalSpeed) / (wheelCol.radius * wheel.transform.lossyScale.y);

			if(skidmarks!=null)
			{
				// While a mark is being drawn, updates are limited to one per frame's length of
				// time; the skipped frames are stored as lead time.
				if(wheelData.lastSkidmark!=-1 && wheelData.skidmarkTime < Time.deltaTime)
				{
					wheelData.skidmarkTime += Time.deltaTime;
				}
				else
				{
					onHardSurface = isHardSurface(hit.collider);
					bool staticSurface = isStaticSurface(hit.collider);
					float oldSkidmarkTime;

					//This is how often should skidmark be redrawn
					oldSkidmarkTime = wheelData.skidmarkTime; 
					if(oldSkidmarkTime==0)
						oldSkidmarkTime = Time.deltaTime; 
					
					wheelData.skidmarkTime = 0;
					
					//Calculate wheel skid value
					float fwSkid = Mathf.InverseLerp(forwardSkidmarksBegin, forwardSkidmarksBegin + forwardSkidmarksRange, Mathf.Abs(wheel.getForwardSlipRatio()));
					float swSkid = Mathf.InverseLerp(sidewaysSkidmarksBegin, sidewaysSkidmarksBegin + sidewaysSkidmarksRange, Mathf.Abs(wheel.getSidewaysSlipRatio()));

					wheelData.skidValue = Mathf.Max(fwSkid, swSkid);

					// Hard braking counts as skidding from ground speed, with the threshold capped
					// at 2.
					float brakingSkidBias = Mathf.Min(forwardSkidmarksBegin, 2);
					if(normalEstimated<0 && Mathf.Abs(wheel.getForwardSlipRatio())>=brakingSkidBias)
					{
						fwSkid = Mathf.InverseLerp(forwardSkidmarksBegin, forwardSkidmarksBegin + forwardSkidmarksRange, Mathf.Abs(wheelData.groundSpeed.z + brakingSkidBias));
						wheelData.skidValue = Mathf.Max(fwSkid, swSkid);
					}

					if(onHardSurface || softSurfaceSkidmarks)
					{
						if(skidmarks!=null)
						{
							float suspForce = Mathf.Clamp01(hit.force / wheelCol.suspensionSpring.spring);
							wheelData.skidValue = wheelData.skidValue * suspForce;
							
							float newSkid = wheelData.skidValue;
							
							// On soft ground, or when always drawing, any rolling wheel leaves a
							// track sized by load, not by slip.
							if(!onHardSurface || alwaysDrawSkidmarks)
							{
								if(wheelData.groundSpeed.magnitude > 0.01f)
								{
									newSkid = suspForce;
								}
							}
							
							if(newSkid > 0)
							{
								// Marks on moving bodies are drawn only when soft-surface marks
								// are on.
								if(staticSurface || softSurfaceSkidmarks)
								{
									wheelData.lastSkidmark = skidmarks.addSkidMark(
										hit.point + wheelData.wheelVelocity * oldSkidmarkTime + transform.right * wheelData.skidmarkOffset, 
										hit.normal, newSkid, skidmarksWidth, wheelData.lastSkidmark);
								}
								else
									wheelData.lastSkidmark = -1;
							}
							else
								wheelData.lastSkidmark = -1;
						}
					}
					else
					{
						// SOFT SURFACE PROCESSING
						
						//Faking ground collider speed
						wheelData.skidValue = -Mathf.Max(Mathf.Abs(wheelData.angularVelocity) * wheelCol.radius * wheel.transform.lossyScale.y,
						                                 wheelData.groundSpeed.magnitude);
						
						wheelData.lastSkidmark = -1;
					}
				}
			}
		}
		else if(wheel!=null && wheelCol!=null)
		{
			// rpm times 6 gives degrees per second (360/60), turned into rad/s to match the
			// grounded case.
			wheelData.angularVelocity = wheelCol.rpm * 6 * Mathf.Deg2Rad;
			wheelData.suspensionStress =  0 - wheelData.lastSuspensionForce;
			wheelData.lastSuspensionForce = 0;
			wheelData.skidValue = 0;
			wheelData.lastSkidmark = -1;
			wheelData.skidSmokeTime = Time.time;		
			wheelData.skidSmokePos = wheel.transform.position - wheel.transform.up * (wheelCol.suspensionDistance + wheelCol.radius*0.5f) * wheel.transform.lossyScale.y + transform.right * wheelData.skidmarkOffset;
			wheelData.skidSmokeIntensity -= Time.deltaTime;
		}

		//Rotate the wheel mesh
		if(vehicle.vehicleType == WbVehicleType.TrackDrive)
		{
			// Track wheels spin only while grounded, so raised road wheels on tracks do not turn
			// freely.
			if(wheel.isGrounded)
				graphic.Rotate(wheelData.angularVelocity * Mathf.Rad2Deg  * Time.deltaTime, 0.0f, 0.0f);
		}
		else
		{
			graphic.Rotate(wheelData.angularVelocity * Mathf.Rad2Deg  * Time.deltaTime, 0.0f, 0.0f);
		}
	}

	/// <summary>
	/// Positions the wheel meshes underneath the wheel colliders.
	/// </summary>
	public void doWheelPosition(WbVehicleWheel wheel, Transform wheelMesh, float steerAngle, WbWheelVisualData wheelData)
	{
		//Move wheel mesh under the wheel
		Vector3 wheelPos = Vector3.zero;
		bool grounded = false;
		WheelCollider wheelCol = wheel.getWheelCollider();

		if(!disableRaycast)
		{
			RaycastHit ray;
			// Ray length is suspension travel plus radius, scaled, so it reaches the ground only
			// within full droop.
			if(Physics.Raycast(wheel.transform.position, -wheel.transform.up, out ray, (wheelCol.suspensionDistance + wheelCol.radius) * wheel.transform.lossyScale.y, targetLayer))
			{
				if(vehicle.vehicleType != WbVehicleType.Forklift)
				{
					// Mesh sits one scaled radius above the hit, lowered by wheelGroundedBias to
					// press slightly into the ground; the forklift uses the body's right axis for
					// the side offset, the others the mesh's own.
					wheelPos = ray.point + wheel.transform.up * (wheelCol.radius * wheel.transform.lossyScale.y - wheelGroundedBias) + wheelMesh.transform.right * wheelData.colliderOffset;
				}
				else
				{
					wheelPos = ray.point + wheel.transform.up * (wheelCol.radius * wheel.transform.lossyScale.y - wheelGroundedBias) + transform.right * wheelData.colliderOffset;
				}
				grounded = true;
			}
		}
		else
		{
			WheelHit hit;

			if(wheelCol.GetGroundHit(out hit))
			{
				if(vehicle.vehicleType != WbVehicleType.Forklift)
				{
					wheelPos = hit.point + wheel.transform.up * (wheelCol.radius * wheel.transform.lossyScale.y - wheelGroundedBias) + wheelMesh.transform.right * wheelData.colliderOffset;
				}
				else
				{
					wheelPos = hit.point + wheel.transform.up * (wheelCol.radius * wheel.transform.lossyScale.y - wheelGroundedBias) + transform.right * wheelData.colliderOffset;
				}
				grounded = true;
			}
		}

		if(grounded)
		{
			wheelMesh.position = wheelPos;
		}
		else
		{
			// When airborne the mesh hangs at full suspension droop.
			wheelMesh.position = wheel.transform.position - wheel.transform.up * (wheelCol.suspensionDistance * wheel.transform.lossyScale.y + wheelGroundedBias) + wheelMesh.transform.right * wheelData.colliderOffset;
		}
				
		// Yaw is the collider's yaw plus steer, while the mesh's own x rotation (spin) is kept.
		wheelMesh.localEulerAngles = new Vector3(wheelMesh.localEulerAngles.x, wheel.transform.localEulerAngles.y + steerAngle, wheel.transform.localEulerAngles.z);
	}

	/// <summary>
	/// Converts the wheel spin RPM to meters per second.
	/// </summary>
	public float rpmToMs(float rpm, float radius)
	{
		// One turn covers 2πr; e.g. 60 rpm on a 0.5 m wheel gives about 3.14 m/s.
		return (Mathf.PI*2) * radius * rpm / 60;
	}

	/// <summary>
	/// Converts the meters per second to wheel spin RPM.
	/// </summary>
	public float msToRpm(float ms, float radius)
	{
		return 60f * ms / ((Mathf.PI*2) * radius);
	}

	/// <summary>
	/// Processes sum impacts at each <see cref="impactInterval"/>.
	/// </summary>
	public void processImpacts()
	{
		bool process = Time.time - lastImpactTime >= impactInterval;

		if(process && sumImpactCount > 0)
		{
			localImpactPosition = sumImpactPosition / sumImpactCount;
			// Velocity is the sum of the per-collision averages, not their mean, so several
			// collisions within one interval give a stronger impact.
			localImpactVelocity = sumImpactVelocity;
			// Integer division: with 3 impacts, more than 1 must be soft, so 2 of 3 counts as a
			// soft surface.
			localImpactSoftSurface = sumImpactCountSoft > sumImpactCount/2;

			localDragPositionDiscrete = localDragPosition;
			localDragVelocityDiscrete = localDragVelocity;

			sumImpactCount = 0;
			sumImpactCountSoft = 0;

			sumImpactPosition = Vector3.zero;
			sumImpactVelocity = Vector3.zero;

			// The next window is measured from a time jittered by up to plus or minus
			// impactIntervalRandom intervals; with 0.2 and 0.4 the next report comes between 0.12
			// and 0.28 seconds later, so repeated impacts do not sound periodic.
			lastImpactTime = Time.time + impactInterval * UnityEngine.Random.Range(-impactIntervalRandom, impactIntervalRandom);
		}
		else
		{
			
			// Outside a reporting window the impact values last only one frame, so readers see a
			// non-zero impact on the reporting frame alone.
			localImpactPosition = Vector3.zero;
			localImpactVelocity = Vector3.zero;
			localDragVelocityDiscrete = Vector3.zero;
		}
	}

	/// <summary>
	/// Processes the current drag.
	/// </summary>
	/// <param name="dragPosition">Drag position.</param>
	/// <param name="dragVelocity">Drag velocity.</param>
	/// <param name="dragSoftSurface">Drag soft surface.</param>
	public void processDrags(Vector3 dragPosition, Vector3 dragVelocity, bool dragSoftSurface)
	{
		// Only moving contacts move the drag point; the lerp rates of 10 and 20 per second smooth
		// jitter between collision callbacks, and when contact stops the velocity fades while the
		// position stays put.
		if(dragVelocity.sqrMagnitude > 0.001f)
		{
			localDragPosition = Vector3.Lerp(localDragPosition, dragPosition, 10 * Time.deltaTime);
			localDragVelocity = Vector3.Lerp(localDragVelocity, dragVelocity, 20 * Time.deltaTime);
			localDragSoftSurface = dragSoftSurface;
		}
		else
		{
			localDragVelocity = Vector3.Lerp(localDragVelocity, Vector3.zero, 10 * Time.deltaTime);
		}
	}

	/// <summary>
	/// Processes the contacts for impacts/drags.
	/// </summary>
	public void processContacts(Collision col, bool forceImpact)
	{
		int impactCount = 0;
		int impactSoftCount = 0;
		Vector3 sumImpactPos = Vector3.zero;
		Vector3 sumImpactVel = Vector3.zero;

		int dragCount = 0;
		int dragSoftCount = 0;
		Vector3 sumDragPos = Vector3.zero;
		Vector3 sumDragVel = Vector3.zero;

		float minVel = impactMinSpeed * impactMinSpeed;

		foreach (var contact in col.contacts)
		{
			Collider thisCol = contact.thisCollider;
			Collider othCol = contact.otherCollider;
			
			// Unity may report a contact from either side, so the colliders are swapped so that
			// thisCol always belongs to this vehicle's rigidbody.
			if(thisCol==null || thisCol.attachedRigidbody != rigidbody)
			{
				thisCol = contact.otherCollider;
				othCol = contact.thisCollider;
			}

			// Wheel contacts belong to the wheel code, so only body contacts count as impacts or
			// scrapes.
			if(thisCol.GetType() != typeof(WheelCollider) && othCol.GetType() != typeof(WheelCollider))
			{
				//Get the relative velocity
				Vector3 vel = rigidbody.GetPointVelocity(contact.point);
				if(othCol && othCol.attachedRigidbody)
					vel -= othCol.attachedRigidbody.GetPointVelocity(contact.point);
				
				// A negative value means the contact point is moving into the surface; below minus
				// impactThreeshold it counts as an impact, anything up to plus impactThreeshold
				// counts as a scrape.
				float approachVelocity = Vector3.Dot(vel, contact.normal);

				// forceImpact lets a collision count as an impact from its overall relative speed
				// alone; minVel is squared to compare against sqrMagnitude, e.g. 2 m/s gives 4.
				if(approachVelocity < -impactThreeshold || (forceImpact && col.relativeVelocity.sqrMagnitude > minVel))
				{
					impactCount++;
					sumImpactPos += contact.point;
					sumImpactVel += col.relativeVelocity;

					//Surface processing
					if(othCol && !isHardSurface(othCol))
						impactSoftCount++;
				}
				else if(approachVelocity < impactThreeshold)
				{
					dragCount++;
					sumDragPos += contact.point;
					sumDragVel += vel;
					
					//Surface processing
					if(othCol && !isHardSurface(othCol))
						dragSoftCount++;
				}
			}
		}

		//According to amount of contacts, update the exact collision
		if(impactCount > 0)
		{
			sumImpactPos /= impactCount;
			sumImpactVel /= impactCount;

			// Each collision adds one averaged sample, however many contact points it had, so
			// processImpacts averages per collision.
			sumImpactCount ++; 
			sumImpactPosition += transform.InverseTransformPoint(sumImpactPos);
			sumImpactVelocity += transform.InverseTransformDirection(sumImpactVel);

			if(impactSoftCount > impactCount/2)
				sumImpactCountSoft ++;
		}

		if(dragCount > 0)
		{
			sumDragPos /= dragCount;
			sumDragVel /= dragCount;

			processDrags(transform.InverseTransformPoint(sumDragPos), 
			             transform.InverseTransformDirection(sumDragVel),
			             dragSoftCount > dragCount/2);
		}
	}
}
