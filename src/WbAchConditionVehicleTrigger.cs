/*
 * Marks an achievement condition as met when a vehicle or trailer arrives, either through this
 * object's own trigger collider or through the "vehicleEnteredLocation" event for the assigned
 * location. An empty vehicleId accepts any vehicle or trailer; otherwise only a matching vehicleID
 * counts. Each change calls the owning achievement's updateAchievement so it recounts its
 * conditions.
 */
using UnityEngine;

public class WbAchConditionVehicleTrigger : WbAchievementCondition {
	
	public string vehicleId = string.Empty;
	public bool vehicleEnter;
	public bool clearOnTriggerExit;
	[HideInInspector]
	public WbLocation location;
	
	private BoxCollider bc;
	
	public void Awake() {
		// The subscription is made at Awake, regardless of whether the condition has been started.
		WbEventManager.subscribeEvent("vehicleEnteredLocation",onCheckEvent);
	}
	
	public void OnTriggerEnter(Collider other) {
		// Once vehicleEnter is true, further entries are ignored until resetCondition runs or a
		// trigger exit clears it with clearOnTriggerExit.
		if(!vehicleEnter) {
			if(other.attachedRigidbody.gameObject.GetComponent<WbVehicle>() != null) {
				if(vehicleId != string.Empty) {
					vehicleEnter = (other.attachedRigidbody.gameObject.GetComponent<WbVehicle>().vehicleID == vehicleId);
				}
				else {
					vehicleEnter = true;
				}
			}
			else if(other.attachedRigidbody.gameObject.GetComponent<WbTrailer>() != null) {
				if(vehicleId != string.Empty) {
					vehicleEnter = (other.attachedRigidbody.gameObject.GetComponent<WbTrailer>().vehicleID == vehicleId);
				}
				else {
					vehicleEnter = true;
				}
			}
			
			if(achievement != null) {
				achievement.updateAchievement();
			}
		}
	}
	
	public void OnTriggerExit(Collider other) {
		if(clearOnTriggerExit) {
			vehicleEnter = false;
			
			if(achievement != null) {
				achievement.updateAchievement();
			}
		}
	}
	
	
	public override void initCondition() {
		// A trigger box is added only when no location is assigned, because a location is matched
		// through the event instead; the layer is set in both cases.
		if(location == null && bc == null) {
			bc = gameObject.AddComponent<BoxCollider>();
			bc.isTrigger = true;
		}
		gameObject.layer = LayerMask.NameToLayer("VehicleTrigger");
	}
	
	public override bool checkCondition() {
		return vehicleEnter;
	}
	
	public override void resetCondition() {
		vehicleEnter = false;
	}
	
	public override void endCondition() {
		if(bc != null) {
			Destroy(bc);
		}
	}
	
	public void onCheckEvent(WbEventParameter wbep) {
		if(location == wbep.getValue<WbLocation>("location")) {
			if(vehicleId != string.Empty) {
				if(wbep.getValue<string>("vehicleID") == vehicleId) {
					vehicleEnter = true;
					WbEventManager.unsubscribeEvent("vehicleEnteredLocation",onEventUnsubscribe);
				}
			}
			else {
				vehicleEnter = true;
				WbEventManager.unsubscribeEvent("vehicleEnteredLocation",onEventUnsubscribe);
			}
		}
		// The achievement is refreshed on every event, whether or not it matched this location.
		if(achievement != null) {
			achievement.updateAchievement();
		}
	}
	
	public void onEventUnsubscribe(WbEventParameter parameter) {
		
	}
}
