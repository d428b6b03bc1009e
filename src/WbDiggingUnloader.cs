/*
 * Lets a vehicle dump its load onto digging terrain by lifting vertices under a tipping body, and
 * defines the per-vertex record that terrain edits go through. While targetInput is held,
 * processInputs probes the ground and blocks or frees that input on the rotation-limit components,
 * so tipping only works over digging terrain. Each frame, updateComponent reads the first rotation
 * component's rotationState. Above unloadThreshold it weights nearby parent vertices by two
 * curves, passes height changes to the parent, lowers the fill state and has the parent rebuild
 * its meshes. WbDiggingVertex keeps world, start and target heights and writes each edit back into
 * its terrain's local vertex array.
 */
using UnityEngine;
using System.Collections.Generic;







public class WbDiggingUnloader:WbVehicleComponent {

	public Vector3 raycastDirection = Vector3.down;

	/// <summary>
	/// Added to the local position before TransformPoint, so it is in local units; the probe in
	/// processInputs is also shifted by -0.5 on local z.
	/// </summary>
	public Vector3 raycastOffset = Vector3.zero;

	public float raycastLength = 10;
	/// <summary>
	/// Both height and fill changes per frame are divided by this value, so doubling it halves the
	/// unload rate; it must not be zero.
	/// </summary>
	public float unloadTime = 10;
	/// <summary>
	/// Unloading needs rotationState above this value, and particles stop below it; at exactly this
	/// value the particles are left as they were.
	/// </summary>
	public float unloadThreshold = 0.2f;
	/// <summary>
	/// Both curves take the absolute lateral or forward distance from the hit point. A negative
	/// result excludes the vertex, so the curves set the footprint as well as the strength.
	/// </summary>
	public AnimationCurve leftRight;
	public AnimationCurve frontBack;
	/// <summary>
	/// Only element 0 drives unloading, while every element has targetInput blocked or freed;
	/// updateComponent indexes [0], so the array must not be empty.
	/// </summary>
	public WbRotationLimitComponent[] parentRotationComponents;
	public string targetInput;
	public ParticleSystem particles;
	public string unloadErrorMessage = "canNotUnloadHere";
	public int unloadErrorMessageWaitTime = 5;
	/// <summary>
	/// Time.time of the last error message, which together with unloadErrorMessageWaitTime limits
	/// how often the message is shown.
	/// </summary>
	private float unloadErrorMessageTime = 0;
	public LayerMask layerToCheck;

	private Vector3 raycastOrigin;
	private RaycastHit raycastHit;

	private WbDiggingTerrainParent diggingParent;

	/// <summary>
	/// Set only by enableComponent(true); until then it is 0, so the layer checks compare against
	/// layer 0.
	/// </summary>
	LayerMask diggingTerrainLayer;


	public override void processInputs() {
		if (WbInputManager.getInput(targetInput)) {

			if (parentRotationComponents == null)
				return;

			Vector3 origin = transform.TransformPoint(transform.localPosition + raycastOffset + new Vector3(0,0,-0.5f));
			RaycastHit hit;
			Physics.Raycast(origin, raycastDirection, out hit, raycastLength, layerToCheck);

			// When the raycast misses, hit keeps its default value and its collider is null, so a
			// miss and a wrong layer are handled the same way.
			if (hit.collider == null || hit.collider.gameObject.layer != diggingTerrainLayer) {
				// Example: with a wait time of 5, a message shown at t=12 is not shown again
				// before t=17, but the input stays blocked in the meantime.
				if (Time.time > unloadErrorMessageTime + unloadErrorMessageWaitTime) {
					WbDialogueManager.showMessageWindow(unloadErrorMessage, 5, false,false,-10);
					unloadErrorMessageTime = Time.time;
				}
				foreach (WbVehicleComponent c in parentRotationComponents) {
					c.blockInput(targetInput);
				}
			} else {
				foreach (WbVehicleComponent c in parentRotationComponents) {
					c.freeInput(targetInput);
				}
			}
			
		}
	}




	public override void updateComponent() {

		if (parentRotationComponents==null) {
			Debug.LogWarning("WbDiggingUnloader: No LimitRotationComponent added");
			return;
		}
		
		
		// This branch does not return, so a low rotationState still reaches the fill check and the
		// unload code below, which then does nothing.
		if(parentRotationComponents[0].rotationState < unloadThreshold) {
		    if(particles!=null) {
		        particles.Stop();
		        particles.gameObject.SetActive(false);
		    }
		}

		// An empty load ends the step before any raycast, so an empty vehicle never changes the
		// terrain.
		if (vehicle.getFillState() == 0) {
			if(particles!=null) {
				particles.Stop();
				particles.gameObject.SetActive(false);
			}
			return;
		}

		raycastOrigin = transform.TransformPoint(transform.localPosition + raycastOffset);
		if (!Physics.Raycast(raycastOrigin, raycastDirection, out raycastHit, raycastLength, layerToCheck))
			return;
		
		if (raycastHit.collider.gameObject.layer != diggingTerrainLayer) 
			return;

		Debug.DrawLine(raycastOrigin, raycastHit.point, Color.green);
		WbDiggingTerrain thisTerrain = raycastHit.transform.gameObject.GetComponent<WbDiggingTerrain>();

		
		
		diggingParent = thisTerrain.parent;
		
		// Walls and concrete terrain take no material, but the particles keep whatever state they
		// already had.
		if (diggingParent.isWall || diggingParent.concreteTerrain)
			return;
		
		
		if (parentRotationComponents[0].rotationState > unloadThreshold) {
			if(particles!=null) {
				particles.gameObject.SetActive(true);
				particles.Play();
			}
			
			
			// OrthoNormalize keeps the right vector's direction, makes world up perpendicular to
			// it, and then sets forward perpendicular to both. This gives a frame that turns with
			// the vehicle's heading but ignores its pitch and roll.
			Vector3 rightAux = transform.right;
			Vector3 upAux = Vector3.up;
			Vector3 forwardAux = -Vector3.Cross(Vector3.up, transform.right);
			Vector3.OrthoNormalize (ref rightAux, ref upAux, ref forwardAux);
			
			
			// The rows are the basis vectors, so multiplying a world offset gives its lateral (x),
			// vertical (y) and forward (z) parts in that frame.
			Matrix4x4 matrix = new Matrix4x4 ();
			matrix.SetRow (0, rightAux);
			matrix.SetRow (1, upAux);
			matrix.SetRow (2, forwardAux);
			matrix [3, 3] = 1;
			
			
			
			for(int i = 0; i<diggingParent.vertices.Count; i++) {
				
				Vector3 dist = matrix.MultiplyPoint3x4(raycastHit.point - diggingParent.vertices[i].worldPosition);
				
				float leftRightFactor = leftRight.Evaluate(Mathf.Abs(dist.x));
				float frontBackFactor = frontBack.Evaluate(Mathf.Abs(dist.z));
				
				if(leftRightFactor >= 0  && frontBackFactor >= 0) {
					
					

					// The angle is measured on the horizontal plane between forward and the
					// direction from the hit point to the vertex, and ranges from 0 to 180.
					Vector3 dist2 = new Vector3(diggingParent.vertices[i].worldPosition.x - raycastHit.point.x, 0, diggingParent.vertices[i].worldPosition.z - raycastHit.point.z);
					float angle = Vector3.Angle(forwardAux, dist2);

					float leftRightChange;
					float frontBackChange;
					
					// The weights move linearly between the two curves by direction and always add
					// up to 1. At 30° the result is lr·1/3 + fb·2/3, at 90° only lr is used, and
					// at 150° it is lr·1/3 + fb·2/3 again.
					if(angle<90) {
						 leftRightChange = Mathf.InverseLerp(0, 90, angle)*leftRightFactor;
						 frontBackChange = Mathf.InverseLerp(90, 0, angle)*frontBackFactor;
						
					} else {
						 leftRightChange = Mathf.InverseLerp(180, 90, angle)*leftRightFactor;
						 frontBackChange = Mathf.InverseLerp(90, 180, angle)*frontBackFactor;
					}
					
					
					float preHeightChange = leftRightChange + frontBackChange;
					
					
					float halbTime = 1/unloadTime; 
					
					

					List<WbDiggingVertex> myNeighbors = diggingParent.vertices[i].neighbors;

					// A vertex is skipped when any neighbour inside the footprint lies more than
					// 0.5 below it, so material is not piled onto a step edge. Vertices with no
					// neighbours are always changed.
					if(myNeighbors.Count != 0) {

						bool neigborScore = true;


						for(int nn=0;nn<myNeighbors.Count;nn++) {
							Vector3 dist3 = matrix.MultiplyPoint3x4(raycastHit.point - myNeighbors[nn].worldPosition);
							
							float leftRightFactor5 = leftRight.Evaluate(Mathf.Abs(dist3.x));
							float frontBackFactor6 = frontBack.Evaluate(Mathf.Abs(dist3.z));

							if(leftRightFactor5 >= 0  && frontBackFactor6 >= 0 && myNeighbors[nn].worldPosition.y < diggingParent.vertices[i].worldPosition.y-0.5f){
								neigborScore = false;
							}
						}
						if(neigborScore) {
							// Example: with rotationState 1, preHeightChange 1, deltaTime 0.02 and
							// unloadTime 10, the height changes by 0.002. Fill drops by 0.0002 for
							// each vertex changed, so a wider footprint empties the load faster.
							diggingParent.changeHeight(i, parentRotationComponents[0].rotationState * preHeightChange * Time.deltaTime *halbTime, -10, 2, true);
							vehicle.setFillState(vehicle.getFillState() - parentRotationComponents[0].rotationState * 0.1f * Time.deltaTime * halbTime,true);
						} 
					} else {
						
						diggingParent.changeHeight(i, parentRotationComponents[0].rotationState * preHeightChange * Time.deltaTime *halbTime, -10, 2, true);
						vehicle.setFillState(vehicle.getFillState() - parentRotationComponents[0].rotationState * 0.1f * Time.deltaTime * halbTime,true);
					}
					
				}
				
			}
			// Mesh and collider rebuilds run once per frame after all vertex edits, not once per
			// vertex.
			diggingParent.updateChangedChildrenCollider(10);
			diggingParent.updateChangedChildrenVertices();
			diggingParent.updateChangedChildrenNormals();
			diggingParent.updateColors();
			
		}
	}


	/// <summary>
	/// This call must come before the layer checks, because it is what resolves
	/// diggingTerrainLayer.
	/// </summary>
	public override void enableComponent (bool enabled) {
		if (!enabled) {
			if(particles!=null) {
				particles.Stop();
				particles.gameObject.SetActive(false);
			}
		} else {
			diggingTerrainLayer = LayerMask.NameToLayer ("DiggingTerrain");
		}
	}
	
	public override void resetComponent() {
		if(particles!=null) {
			particles.Stop();
			particles.gameObject.SetActive(false);
		}
	}
}




/// <summary>
/// One terrain vertex, linked to its owning terrain by index. Its edits go into that terrain's
/// local vertex array.
/// </summary>
public class WbDiggingVertex {
	
	public WbDiggingTerrain diggingTerrain;
	
	public int indexInTerrain;
	
	public Vector3 worldPosition;
	
	public bool isOnBorder;
	
	public Color color;

	public Vector3 startPosition;
	
	/// <summary>
	/// These are the vertices that changeColor and setBlocked pass changes on to.
	/// </summary>
	public List<WbDiggingVertex> correspondent = new List<WbDiggingVertex>();

	public List<WbDiggingVertex> neighbors;

	/// <summary>
	/// When includedInProgress is set, changeHeight refuses to lower the vertex below this world
	/// height, and isDepthReached compares against it.
	/// </summary>
	public float targetheight;

	public bool includedInProgress = true;

	public bool isBlocked;


	private bool startPositionSet;
	public int nbOfNeigbors;

	
	/// <summary>
	/// The startPositionSet check is always true inside a constructor, so startPosition is always
	/// the position given at construction and acts as the reference for the depth and height
	/// limits.
	/// </summary>
	public WbDiggingVertex(WbDiggingTerrain _diggingTerrain, int _indexInTerrain, Vector3 _worldPosition, bool _isOnBorder, Color _color) {
		neighbors = new List<WbDiggingVertex>();
		diggingTerrain = _diggingTerrain;
		indexInTerrain = _indexInTerrain;
		worldPosition = _worldPosition;
		isOnBorder = _isOnBorder;
		color = _color;
		if (!startPositionSet) {
			startPosition = _worldPosition;
			startPositionSet = true;
		}
	}

	public WbDiggingVertex(WbDiggingTerrain _diggingTerrain, int _indexInTerrain, Vector3 _worldPosition)
	{
		neighbors = new List<WbDiggingVertex>();
		diggingTerrain = _diggingTerrain;
		indexInTerrain = _indexInTerrain;
		worldPosition = _worldPosition;
		if (!startPositionSet) {
			startPosition = _worldPosition;
			startPositionSet = true;
		}
	}
	
	/// <summary>
	/// Unlike changeHeight, this ignores blocking and all limits.
	/// </summary>
	public void setHeight(float height) {
		worldPosition.y = height;
		diggingTerrain.vertices[indexInTerrain] = diggingTerrain.toLocalPoint(worldPosition);
	}
	
		
	
	
	/// <summary>
	/// Returns false and leaves the vertex unchanged when it is blocked or would pass a limit.
	/// maxDepth is added to the start height, so it is expected to be negative. Example: with start
	/// y 5 and maxDepth -10, a change from 5 by -0.5 gives 4.5, which is above -5 and is accepted.
	/// </summary>
	public bool changeHeight(float height, float maxDepth, float maxHeight) {
		
		if(isBlocked)
			return false;

		if (height < 0) {
			if (worldPosition.y + height < startPosition.y + maxDepth)
				return false;
			
			if (includedInProgress)
				if(worldPosition.y + height - targetheight <0)
					return false;
		} else {
			
			if (worldPosition.y + height > startPosition.y + maxHeight)
				return false;
		}
		
		worldPosition.y = worldPosition.y + height;
		
		diggingTerrain.vertices[indexInTerrain] = diggingTerrain.toLocalPoint(worldPosition);
		
		return true;
	}
	
	
	/// <summary>
	/// Correspondents are called with false, so the change goes only one level deep and cannot
	/// loop.
	/// </summary>
	public void changeColor(Color _color, bool withCorrespondent) {
		color = _color;
		if (withCorrespondent) {
			foreach(WbDiggingVertex v in correspondent) {
				v.changeColor(_color, false);
			}
		}
	}

	public float getHeightDifferenceFromStart() {
		return worldPosition.y - startPosition.y;
	}

	/// <summary>
	/// Returns 0 when the terrain's current-position array does not match its vertex count, which
	/// covers an array that has not been filled yet.
	/// </summary>
	public float getHeightDifferenceFromCurrent() {
		if (diggingTerrain.getCurrentPosition ().Length == diggingTerrain.vertices.Length) {
						return worldPosition.y - diggingTerrain.getCurrentPosition () [indexInTerrain];
				} else {
			return 0;
		}
	}
	
	/// <summary>
	/// Both checks allow a tolerance of 0.1. A current-position entry of exactly 0 counts as not
	/// reached; when that array is null, reaching the depth counts as reached.
	/// </summary>
	public bool isDepthReached() {
		if (includedInProgress)
		{
			if (worldPosition.y <= targetheight+0.1f) {
				return true;
			}
		} else if (worldPosition.y <= startPosition.y + diggingTerrain.parent.maxDepth+0.1f) {
			if (diggingTerrain.getCurrentPosition () != null && diggingTerrain.getCurrentPosition()[indexInTerrain] == 0) {
				return false;
			}
			return true;
		}
		return false;
	}
	
	public Vector3 getNormal() {
		return diggingTerrain.normals[indexInTerrain];
	}
	
	/// <summary>
	/// Gives the height still above start+depth, clamped at 0. Example: with start y 5, depth -2
	/// and y 4, the result is 1.
	/// </summary>
	public float diffToDepth(float depth) {
		if (startPosition.y + depth <= worldPosition.y) {
			return worldPosition.y - (startPosition.y + depth);
		} else {
			return 0;
		}
	}

	/// <summary>
	/// changedVertices records the vertices already visited, so cycles among correspondents end.
	/// While blockedVertices is empty, only enabling a block allocates the array; a disable call
	/// then does nothing.
	/// </summary>
	public void setBlocked(bool enabled, List<WbDiggingVertex> changedVertices = null) {

		if (changedVertices == null)
						changedVertices = new List<WbDiggingVertex> ();

		if (changedVertices.Contains (this))
			return;

		if (diggingTerrain.blockedVertices.Length == 0) {
			if (enabled) {
				diggingTerrain.blockedVertices = new bool[diggingTerrain.vertices.Length];
				diggingTerrain.blockedVertices [indexInTerrain] = true;
				changedVertices.Add (this);
				foreach (WbDiggingVertex v in correspondent) {
					v.setBlocked (enabled, changedVertices);
				}
			}
		} else {
			diggingTerrain.blockedVertices [indexInTerrain] = enabled;
			changedVertices.Add (this);
			foreach (WbDiggingVertex v in correspondent) {
				v.setBlocked (enabled, changedVertices);
			}
		}
	}
}
