/*
 * Closes the minimap through WbGUIManager and counts as done at once.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionCloseMinimap : WbMissionAction
{
	public override void initAction()
	{
		WbGUIManager.toggleMinimap(false);
	}

	public override bool doAction()
	{
		return true;
	}
}
