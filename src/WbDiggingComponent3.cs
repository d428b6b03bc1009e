/*
 * Each update reads the shovel's two world points, derives its tilt angle, and casts a ray down
 * from above the shovel's midpoint, or from the front point for a front loader. While the shovel
 * holds material, a hit on fillupLayers takes priority: at the unload angle the load moves into a
 * listed WbVehicle or WbCargoObject, and the update ends. A miss on the DiggingTerrain layer means
 * pouring into the air or showing a message. A terrain hit resolves the tile's parent and nearest
 * vertex, and dig() then lowers or raises nearby vertices. updateComponent sets raycastHit,
 * nearestVertex, diggingParent, currentTerrain and currentAngle, and dig() reads them later in the
 * same frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbDiggingComponent3 : WbVehicleComponent {

	
	/// <summary>
	/// Points in this component's local space; their world positions define the shovel's tilt and
	/// where the ground ray starts.
	/// </summary>
	public Vector3 LocalFrontOfShovelOffset = new Vector3(0f, 1, 1);
	public Vector3 LocalBackOfShovelOffset = new Vector3();
	
	/// <summary>
	/// Load curves map the absolute sideways (x) and forward (z) distance from the ray hit to a
	/// height rate; a vertex is changed only where both curves give zero or more.
	/// </summary>
	public AnimationCurve loadLeftRight = new AnimationCurve();
	public AnimationCurve loadFrontBack = new AnimationCurve();
	
	
	/// <summary>
	/// Same role as the load curves, used when diggingDirection is 1 (dumping earth onto the
	/// terrain).
	/// </summary>
	public AnimationCurve unloadLeftRight = new AnimationCurve();
	public AnimationCurve unloadFrontBack = new AnimationCurve();
	
	
	/// <summary>
	/// Scale the fill change per unit of height change; e.g. height rate 2, a frame of 0.02 s and
	/// loadSlowDown 0.4 add 0.016 to the fill.
	/// </summary>
	public float loadSlowDown = 0.4f;
	public float unloadSlowDown = 0.4f;
	
	/// <summary>
	/// Degrees on the 0 to 360 scale computed in updateComponent.
	/// </summary>
	public float unloadAngle = 40;
	public float startDiggingAngle = 150f;
	public float maxDiggingAngle = 240;
	
	public float unblockAngle = 40;
	
	
	// Height changing factors
	public float LoadHeightChangeSpeed = 1f;
	public float UnloadHeightChangeSpeed = 1f;
	
	public ParticleSystem particles;
	public bool rotateParticleSystemDown;
	
	public GameObject blocker;
	public GameObject blockerLeftRight;
	
	public LayerMask ignoreLayersForBlocker = new LayerMask();
	public LayerMask originalIgnoreLayersForBlocker = new LayerMask();
	
	public bool frontLoader = false;
	public bool underEarth = false;
	
	
	/// <summary>
	/// A full shovel adds 1/N to the target's fill level, so N full shovels fill it.
	/// </summary>
	public int shovelsNeededToFillUpHalfpipe = 3;
	public int shovelsNeededToFillUpContainer = 3;
	public string cantFillUpAnymoreMessage = "cantFillUpAnymore";
	
	public string cantUnloadHere = "canNotUnloadHere";
	public LayerMask layersForCantUnloadMessage = new LayerMask();
	
	public LayerMask fillupLayers;
	
	public List<string> objectIDs;
	public AudioClip unloadSound;
	
	
	
	private Vector3 WorldFrontOfShovelOffset;
	private Vector3 WorldBackOfShovelOffset;
	private Vector3 middleBetweenFrontAndBack;
	
	private WbDiggingTerrainParent diggingParent = null;
	private WbDiggingVertex nearestVertex;
	private RaycastHit raycastHit;
	
	
	private float currentAngle = 0.0f;
	private float lastAngle = 0.0f;
	private bool movingForward = false;
	/// <summary>
	/// -1 loads (lowers terrain), 1 dumps (raises terrain); set before each dig() call.
	/// </summary>
	private int diggingDirection = 0;
	
	private WbDiggingTerrain currentTerrain;
	
	/// <summary>
	/// Counter that delays raising terrain in dig(); reset only when the fill drops below 0.07.
	/// </summary>
	private int waitFrames = 0;
	
	
	public bool debug = true;
	
	
	/// <summary>
	/// Set true to fill the shovel completely on the next update; cleared after use.
	/// </summary>
	public bool fillUp = false;
	
	
	//particlesystem control
	private bool particlePlayed = false;
	/// <summary>
	/// These flags keep the unload particles and sound from restarting every frame; they are reset
	/// once the shovel is empty.
	/// </summary>
	private bool soundPlayed = false;

	/// <summary>
	/// Works out the shovel geometry, then does at most one of: pour into a fill trigger, pour
	/// where there is no terrain, or dig or dump on terrain.
	/// </summary>
	public override void updateComponent()
	{
		if(fillUp)
		{
			vehicle.setFillState(1.0f, true);
			fillUp = false;
		}
	
		// Keeps the particles pointing straight down (x rotation 90) whatever the bucket tilt,
		// keeping the current y and z rotation.
		if(rotateParticleSystemDown && particles != null)
		{
			particles.transform.rotation = Quaternion.Euler(new Vector3(90, particles.transform.rotation.eulerAngles.y, particles.transform.rotation.eulerAngles.z));
		}
		
		WorldFrontOfShovelOffset = transform.TransformPoint(LocalFrontOfShovelOffset);
		WorldBackOfShovelOffset = transform.TransformPoint(LocalBackOfShovelOffset);
		// Midpoint of the shovel; front loaders use the front point instead.
		middleBetweenFrontAndBack = WorldBackOfShovelOffset + 0.5f*(WorldFrontOfShovelOffset - WorldBackOfShovelOffset);
		
		if(frontLoader)
		{
			middleBetweenFrontAndBack = WorldFrontOfShovelOffset;
		}
		
		// Vector3.Angle only gives 0 to 180, so the sign of the cross product on the local x axis
		// picks the other half; e.g. 30 degrees on the negative side becomes 330.
		float newAngle = Vector3.Angle(Vector3.up, WorldFrontOfShovelOffset - WorldBackOfShovelOffset);
		Vector3 cross = Vector3.Cross(Vector3.up, WorldFrontOfShovelOffset - WorldBackOfShovelOffset);
		cross = transform.InverseTransformDirection(cross);
		if(cross.x < 0)
		{
			newAngle = 360 - newAngle;
		}
		
		currentAngle = newAngle;
		
		// Forward means the angle grew since the last update; a non-front-loader only loads while
		// this holds.
		if(lastAngle < newAngle)
		{
			movingForward = true;
		}
		else {
			movingForward = false;
		}
		lastAngle = newAngle;
		
		// The ray starts 10 units above the shovel point and reaches 40 units down.
		Vector3 rayStart = new Vector3(middleBetweenFrontAndBack.x, middleBetweenFrontAndBack.y+10f, middleBetweenFrontAndBack.z);
		
		if(debug)
		{
			DebugDraw.DrawSphere(WorldFrontOfShovelOffset, 0.2f, Color.magenta);
			DebugDraw.DrawSphere(WorldBackOfShovelOffset, 0.2f, Color.cyan);
			Debug.DrawLine(rayStart, raycastHit.point, Color.red);
		}
		
		//Fill into BigDayContainer/Roof/HalfPipe
		
		//check if any fill triggers are in the way
		if(vehicle.getFillState() > 0.0f)
		{
			if(Physics.Raycast(rayStart, -Vector3.up, out raycastHit, 40f, fillupLayers.value))
			{
				// A non-front-loader pours when tilted to unloadAngle or below, a front loader at
				// unloadAngle or above.
				if((!frontLoader && currentAngle <= unloadAngle) || (frontLoader && currentAngle >= unloadAngle && raycastHit.collider != null))
				{				
					//unload gravel or sand!
				
					if(raycastHit.collider.gameObject.GetComponent<WbVehicleFillTrigger>() != null)
					{
						WbVehicleFillTrigger fillTrigger = raycastHit.collider.gameObject.GetComponent<WbVehicleFillTrigger>();
						WbVehicle targetVehicle = fillTrigger.vehicle;
						
						//check if the trigger is in our desired object list
						if(objectIDs.Contains(targetVehicle.vehicleID))
						{
							if(vehicle.getFillState() > 0.0f)
							{
								if(targetVehicle.getFillState() < 1.0f)
								{
									// The shovel drains at 0.8 per second while the target gains
									// 0.8/N per second; with N = 3 a full shovel empties in 1.25 s
									// and adds 1/3 to the target.
									targetVehicle.setFillState(targetVehicle.getFillState()+((Time.deltaTime*0.8f)/(shovelsNeededToFillUpHalfpipe)), true);
									
									vehicle.setFillState(vehicle.getFillState()-(Time.deltaTime*0.8f), true);
									// Remainders under 0.01 are dropped to exactly zero.
									if(vehicle.getFillState() < 0.01)
									{
										vehicle.setFillState(0.0f, true);
									}
									
									
									// Rescales the target's fill plane to show its new level.
									fillTrigger.fillplane.GetComponent<WbScaleComponent>().updateComponent();
									
									if(unloadSound != null && !soundPlayed)
									{
										
										WbAudioManager.registerComponentInWbAudioSource(unloadSound, this, WbAudioType.SFX, true, 0.5f, 1f, false, null, null, true, 1f, 0f, false, 1f);
										soundPlayed = true;
									}
									
									if(particles != null && !particles.isPlaying && particlePlayed == false)
									{
										particles.Simulate(0.005f, true);
										particles.Play();
										
										particlePlayed = true;
									}
								}
								else 
								{
									// Target full: the message is shown and the shovel keeps its
									// load.
									WbDialogueManager.showMessageWindow(cantFillUpAnymoreMessage, 4f, false, false, -14);
								}
							}
							else
							{
								if(particles != null)
								{
									particles.Stop();
									particles.Clear(true);
								}
								particlePlayed = false;
							}
						}
					}
					//Refill the BigDayContainer!
					else if(raycastHit.collider.gameObject.GetComponent<WbCargoFillTrigger>() != null)
					{
						WbCargoFillTrigger cargoTrigger = raycastHit.collider.gameObject.GetComponent<WbCargoFillTrigger>();
						WbCargoObject targetCargoObject = cargoTrigger.cargoObject;
	
						//check if the trigger is in our desired object list and the object actually needs sand!
						if(objectIDs.Contains(targetCargoObject.cargoId))
						{
							if(vehicle.getFillState() > 0.0f)
							{
								if(targetCargoObject.fillLevel < 1.0f)
								{
									// Same rates as the vehicle case; the cargo level is clamped
									// to 0..1.
									targetCargoObject.fillLevel = targetCargoObject.fillLevel + ((Time.deltaTime*0.8f)/(shovelsNeededToFillUpContainer));
									targetCargoObject.fillLevel = Mathf.Clamp01(targetCargoObject.fillLevel);
									
									vehicle.setFillState(vehicle.getFillState()-(Time.deltaTime*0.8f), true);
									if(vehicle.getFillState() < 0.01)
									{
										vehicle.setFillState(0.0f, true);
									}
									
									
									cargoTrigger.updateFillLevel();
									
									if(particles != null && !particles.isPlaying && particlePlayed == false)
									{
										particles.Simulate(0.005f, true);
										particles.Play();
										
										particlePlayed = true;
									}
									
									if(unloadSound != null && !soundPlayed)
									{
										WbAudioManager.registerComponentInWbAudioSource(unloadSound, this, WbAudioType.SFX, true, 0.5f, 1f, false, null, null, true, 1f, 0f, false, 1f);
										soundPlayed = true;
									}
	
								}
								else
								{
									WbDialogueManager.showMessageWindow(cantFillUpAnymoreMessage, 4f, false, false, -14);
								}
							}
							else
							{
								if(particles != null)
								{
									particles.Stop();
								}
								particlePlayed = false;
							}
						}
					}
					
				}
				
				return;
			}
			
		}
		else
		{
			// Empty shovel: lets sound and particles start again on the next unload.
			soundPlayed = false;
			particlePlayed = false;
		}
		
	
		
		
		// active or passive digging (only enter when there's no halfpipe or similar object in the way)
		if(!Physics.Raycast(rayStart, -Vector3.up, out raycastHit, 40f, 1 << LayerMask.NameToLayer("DiggingTerrain")))
		{
			//check if we have something in our shovel, but we're too high and didnt find any fill object in our trigger area
			if(vehicle.getFillState() > 0.0f)
			{
				// With no terrain below, a tipped non-front-loader shows cantUnloadHere if a ray
				// hits layersForCantUnloadMessage. Otherwise it pours out at 0.8 per second
				// without changing any terrain.
				if(!frontLoader && currentAngle <= unloadAngle)
				{
					RaycastHit test;
					if(Physics.Raycast(rayStart, -Vector3.up, out test, 40f, layersForCantUnloadMessage))
					{
						WbDialogueManager.showMessageWindow(cantUnloadHere, 4f, false, false, -13);
					}
					else
					{
						//NORMAL UNLOAD LIKE ON GRASS PLATTFORM / UNLOAD ON GROUND
						vehicle.setFillState(vehicle.getFillState()-(Time.deltaTime*0.8f), true);
						
						if(particles != null && !particles.isPlaying)
						{
							particles.Simulate(0.005f, true);
							particles.Play();
						}
						
						if(unloadSound != null && !soundPlayed)
						{
							WbAudioManager.registerComponentInWbAudioSource(unloadSound, this, WbAudioType.SFX, true, 0.5f, 1f, false, null, null, true, 1f, 0f, false, 1f);
							soundPlayed = true;
						}
					}
				}
				else if(frontLoader && currentAngle >= unloadAngle)
				{
					// A front loader pours out at 1 per second here.
					vehicle.setFillState(vehicle.getFillState()-(Time.deltaTime), true);
					
					if(particles != null && !particles.isPlaying)
					{
						particles.Simulate(0.005f, true);
						particles.Play();
					}
					
					if(unloadSound != null && !soundPlayed)
					{
						WbAudioManager.registerComponentInWbAudioSource(unloadSound, this, WbAudioType.SFX, true, 0.5f, 1f, false, null, null, true, 1f, 0f, false, 1f);
						soundPlayed = true;
					}
				}
			}
			else
			{
				// Empty shovel over no terrain: stops the effects and drops the terrain
				// references.
				soundPlayed = false;
				
				if(particles != null)
				{
					particles.Stop();
				}
				
				diggingParent = null;
				currentTerrain = null;
			}
			
			
			
			
			return;
		}
		else
		{	
			// Expects every collider on the DiggingTerrain layer to carry a WbDiggingTerrain; its
			// parent holds the shared vertex list that dig() edits.
			currentTerrain = raycastHit.transform.gameObject.GetComponent<WbDiggingTerrain>();
			diggingParent = currentTerrain.parent;
		
  
			// Nothing is dug when the parent has no child tiles or is concrete terrain.
			if(diggingParent.children.Count == 0)
				return;
			
			if(diggingParent.concreteTerrain)
				return;
			
			// The nearest vertex anchors both the underground test and dig()'s 2-unit radius.
			nearestVertex = diggingParent.NearestVertexTo(raycastHit.point);
			
			
			
			WbDiggingVertex rightMostVertex = null;
			WbDiggingVertex leftMostVertex = null;
			WbDiggingVertex leftInnerVertex = null;
			WbDiggingVertex rightInnerVertex = null;
			
			// A front loader also samples vertices 1 and 0.5 units to each side along the
			// vehicle's right axis, so the whole blade counts as underground if any of them is
			// above the shovel front.
			if(frontLoader)
			{
				rightMostVertex = diggingParent.NearestVertexTo(raycastHit.point + (this.transform.right*-1));
				leftMostVertex = diggingParent.NearestVertexTo(raycastHit.point + (this.transform.right));
				leftInnerVertex = diggingParent.NearestVertexTo(raycastHit.point + (this.transform.right*-1)*0.5f);
				rightInnerVertex = diggingParent.NearestVertexTo(raycastHit.point + (this.transform.right)*0.5f);
				
				if(debug)
				{
					DebugDraw.DrawSphere(rightMostVertex.worldPosition, 0.4f, Color.green);
					DebugDraw.DrawSphere(leftMostVertex.worldPosition, 0.4f, Color.green);
					DebugDraw.DrawSphere(leftInnerVertex.worldPosition, 0.4f, Color.green);
					DebugDraw.DrawSphere(rightInnerVertex.worldPosition, 0.4f, Color.green);
				}
				
			}
			
			
			// Underground means the shovel front is below the nearest vertex or below any
			// front-loader side sample.
			if(WorldFrontOfShovelOffset.y < nearestVertex.worldPosition.y || (frontLoader && (WorldFrontOfShovelOffset.y < rightMostVertex.worldPosition.y || WorldFrontOfShovelOffset.y < leftMostVertex.worldPosition.y || WorldFrontOfShovelOffset.y < leftInnerVertex.worldPosition.y || WorldFrontOfShovelOffset.y < rightInnerVertex.worldPosition.y) ))
			{
				underEarth = true;
				
				if(!frontLoader)
				{	
					// A non-front-loader loads only while its angle is increasing.
					if(movingForward)
					{
						diggingDirection = -1;
					
						dig(); // <- will pick up earth 
					}
				}
				else
				{
					diggingDirection = -1;
					dig();
					
					//START AUTOBREAK IF DIGGING ON FRONT LOADER
					
					WbVehicleControl vehicleControl = vehicle.vehicleControl;
					
					// At full throttle in a forward gear, digging cuts the motor, applies brake
					// and handbrake, and selects reverse.
					if(vehicleControl.motorInput == 1.0f && vehicleControl.gearInput > 0)
					{
						vehicleControl.motorInput = 0;
						vehicleControl.brakeInput = 1;
						vehicleControl.gearInput = -1;
						vehicleControl.handbrakeInput = 1;
					}
				}
			}
			else
			{
				
				underEarth = false;
				
				//Blocker
				
				if(currentAngle <= unblockAngle)
				{
					
					// Tilted to unblockAngle or less: releases every blocker child.
					if(blocker != null)
					{
						foreach(WbBlockComponentOnTriggerStay child in blocker.GetComponentsInChildren<WbBlockComponentOnTriggerStay>())
						{
							child.unblockComponents();
							child.setBlock(false);
						}
					}
				}
				else
				{
				
					if(!frontLoader)
					{
				
						if(blocker != null)
						{
							// A non-front-loader blocks once its front is more than 0.5 units
							// above the nearest vertex; a front loader blocks as soon as its front
							// is above it, unblocking first.
							if(WorldFrontOfShovelOffset.y - nearestVertex.worldPosition.y > 0.5f)
							{
								foreach(WbBlockComponentOnTriggerStay child in blocker.GetComponentsInChildren<WbBlockComponentOnTriggerStay>())
								{
									child.setBlock(true);
								}
							}
						}
					}
					else
					{
						if(blocker != null)
						{
							if(WorldFrontOfShovelOffset.y > nearestVertex.worldPosition.y)
							{
								foreach(WbBlockComponentOnTriggerStay child in blocker.GetComponentsInChildren<WbBlockComponentOnTriggerStay>())
								{
									child.unblockComponents();
									child.setBlock(true);
								}
							}
						}
					}
				}
				
				
				
				if(!frontLoader) 
				{
					// Above ground, loaded and at the unload angle (at or below for a
					// non-front-loader, at or above for a front loader): dumps onto the terrain.
					if(vehicle.getFillState() > 0.0f && currentAngle <= unloadAngle)
					{	
						diggingDirection = 1;
						dig(); // <- put earth
					}
				}
				else
				{
					if(vehicle.getFillState() > 0.0f && currentAngle >= unloadAngle)
					{
						diggingDirection = 1;
						dig(); // <- put earth
					}
				}
			}
			
			// Debug view: nearest vertex black, border vertices red, vertices shared with another
			// tile green, all others blue.
			if(debug)
			{
				DebugDraw.DrawSphere(nearestVertex.worldPosition, 0.4f, Color.black);
				
				for(int i = 0; i < diggingParent.vertices.Count; i++)
				{
					WbDiggingVertex vertex = diggingParent.vertices[i];
					Color color = Color.blue;
			
					if(vertex.isOnBorder == true)
					{
						color = Color.red;
					}
					else if(vertex.correspondent.Count > 0)
					{
						color = Color.green;
					}
			
					DebugDraw.DrawSphere(vertex.worldPosition, 0.2f, color);
				}
			}
		}
	}
	
	/// <summary>
	/// Shows or hides the particle object and clears old particles; on disable it also unregisters
	/// the unload sound.
	/// </summary>
	public override void enableComponent (bool enabled)
	{
	
		if(particles != null)
		{
			particles.gameObject.SetActive(enabled);
			particles.Clear(true);
		}
		
		if(!enabled)
		{
			//bucket turned off => deactivating sound
			WbAudioManager.unregisterComponentInWbAudioSource(unloadSound, this);
		}
	}
	
	public override void resetComponent ()
	{
		if(particles != null)
		{
			particles.Clear(true);
		}
	}
	
	/// <summary>
	/// Lowers or raises parent vertices near the ray hit, according to diggingDirection, and moves
	/// the matching amount into or out of the shovel fill.
	/// </summary>
	private void dig()
	{
		// Loading starts only at startDiggingAngle, and a front loader also stops past
		// maxDiggingAngle; dumping has no angle limit here.
		if (diggingDirection < 0 && currentAngle < startDiggingAngle)
			return;
		
		if (frontLoader && diggingDirection < 0 && currentAngle > maxDiggingAngle)
			return;
		
		// Rows are the vehicle's right, world up and horizontal forward, -(up × right); with right
		// = (1,0,0) the third row is (0,0,1).
		Vector3 column0 = this.transform.right;
		Vector3 column1 = Vector3.up;
		Vector3 column2 = -Vector3.Cross(Vector3.up, this.transform.right);
			
		Vector3.OrthoNormalize(ref column0, ref column1, ref column2);
			
		if(debug)
		{
			Debug.DrawLine(this.transform.position, this.transform.position + column0, Color.red); 	// X-Axis - red
			Debug.DrawLine(this.transform.position, this.transform.position + column1, Color.green); 	// Y-Axis - green
			Debug.DrawLine(this.transform.position, this.transform.position + column2, Color.blue);    // Z-Axis - blue
		}
		
		Matrix4x4 orientationMtx = new Matrix4x4();

		orientationMtx.SetRow(0, column0);
		orientationMtx.SetRow(1, column1);
		orientationMtx.SetRow(2, column2);
		orientationMtx[3,3] = 1;
		
		for(int i = 0; i < diggingParent.vertices.Count; i++)
		{	
			// Because the axes are rows, this projects the vertex-to-hit offset onto them: x is
			// the sideways distance and z the forward distance.
			Vector3 vertex = orientationMtx.MultiplyPoint3x4(raycastHit.point - diggingParent.vertices[i].worldPosition);
			
			float offsetLeftRight = 0;
			float offsetFrontBack = 0;
			
			if(diggingDirection < 0)
			{
				offsetLeftRight = loadLeftRight.Evaluate(Mathf.Abs(vertex.x));
				offsetFrontBack = loadFrontBack.Evaluate(Mathf.Abs(vertex.z));
			}
			else
			{
				offsetLeftRight = unloadLeftRight.Evaluate(Mathf.Abs(vertex.x));
				offsetFrontBack = unloadFrontBack.Evaluate(Mathf.Abs(vertex.z));
			}
			
			// Negative curve values exclude a vertex, and vertices more than 2 units from the
			// nearest vertex are skipped too.
			if(offsetLeftRight >= 0 && offsetFrontBack >= 0)
			{
				if(Vector3.Distance(nearestVertex.worldPosition, diggingParent.vertices[i].worldPosition) > 2.0f)
					continue;
				
			
				
				if(debug)
				{
					DebugDraw.DrawSphere(diggingParent.vertices[i].worldPosition, 0.4f, new Color(offsetLeftRight, 0, 0));
				}
				
				
				// Horizontal direction from the shovel front to the vertex, compared with forward
				// below.
				Vector3 vec1 = new Vector3(diggingParent.vertices[i].worldPosition.x, 0f, diggingParent.vertices[i].worldPosition.z) - new Vector3(WorldFrontOfShovelOffset.x, 0f, WorldFrontOfShovelOffset.z);
				float angle = Vector3.Angle(column2, vec1);
				
				float offset1, offset2;
				
				// Blends the two curves by direction: straight ahead or behind uses only
				// front-back, straight sideways only left-right; at 45 or 135 degrees each gets
				// half.
				if(angle < 90.0f)
				{
					offset1 = Mathf.InverseLerp(0, 90, angle)*offsetLeftRight;
					offset2 = Mathf.InverseLerp(90, 0, angle)*offsetFrontBack;
				}
				else
				{
					offset1 = Mathf.InverseLerp(180, 90, angle)*offsetLeftRight;
					offset2 = Mathf.InverseLerp(90, 180, angle)*offsetFrontBack;
				}
				
				
				// Negative when loading, positive when dumping.
				float deltaHeight = diggingDirection * (offset1 + offset2);
				
				if(deltaHeight < 0)
				{
					// Loads only if the added fill would not push it past 1.
					if(vehicle.getFillState() + (-deltaHeight*Time.deltaTime*loadSlowDown) <= 1.0f)
					{
						bool heightChanged = false;
						
						if(!frontLoader)
						{
							// A non-front-loader lowers down to maxDepth; a front loader only
							// lowers vertices above its front point, down to maxDepthFrontloader.
							diggingParent.changeHeight(i, deltaHeight * Time.deltaTime*LoadHeightChangeSpeed, diggingParent.maxDepth, 2, true);
							heightChanged = true;
						}
						//frontloader can't dig that depth!
						else if(diggingParent.vertices[i].worldPosition.y > WorldFrontOfShovelOffset.y)
						{
							diggingParent.changeHeight(i, deltaHeight * Time.deltaTime*LoadHeightChangeSpeed, diggingParent.maxDepthFrontloader, 2, true);
							heightChanged = true;
						}
					
					
						// Fill grows only for interior, unblocked vertices not yet at depth that
						// actually moved; elsewhere the height can change without adding to the
						// shovel.
						if (diggingParent.vertices[i].isOnBorder == false && diggingParent.vertices[i].isBlocked == false && !diggingParent.vertices[i].isDepthReached() && heightChanged == true)
						{
							diggingParent.vertices[i].changeColor(DiggingColors.earth, true);
							vehicle.setFillState(vehicle.getFillState() + (-deltaHeight*Time.deltaTime*loadSlowDown), true);
						}
						
					}
				}
				else
				{
					// A fill under 0.07 is discarded and the dump delay restarts.
					if(vehicle.getFillState() < 0.07)
					{
						vehicle.setFillState(0, true);
						
						waitFrames = 0;
					}
					
					if(particles != null)
					{
						if(vehicle.getFillState() > 0.0f)
						{
							if(!particles.isPlaying)
							{
								particles.Simulate(0.005f, true);
								particles.Play();
							}
							if(unloadSound != null && !soundPlayed)
							{
								WbAudioManager.registerComponentInWbAudioSource(unloadSound, this, WbAudioType.SFX, true, 0.5f, 1f, false, null, null, true, 1f, 0f, false, 1f);
								soundPlayed = true;
							}
						}
						else
						{
							particles.Stop();
						}
					}
					
					
					// Incremented once per dumped vertex in each call, so raising begins only
					// after more than 100 such counts since the last reset.
					waitFrames++;
					
					// Dumps only while the fill would stay at or above zero.
					if(waitFrames > 100 && vehicle.getFillState() - (deltaHeight*Time.deltaTime*unloadSlowDown) >= 0)
					{
						// Interior unblocked vertices are raised and recolored as earth.
						if (diggingParent.vertices[i].isOnBorder == false && diggingParent.vertices[i].isBlocked == false)
						{
							vehicle.setFillState(vehicle.getFillState() - (deltaHeight*Time.deltaTime*unloadSlowDown), true);
							
							diggingParent.changeHeight(i, deltaHeight * Time.deltaTime*UnloadHeightChangeSpeed, 10, 2, true);
							diggingParent.vertices[i].changeColor(DiggingColors.earth, true);
						}
						else if (diggingParent.vertices[i].isOnBorder == true)
						{
							//This empties the bucket if its above the terrain! Otherwise it will never load/unload earth here
							vehicle.setFillState(vehicle.getFillState() - (deltaHeight*Time.deltaTime*unloadSlowDown), true);
						}
					}
				}
				
			}
		}
		
		// Pushes all vertex changes to the child meshes, colliders and colors, recomputes normals
		// for the hit tile, then clears the change list; clearing must come last because the
		// updates read it.
		diggingParent.updateChangedChildrenVertices();
		diggingParent.updateChangedChildrenCollider(7);
		diggingParent.updateColors();
		currentTerrain.recalcNormals();

        diggingParent.clearChangedChildren();
	}
}
