/*
 * Finishes at once. If the state is already Started when initAction runs, as on the onRestore
 * path, it also stops the mission from showing its results window.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionEndMission : WbMissionAction
{
	private bool done = false;
	
	public override void initAction()
	{
		if(state == WbMissionActionState.Started)
		{
			mission.showMissionResultsWindow = false;
		}
		done = true;
	}

	public override bool doAction()
	{
		return done;
	}
	
	public override void endAction()
	{
	}

	public override void onRestore()
	{
		state = getParameter<WbMissionActionState>("state");
		if(state == WbMissionActionState.Started)
		{
			initAction();
		}
	}

	public override void onStore()
	{
		addParameter("state", state);
	}
}
