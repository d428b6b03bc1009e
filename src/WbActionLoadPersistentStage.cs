/*
 * Loads the mission's persistent stage prefab at the site position and rotation, parents it to
 * this action, and stores it in mission.persistentStage. When that field is already set, nothing
 * is loaded, so restoring or repeating the step keeps the existing stage.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionLoadPersistentStage : WbMissionAction 
{
	private const string MISSION_RESOURCES_PATH = "Missions/Mission";
	private const string EVENT_RESOURCES_PATH = "Events/Event";
	
	public bool eventMission = false;
	public string missionNr = string.Empty;
	
	public override void initAction()
	{
		if(mission.persistentStage == null)
		{
			string resourcesPath = eventMission ? EVENT_RESOURCES_PATH : MISSION_RESOURCES_PATH;
			
			// Path example: missionNr "4" gives Missions/Mission4/00-StagePersistent, or
			// Events/Event4/00-StagePersistent for an event mission.
			GameObject stage = (GameObject)Instantiate(Resources.Load(resourcesPath + missionNr + "/00-StagePersistent"));
			stage.transform.parent = this.transform;
			stage.transform.position = mission.getSitePosition();
			stage.transform.eulerAngles = mission.getSiteRotation();
			
			mission.persistentStage = stage;
		}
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
