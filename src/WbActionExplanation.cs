/*
 * Step that completes once onPopUpClosed is called and sets popUpClosed. initAction does nothing,
 * and endAction unsubscribes that handler from popUpClosed. Only the state is saved, and onRestore
 * reruns initAction for a Started action.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionExplanation : WbMissionAction
{
	public string title = string.Empty;
	public string text = string.Empty;
	
	public Vector3 arrowPosition = Vector3.zero;
	
	private bool popUpClosed = false;
	
	public override void initAction()
	{
	}

	public override bool doAction()
	{
		return popUpClosed;
	}

	public void onPopUpClosed(WbEventParameter parameter)
	{
		popUpClosed = true;
	}

	public override void endAction()
	{
		WbEventManager.unsubscribeEvent("popUpClosed", this.onPopUpClosed);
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
