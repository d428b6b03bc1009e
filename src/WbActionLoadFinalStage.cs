/*
 * Replaces the mission's current stage with the final-stage prefab, placed at the mission site and
 * parented to this action. The previous currentStage is destroyed first, so the old stage does not
 * stay alongside the new one. onRestore reloads the stage for a Started action, or for an Ended
 * one while its sub-mission is active.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionLoadFinalStage : WbMissionAction 
{
	private const string MISSION_RESOURCES_PATH = "Missions/Mission";
	private const string EVENT_RESOURCES_PATH = "Events/Event";
	
	public bool eventMission = false;
	public string missionNr = string.Empty;
	
	public override void initAction()
	{
		if(mission.currentStage != null)
		{
			GameObject.Destroy(mission.currentStage);
		}
		
		string resourcesPath = eventMission ? EVENT_RESOURCES_PATH : MISSION_RESOURCES_PATH;
		
		// Path example: missionNr "4" loads Missions/Mission4/99-StageFinal, or
		// Events/Event4/99-StageFinal when eventMission is set.
		GameObject stage = (GameObject)Instantiate(Resources.Load(resourcesPath + missionNr + "/99-StageFinal"));
		stage.transform.parent = this.transform;
		stage.transform.position = mission.getSitePosition();
		stage.transform.eulerAngles = mission.getSiteRotation();
		
		mission.currentStage = stage;
	}

	public override bool doAction()
	{
		return true;
	}
	
	public override void onRestore()
	{
		state = getParameter<WbMissionActionState>("state");
		if(state == WbMissionActionState.Started || (state == WbMissionActionState.Ended && this.subMission.state == WbMissionState.Active))
		{
			initAction();
		}
	}
	
	public override void onStore()
	{
		addParameter("state", state);
	}
}
