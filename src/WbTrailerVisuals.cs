/*
 * Keeps a trailer's visible parts in step with its physics on each update: a shadow plane snapped
 * under the body, up to six wheel meshes spun and placed from the WheelColliders held by
 * trailerControl, and skidmarks fed to the shared WbSkidmarks instance. initComponent must run
 * first. It creates per-wheel state only for wheels whose pivot is assigned, and every later step
 * skips wheels without that state. updateComponent runs doWheelVisuals for all wheels before
 * doWheelPosition. The trailer's own colliders are moved to another layer only around the
 * positioning raycasts.
 */
using UnityEngine;

public class WbTrailerVisuals : WbVehicleComponent 
{
	#region Members
	
	public Transform shadowplane;
	public Vector3 shadowplaneGroundOffset = new Vector3( 0, 0.015f, 0 );
	public LayerMask shadowplaneTargetLayer;
	
	public Transform pivotL01;
	public Transform pivotR01;
	public Transform pivotL02;
	public Transform pivotR02;
	public Transform pivotL03;
	public Transform pivotR03;
	public Transform meshL01;
	public Transform meshR01;
	public Transform meshL02;
	public Transform meshR02;
	public Transform meshL03;
	public Transform meshR03;	
	
	public Collider[] ignoredColliders;
	public LayerMask targetLayer;

	public float forwardSkidmarksBegin = 1.5f;
	public float forwardSkidmarksRange = 1.0f;	
	public float sidewaysSkidmarksBegin = 1.5f;
	public float sidewaysSkidmarksRange = 1.0f;	
		
	public float skidmarksOffset = 0.0f;
	public float skidmarksWidth = 0.275f;
	public bool alwaysDrawSkidmarks = false; 
	public bool softSurfaceSkidmarks = true;
	public float wheelGroundedBias = 0.0f;
	
	public bool disableRaycast;
	public bool disableWheelVisuals;
	
	/// <summary>
	/// Written by every grounded wheel that samples its surface, so after an update it holds the
	/// result of the last such wheel.
	/// </summary>
	public bool onHardSurface;
	
	public WbTrailerControl trailerControl;

	/// <summary>
	/// Stays null when skidmarks are missing or disabled, which turns off all skidmark and
	/// skid-value work in doWheelVisuals.
	/// </summary>
	private WbSkidmarks skidmarks;
	
	private WbWheelVisualData wheelDataL01;
	private WbWheelVisualData wheelDataR01;		
	private WbWheelVisualData wheelDataL02;
	private WbWheelVisualData wheelDataR02;
	private WbWheelVisualData wheelDataL03;
	private WbWheelVisualData wheelDataR03;
	
	private RaycastHit shadowHit;
	
	#endregion
	
	
	#region Implements WbVehicleComponent
	
	public override void updateComponent()
	{
		// Casts from 0.25 above the trailer origin down 2 units, so only ground up to 1.75 below
		// the origin moves the plane; otherwise the plane keeps its last pose. The plane is shown
		// only on ground within 5 degrees of level and is always yawed to match the trailer.
		if ( shadowplane != null && Physics.Raycast( transform.position + new Vector3(0, 0.25f, 0), Vector3.down, out shadowHit, 2.0f, (int)shadowplaneTargetLayer ) )
		{
			shadowplane.position = new Vector3( shadowplane.position.x, shadowHit.point.y, shadowplane.position.z ) + shadowplaneGroundOffset;
			
			if ( Vector3.Angle( shadowHit.normal, Vector3.up ) < 5.0f )
			{
				shadowplane.gameObject.SetActive( true );
				shadowplane.rotation = Quaternion.FromToRotation( Vector3.up, shadowHit.normal );
			}
			else
			{
				shadowplane.gameObject.SetActive( false );
			}
			
			shadowplane.eulerAngles = new Vector3( shadowplane.eulerAngles.x, transform.eulerAngles.y, shadowplane.eulerAngles.z );
		}
		
		if ( wheelDataL01 != null )
		{
			doWheelVisuals( trailerControl.wheelColL01, meshL01, pivotL01, wheelDataL01 );
		}		
		
		if ( wheelDataR01 != null )
		{
			doWheelVisuals( trailerControl.wheelColR01, meshR01, pivotR01, wheelDataR01 );
		}
		
		if ( wheelDataL02 != null )
		{		
			doWheelVisuals( trailerControl.wheelColL02, meshL02, pivotL02, wheelDataL02 );
		}

		if ( wheelDataR02 != null )
		{					
			doWheelVisuals( trailerControl.wheelColR02, meshR02, pivotR02, wheelDataR02 );
		}
		
		if ( wheelDataL03 != null )
		{
			doWheelVisuals( trailerControl.wheelColL03, meshL03, pivotL03, wheelDataL03 );
		}

		if ( wheelDataR03 != null )
		{			
			doWheelVisuals( trailerControl.wheelColR03, meshR03, pivotR03, wheelDataR03 );
		}
		
		// EXCLUDE OWN VEHICLE COLLIDERS
		for ( int i = 0; i < ignoredColliders.Length; i++ )
		{
			// Layer 2 is Unity's built-in Ignore Raycast layer, so the wheel raycasts below cannot
			// hit the trailer itself. Afterwards every listed collider is set to layer 0, Default,
			// whatever layer it had before.
			ignoredColliders[i].gameObject.layer = 2;
		}
		
		
		if ( wheelDataL01 != null )
		{
			doWheelPosition( trailerControl.wheelColL01, pivotL01, 0.0f, wheelDataL01);
		}	
		
		if ( wheelDataR01 != null )
		{
			doWheelPosition( trailerControl.wheelColR01, pivotR01, 0.0f, wheelDataR01);
		}

		if ( wheelDataL02 != null )
		{		
			doWheelPosition( trailerControl.wheelColL02, pivotL02, 0.0f, wheelDataL02);
		}
		
		if ( wheelDataR02 != null )
		{		
			doWheelPosition( trailerControl.wheelColR02, pivotR02, 0.0f, wheelDataR02);
		}
		
		if ( wheelDataL03 != null )
		{
			doWheelPosition( trailerControl.wheelColL03, pivotL03, 0.0f, wheelDataL03);
		}	
		
		if ( wheelDataR03 != null )
		{
			doWheelPosition( trailerControl.wheelColR03, pivotR03, 0.0f, wheelDataR03);
		}

		
		
		for ( int i = 0; i < ignoredColliders.Length; i++ )
		{
			ignoredColliders[i].gameObject.layer = 0;
		}	
	}
	
	public override void initComponent()
	{
		if ( WbSkidmarks.instance != null && WbSkidmarks.instance.skidmarksEnabled )
		{
			skidmarks = WbSkidmarks.instance;
		}
		
		if ( pivotL01 )
		{
			wheelDataL01 = new WbWheelVisualData();
			
			// colliderOffset is the sideways distance from the wheel collider to its pivot along
			// the trailer's local x, used to shift collider-based positions onto the pivot.
			// skidmarkOffset moves it by skidmarksOffset in opposite directions for left and right
			// wheels.
			wheelDataL01.colliderOffset = transform.InverseTransformDirection( pivotL01.position - trailerControl.wheelColL01.transform.position ).x;
			wheelDataL01.skidmarkOffset = wheelDataL01.colliderOffset - skidmarksOffset;
		}	

		if ( pivotR01 )
		{
			wheelDataR01 = new WbWheelVisualData();
		
			wheelDataR01.colliderOffset = transform.InverseTransformDirection( pivotR01.position - trailerControl.wheelColR01.transform.position ).x;
			wheelDataR01.skidmarkOffset = wheelDataR01.colliderOffset + skidmarksOffset;
		}

		if ( pivotL02 )
		{
			wheelDataL02 = new WbWheelVisualData();
			
			wheelDataL02.colliderOffset = transform.InverseTransformDirection( pivotL02.position - trailerControl.wheelColL02.transform.position ).x;
			wheelDataL02.skidmarkOffset = wheelDataL02.colliderOffset - skidmarksOffset;
		}
		
		if ( pivotR02 )
		{
			wheelDataR02 = new WbWheelVisualData();
		
			wheelDataR02.colliderOffset = transform.InverseTransformDirection( pivotR02.position - trailerControl.wheelColR02.transform.position ).x;
			wheelDataR02.skidmarkOffset = wheelDataR02.colliderOffset + skidmarksOffset;
		}
		
		if ( pivotL03 )
		{
			wheelDataL03 = new WbWheelVisualData();
			
			wheelDataL03.colliderOffset = transform.InverseTransformDirection( pivotL03.position - trailerControl.wheelColL03.transform.position ).x;
			wheelDataL03.skidmarkOffset = wheelDataL03.colliderOffset - skidmarksOffset;
		}
		
		if ( pivotR03 )
		{
			wheelDataR03 = new WbWheelVisualData();
		
			wheelDataR03.colliderOffset = transform.InverseTransformDirection( pivotR03.position - trailerControl.wheelColR03.transform.position ).x;
			wheelDataR03.skidmarkOffset = wheelDataR03.colliderOffset + skidmarksOffset;
		}
	}
	#endregion
	
	
	#region Wheel visuals
	
	private void doWheelVisuals( WheelCollider wheelCol, Transform mesh, Transform pivot, WbWheelVisualData wheelData )
	{
		WheelHit wh;
		
		if ( !disableWheelVisuals && wheelCol.GetGroundHit( out wh ) )
		{		
			// Stress is the change in suspension force since the previous frame; while airborne,
			// lastSuspensionForce drops to 0.
			wheelData.suspensionStress = ( wh.force - wheelData.lastSuspensionForce );	
			wheelData.lastSuspensionForce = wh.force;
					
			// Velocity is taken relative to whatever the wheel stands on, so a moving rigidbody's
			// motion underneath is removed.
			wheelData.wheelVelocity = rigidbody.GetPointVelocity( wh.point );
			
			if ( wh.collider.attachedRigidbody )
			{
				wheelData.wheelVelocity -= wh.collider.attachedRigidbody.GetPointVelocity( wh.point );
			}
			
			wheelData.groundSpeed = pivot.transform.InverseTransformDirection( wheelData.wheelVelocity );
			wheelData.groundSpeed.y = 0.0f;
			
			float deltaTime;
			float vez = wheelData.groundSpeed.z;
			
			// Angular velocity is rolling speed over the scaled radius, in radians per second: 5
			// m/s on a 0.5 radius at scale 1 gives 10 rad/s.
			wheelData.angularVelocity = ( vez / ( wheelCol.radius * wheelCol.transform.lossyScale.y ) );
			
			// SKIDMARKS AND SMOKE
			if ( skidmarks != null )
			{
				// Continuing strips are thinned out. skidmarkTime accumulates frame time, and a
				// section is added only once that time reaches the current frame's delta, so at a
				// steady frame rate every second frame adds one. A fresh strip (lastSkidmark -1)
				// is sampled at once.
				if ( wheelData.lastSkidmark != -1 && wheelData.skidmarkTime < Time.deltaTime )
				{
					wheelData.skidmarkTime += Time.deltaTime;
				}
				else
				{			
					onHardSurface = WbVehicleVisuals.isHardSurface( wh.collider );
					bool isStaticSurface = WbVehicleVisuals.isStaticSurface( wh.collider );
					
					// The time since the last section, or this frame's delta if that is zero, sets
					// how far ahead along the wheel velocity the mark is placed.
					deltaTime = wheelData.skidmarkTime;
		
					if ( deltaTime == 0 )
					{
						deltaTime = Time.deltaTime;
					}
					
					wheelData.skidmarkTime = 0.0f;
									
					// DRAW SKIDMARK
					if ( ( !onHardSurface && softSurfaceSkidmarks ) || alwaysDrawSkidmarks )
					{
						// Intensity is load relative to spring stiffness: a force of 20000 on a
						// 40000 spring gives 0.5. Zero load ends the strip.
						float intensity = Mathf.Clamp01( wh.force / wheelCol.suspensionSpring.spring );
						
						if ( intensity > 0.0f )
						{
							if ( isStaticSurface || softSurfaceSkidmarks ) 
							{
								wheelData.lastSkidmark = skidmarks.addSkidMark( wh.point + wheelData.wheelVelocity * deltaTime + transform.right * wheelData.skidmarkOffset, wh.normal, intensity, skidmarksWidth, wheelData.lastSkidmark );
							}
							else
							{
								wheelData.lastSkidmark = -1;
							}
						}
						else
						{
							wheelData.lastSkidmark = -1;
						}
					}
					// SKID VALUE FOR SMOKE
					else
					{
						// SLIP RATIO
						wheelData.skidValue = - Mathf.Max( Mathf.Abs( wheelData.angularVelocity ) * wheelCol.radius * wheelCol.transform.lossyScale.y, wheelData.groundSpeed.magnitude );
						// skidValue above is the negated larger of rim speed and ground speed. No
						// mark is laid on this branch, so the strip ends.
						wheelData.lastSkidmark = -1;
					}
				}
			}
		}
		else if ( wheelCol != null && wheelCol != null )
		{
			// This branch runs when airborne or with wheel visuals disabled. Spin comes from rpm
			// instead, where one rpm is 6 degrees per second, so 100 rpm gives about 10.47 rad/s.
			wheelData.angularVelocity = wheelCol.rpm * 6 * Mathf.Deg2Rad;
			wheelData.suspensionStress = 0 - wheelData.lastSuspensionForce;	
			wheelData.lastSuspensionForce = 0;
			wheelData.skidValue = 0.0f;
			wheelData.lastSkidmark = -1;
	
			wheelData.skidSmokeTime = Time.time;
			// The smoke point sits below the collider by the scaled suspensionDistance plus half
			// the radius, shifted sideways like the skidmarks.
			wheelData.skidSmokePos = wheelCol.transform.position - wheelCol.transform.up * ( wheelCol.suspensionDistance + wheelCol.radius * 0.5f ) * wheelCol.transform.lossyScale.y + transform.right * wheelData.skidmarkOffset;
			wheelData.skidSmokeIntensity -= Time.deltaTime;
		}

		// Runs in both branches, turning the mesh about its local x by this frame's angle so it
		// keeps spinning in the air.
		mesh.Rotate( wheelData.angularVelocity * Mathf.Rad2Deg * Time.deltaTime, 0, 0 );
	}
	
	private void doWheelPosition( WheelCollider wheelCol, Transform wheelMesh, float steerAngle, WbWheelVisualData wheelData )
	{	
		Vector3 raycastPos = Vector3.zero;
		bool hasWheelHit = false;
		
		if ( !disableRaycast )
		{
			RaycastHit rayHit;
			
			// The ray reaches full suspension travel plus radius below the collider and hits only
			// targetLayer, while the trailer's own colliders are in the ignored layer.
			if ( Physics.Raycast( wheelCol.transform.position, -wheelCol.transform.up, out rayHit, ( wheelCol.suspensionDistance + wheelCol.radius ) * wheelCol.transform.lossyScale.y, (int)targetLayer ) )
			{
				// The wheel centre sits one scaled radius above the contact point, lowered by
				// wheelGroundedBias, then shifted onto the pivot by colliderOffset.
				raycastPos = rayHit.point + wheelCol.transform.up * ( wheelCol.radius * wheelCol.transform.lossyScale.y - wheelGroundedBias ) + transform.right * wheelData.colliderOffset;
				hasWheelHit = true;
			}
		}
		else
		{
			WheelHit wheelHit;

			if ( wheelCol.GetGroundHit( out wheelHit ) )
			{
				raycastPos = wheelHit.point + wheelCol.transform.up * ( wheelCol.radius * wheelCol.transform.lossyScale.y - wheelGroundedBias ) + transform.right * wheelData.colliderOffset;
				hasWheelHit = true;
			}
		}
		
		if ( hasWheelHit )
		{
			wheelMesh.position = raycastPos;
		}
		else
		{
			// With no ground contact, the wheel hangs at full suspension extension below the
			// collider.
			wheelMesh.position = wheelCol.transform.position - wheelCol.transform.up * ( wheelCol.suspensionDistance * wheelCol.transform.lossyScale.y + wheelGroundedBias ) + transform.right * wheelData.colliderOffset;
		}
	
		// Yaw follows the collider plus steerAngle, which updateComponent always passes as 0. x is
		// kept from the transform itself and z is copied from the collider.
		wheelMesh.localEulerAngles = new Vector3( wheelMesh.localEulerAngles.x, ( wheelCol.transform.localEulerAngles.y + steerAngle ), wheelCol.transform.localEulerAngles.z );
	}
	#endregion

}
