/*
 * Creates a map marker from the configured id, type, name, text and jump flag when the action
 * starts, and removes it by markerId when the sub-mission ends. On restore the marker is created
 * again if the action was running or had ended inside a still active sub-mission.
 */
using UnityEngine;

public class WbActionSetMarker : WbMissionAction
{
	public bool isJumpable;
	public string markerId = string.Empty;
	public Vector3 position = Vector3.zero;
	public WbMapMarkerType markerType = WbMapMarkerType.Mission;
	public string markerName = string.Empty;
	public string markerText = string.Empty;

	public override void initAction()
	{
		WbMapMarker missionMarker = WbMapManager.instance.createMapMarker( null );
		missionMarker.markerId = markerId;
		missionMarker.markerType = markerType;
		missionMarker.markerName = markerName;
		missionMarker.markerText = markerText;
		missionMarker.isJumpable = isJumpable;
		// A zero vector means no position was given, so the marker goes to the mission site; a
		// marker cannot be set at the world origin this way.
		if ( position != Vector3.zero )
		{
			missionMarker.transform.position = position;
		}
		else
		{
			missionMarker.transform.position = mission.getSitePosition();
		}
	}

	public override bool doAction()
	{
		return true;
	}
	
	public override void endAction()
	{
	}

	public override void onEndSubMission()
	{
		WbMapManager.instance.removeMapMarker( markerId, false );
	}
	
	public override void onRestore()
	{
		state = getParameter< WbMissionActionState >( "state" );
		if ( state == WbMissionActionState.Started || ( state == WbMissionActionState.Ended && subMission.state == WbMissionState.Active ) )
		{
			initAction();
		}
	}

	public override void onStore()
	{
		addParameter( "state", state );
	}
}
