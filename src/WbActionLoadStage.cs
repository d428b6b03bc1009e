/*
 * Swaps the mission's current stage for a numbered stage prefab placed at the mission site. The
 * old currentStage is destroyed before the new one is instantiated, parented to this action and
 * stored. onRestore reloads it for a Started action, or for an Ended one whose sub-mission is
 * still active.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionLoadStage : WbMissionAction 
{
	private const string MISSION_RESOURCES_PATH = "Missions/Mission";
	private const string EVENT_RESOURCES_PATH = "Events/Event";
	
	public bool eventMission = false;
	public string missionNr = string.Empty;
	public string stageNr = string.Empty;
	
	public override void initAction()
	{
		if(mission.currentStage != null)
		{
			GameObject.Destroy(mission.currentStage);
		}
		
		string resourcesPath = eventMission ? EVENT_RESOURCES_PATH : MISSION_RESOURCES_PATH;
		
		// Path example: missionNr "4" and stageNr "02" give Missions/Mission4/02-Stage.
		GameObject stage = (GameObject)Instantiate(Resources.Load(resourcesPath + missionNr + "/" + stageNr + "-Stage"));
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
