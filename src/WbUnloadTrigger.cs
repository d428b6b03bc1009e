using UnityEngine;

public class WbUnloadTrigger : MonoBehaviour{
	public string vehicleId;
	public bool checkLocation;
	public string locationName;
	public float unloadReward;
	/// <summary>
	/// 0 means no baseline. The next stay records one.
	/// </summary>
	float lastFillState;
	
	void OnTriggerStay(Collider other) {
		if (checkLocation && !WbLocationManager.containsVehcile (vehicleId, locationName)) {
			lastFillState = 0;
		return;
		}

		WbVehicle vehicle = other.attachedRigidbody.gameObject.GetComponent<WbVehicle>();
		if (vehicle != null && vehicle.vehicleID == vehicleId) {
			if (lastFillState == 0) {
				lastFillState = vehicle.getFillState();
			} else if (vehicle.getFillState() > 0 && lastFillState > vehicle.getFillState()) {
				// Each drop pays drop × unloadReward, truncated; the unpaid part carries to the next step. A drop of 0.8→0.75 at 100 pays 5.
				// A rise or an empty load resets the baseline.
				int payout = (int)((lastFillState - vehicle.getFillState()) * unloadReward);
				if (payout != 0) {
					WbPlayerManager.addPlayerMoney(payout);
					lastFillState -= payout / unloadReward;
				}
			} else {
				lastFillState = 0;
			}
		}
	}
}
