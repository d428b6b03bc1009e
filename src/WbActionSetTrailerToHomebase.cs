/*
 * Sends a trailer back to its home base. If disconnectTrailer is set and a truck is attached, the
 * trailer is first detached through that truck's WbTruckConnector.
 */
using UnityEngine;

public class WbActionSetTrailerToHomebase : WbMissionAction
{
	public string trailerId = string.Empty;
	public bool disconnectTrailer = true;

	public override void initAction()
	{
		if ( disconnectTrailer )
		{
			// The trailer lookup is repeated for each check; a missing trailer or a trailer with
			// no truck skips the detach.
			if ( WbVehicleManager.getTrailer( trailerId ) != null && WbVehicleManager.getTrailer( trailerId ).connectedVehicle != null )
			{
				WbVehicleManager.getTrailer( trailerId ).connectedVehicle.GetComponent< WbTruckConnector >().disconnectFromTrailer( false );
			}
		}
		
		WbVehicleManager.instance.resetToHomebase( trailerId, true );
	}

	public override bool doAction()
	{
		return true;
	}
}
