/*
 * Shows a popup and keeps the action running until the "popUpClosed" event sets the flag that
 * doAction returns. The event is subscribed in initAction and removed in endAction.
 */
using UnityEngine;

public class WbActionPopUpWindow : WbMissionAction
{
	public string header = string.Empty;
	public string text = string.Empty;
	
	private bool popUpClosed;

	public override void initAction()
	{
		WbDialogueManager.showPopupWindow( header, text, true, false, false );
		WbEventManager.subscribeEvent( "popUpClosed", onPopUpClosed );
	}

	public override bool doAction()
	{
		return popUpClosed;
	}
	
	public void onPopUpClosed( WbEventParameter parameter )
	{
		popUpClosed = true;
	}
	
	public override void endAction()
	{
		WbEventManager.unsubscribeEvent( "popUpClosed", onPopUpClosed );
	}
	
	public override void onRestore()
	{
		// popUpClosed is not stored, so a restored running action shows the popup again and waits
		// for a new close.
		state = getParameter< WbMissionActionState >( "state" );
		
		if ( state == WbMissionActionState.Started )
		{
			initAction();
		}
	}
	
	public override void onStore()
	{
		addParameter( "state", state );
	}
}
