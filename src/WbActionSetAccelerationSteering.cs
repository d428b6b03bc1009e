/*
 * Turns accelerometer steering on or off for a sub-mission. With setDirect, the value of enable is
 * applied both at start and at the end of the sub-mission. Otherwise the earlier setting can be
 * remembered at start and put back at the end.
 */
using UnityEngine;

public class WbActionSetAccelerationSteering: WbMissionAction
{
	public bool enable = true;
	public bool setDirect;
	public bool resetToPreviousValue = true;
	
	private bool accelerationEnabledBefore;
	
	public override void initAction()
	{
		if ( setDirect )
		{
			WbGUIManager.enableAccelerometer( enable );
		}
		else
		{
			if ( resetToPreviousValue )
			{
				if ( !WbGUIManager.getAccelerometer() )
				{
					accelerationEnabledBefore = false;
				}
				else
				{
					accelerationEnabledBefore = true;
				}
			}
			
			WbGUIManager.enableAccelerometer( enable );
		}
	}

	public override bool doAction()
	{
		return true;
	}

	public override void onEndSubMission()
	{
		if ( setDirect )
		{
			WbGUIManager.enableAccelerometer( enable );
		}
		else
		{
			// When neither setDirect nor resetToPreviousValue is set, the value chosen in
			// initAction stays after the sub-mission.
			if ( resetToPreviousValue )
			{
				if ( !accelerationEnabledBefore )
				{
					WbGUIManager.enableAccelerometer( false );
				}
				else
				{
					WbGUIManager.enableAccelerometer( true );
				}
			}
		}
	}
}
