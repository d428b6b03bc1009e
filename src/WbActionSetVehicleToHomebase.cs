/*
 * Sends the vehicle with vehicleId back to its home base when the action starts and finishes at
 * once.
 */
using UnityEngine;

public class WbActionSetVehicleToHomebase : WbMissionAction
{
	public string vehicleId = string.Empty;

	public override void initAction()
	{
		WbVehicleManager.instance.resetToHomebase( vehicleId, true );
	}

	public override bool doAction()
	{
		return true;
	}
}
