/*
 * Sets the linked proximity observer's hasHitPlayer flag while this trigger overlaps one of three
 * named objects, and clears it when that object exits.
 */
using UnityEngine;

public class WbNpcCarComponent : MonoBehaviour {

	public WbCarProximityObserver proximityObserver;
	private Rigidbody rb;
	public BoxCollider coll;
	public BoxCollider trig;
	public float maxSpeed = 4f;

	public void Start(){
		rb = GetComponent<Rigidbody>();
	}

	public void OnTriggerEnter(Collider other){
		if(proximityObserver != null){
			// Names must match exactly. An exit by any one of them clears the flag, even if
			// another is still inside.
			if(other.gameObject.name == "VehicleTrigger" || other.gameObject.name == "VehicleArea" || other.gameObject.name == "Body02")
			{
				proximityObserver.hasHitPlayer = true;
				
			}
		}
	}

	public void OnTriggerExit(Collider other){
		if(proximityObserver != null){
			if(other.gameObject.name == "VehicleTrigger" || other.gameObject.name == "VehicleArea" || other.gameObject.name == "Body02")
			{
				proximityObserver.hasHitPlayer = false;
				
			}
		}
	}
}
