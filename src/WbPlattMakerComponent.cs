/*
 * Rolls over plattmaker digging terrain and raises a per-vertex strength stored in the green
 * colour channel, while slowing the vehicle. The special-function input switches the effect on and
 * off. Each frame a downward raycast finds the terrain, the GUI and speed limits are updated, and
 * vertices within the curve footprint have their green channel increased, capped at the parent's
 * maxPlattmakerStrength. Speed limits are always calculated from the defaults captured in
 * initComponent.
 */
using UnityEngine;

class WbPlattMakerComponent:WbVehicleComponent {


	public AnimationCurve leftRight = new AnimationCurve();
	public AnimationCurve frontBack = new AnimationCurve();
	public float change = 0.5f;
	public bool isEnabled;
	/// <summary>
	/// Multiplies both speed limits while the roller is active; for example, 0.5 halves them.
	/// </summary>
	public float speedDecreaseFactor = 0.5f;
	public bool debug = true;

	float defaultMaxSpeedForwards = 120.5f;
	float defaultMaxSpeedBackwards = 15.5f;
	
	WbDiggingTerrainParent diggingParent;
	RaycastHit raycastHit;

	public override void initComponent () {
		if (vehicle.vehicleControl != null) {
			defaultMaxSpeedBackwards = vehicle.vehicleControl.maxSpeedBackward;
			defaultMaxSpeedForwards = vehicle.vehicleControl.maxSpeedForward;
		}
	}
	
	/// <summary>
	/// Only the press edge toggles, so holding the input does not flip the state every frame.
	/// </summary>
	public override void processInputs() {
		if (WbInputManager.getInputDown("specialVehicleFunction")) {
			isEnabled = !isEnabled;
			setVehicleSpeed(isEnabled);
			WbGUIManager.setSpecialVehicleFunctionActive(isEnabled);
		}
	}
	
	public override void updateComponent() {

		// The ray starts 10 units above the vehicle and reaches 30 units, so it covers ground from
		// 10 above to 20 below.
		Vector3 raycastOrigin = new Vector3 (this.transform.position.x, this.transform.position.y+10, this.transform.position.z);

		if(!Physics.Raycast(raycastOrigin, Vector3.down, out raycastHit, 30, 1<<LayerMask.NameToLayer("DiggingTerrain"))) {	
			WbGUIManager.showSpecialVehicleFunction (false, WbSpecialVehicleFunction.Roller);
			setVehicleSpeed(false);
			return;
		}

		if (debug)
			Debug.DrawLine (raycastOrigin, raycastHit.point, Color.red);
		
		WbDiggingTerrain thisTerrain = raycastHit.transform.gameObject.GetComponent<WbDiggingTerrain>();

		
		
		diggingParent = thisTerrain.parent;
		
		// On non-plattmaker terrain the speed is restored, but the GUI indicator is not hidden
		// here.
		if (!diggingParent.plattmakerTerrain) {
			setVehicleSpeed(false);
			return;
		}
		
		WbGUIManager.showSpecialVehicleFunction (true, WbSpecialVehicleFunction.Roller);

		if (!isEnabled) {
			setVehicleSpeed(false);
			endAudio();
			return;
		}

		setVehicleSpeed(true);
		
		startAudioLoop();
		

		// This is the same heading-only frame as in the unloader: right, world up and a level
		// forward, whose rows turn world offsets into lateral and forward distances.
		Vector3 rightAux = transform.right;
		Vector3 upAux = Vector3.up;
		Vector3 forwardAux = - Vector3.Cross(Vector3.up, transform.right);
		Vector3.OrthoNormalize (ref rightAux, ref upAux, ref forwardAux);

		if (debug) {
			Debug.DrawLine(transform.position, transform.position + rightAux, Color.red);
			Debug.DrawLine(transform.position, transform.position + upAux, Color.green);
			Debug.DrawLine(transform.position, transform.position + forwardAux, Color.blue);
		}
		
		
		Matrix4x4 matrix = new Matrix4x4 ();
		matrix.SetRow (0, rightAux);
		matrix.SetRow (1, upAux);
		matrix.SetRow (2, forwardAux);
		matrix [3, 3] = 1;




		
		
		for(int i = 0; i<diggingParent.vertices.Count; i++) {

			Vector3 dist = matrix.MultiplyPoint3x4(raycastHit.point - diggingParent.vertices[i].worldPosition);
			
			float leftRightFactor = leftRight.Evaluate(Mathf.Abs(dist.x));
			float frontBackFactor = frontBack.Evaluate(Mathf.Abs(dist.z));
			
			// frontBack only decides whether a vertex is inside the footprint; only leftRight sets
			// the size of the change.
			if(leftRightFactor >= 0  && frontBackFactor >= 0) {

				if (debug)
					DebugDraw.DrawSphere(diggingParent.vertices[i].worldPosition, 0.4f, new Color(leftRightFactor,0,0));


				Vector3 dist2 = new Vector3(diggingParent.vertices[i].worldPosition.x - raycastHit.point.x, 0, diggingParent.vertices[i].worldPosition.z - raycastHit.point.z);
				float angle = Vector3.Angle(forwardAux, dist2);
				
				float leftRightChange;
				
				// The weight grows from 0 straight ahead or behind to 1 at the side. For example,
				// 45° or 135° gives half of leftRightFactor.
				if(angle<90) {
					
					leftRightChange = Mathf.InverseLerp(0, 90, angle)*leftRightFactor;
					
				} else {

					leftRightChange = Mathf.InverseLerp(180, 90, angle)*leftRightFactor;

				}
				
				
				float strengthChange = 0;

				// Adds the change to the green channel and caps it at the maximum. Example: g 0.3
				// plus 0.4 gives 0.7, or 0.6 when the maximum is 0.6. There is no deltaTime
				// factor, so the gain happens per frame.
				if (diggingParent.vertices [i].color.g + leftRightChange <  diggingParent.maxPlattmakerStrength) {
						strengthChange = diggingParent.vertices [i].color.g + leftRightChange;
				} else {
						strengthChange = diggingParent.maxPlattmakerStrength;
				}

				// Border vertices are left unchanged. For the others, red is reset to 0, blue is
				// kept and alpha is set to 1.
				if(!diggingParent.vertices[i].isOnBorder)
					diggingParent.vertices[i].color = new Color(0, strengthChange, diggingParent.vertices[i].color.b, 1);
			}
		}
		
		diggingParent.updateColors();
	}
	
	/// <summary>
	/// The speed limit is only restored when this component's function group is the vehicle's
	/// current group.
	/// </summary>
	public override void enableComponent (bool enabled) {
		if (enabled) {
			if (vehicle.getCurrentComponentGroupName () == functionGroup) {
				setVehicleSpeed (isEnabled);
			}
			WbGUIManager.showSpecialVehicleFunction (false, WbSpecialVehicleFunction.Roller);
		} else {
			endAudio();
		}
	}
	
	/// <summary>
	/// Does nothing without vehicleControl. Otherwise it scales both limits from the stored
	/// defaults, so repeated calls do not add up.
	/// </summary>
	public void setVehicleSpeed(bool isActive) {
		if (vehicle.vehicleControl != null) {
			vehicle.vehicleControl.maxSpeedBackward = isActive ? defaultMaxSpeedBackwards * speedDecreaseFactor : defaultMaxSpeedBackwards;
			vehicle.vehicleControl.maxSpeedForward = isActive ? defaultMaxSpeedForwards * speedDecreaseFactor : defaultMaxSpeedForwards;
		}
	}
}
