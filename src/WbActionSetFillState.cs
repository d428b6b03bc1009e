/*
 * Sets a vehicle's fill state by id. It works either on an unlocked vehicle, telling setFillState
 * whether that vehicle is the one in use, or on a still locked vehicle found through
 * getLockedVehicle. The action ends after one pass whether or not a vehicle changed, and it stores
 * nothing.
 */
using UnityEngine;

public class WbActionSetFillState : WbMissionAction
{
	public string vehicleId = string.Empty;
	public float fillState;
	public bool lockedVehicle;
	
	private bool isDone;

	public override void initAction()
	{
		if ( !lockedVehicle )
		{
			bool usedInCurrentVehicle = false;
			// The second argument to setFillState is true only when the target is the current
			// vehicle.
			if ( WbVehicleManager.getCurrentVehicle().vehicleID == vehicleId )
			{
				usedInCurrentVehicle = true;
			}
			
			if ( WbVehicleManager.isVehicleUnlocked( vehicleId ) )
			{
				WbVehicleManager.getVehicle( vehicleId ).setFillState( fillState, usedInCurrentVehicle );
			}
		}
		else
		{
			// In locked mode only a vehicle that is still locked is changed; an unlocked one is
			// skipped.
			if ( !WbVehicleManager.isVehicleUnlocked( vehicleId ) )
			{
				WbVehicle vehicle = WbVehicleManager.getLockedVehicle( vehicleId );
				if ( vehicle != null )
				{
					vehicle.setFillState( fillState, false );
				}
			}
		}
		
		isDone = true;
	}

	public override bool doAction()
	{
		return isDone;
	}

	public override void onRestore()
	{
	}

	public override void onStore()
	{
	}

	public override void onEndSubMission()
	{
	}
}
