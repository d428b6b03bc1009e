/*
 * Asks WbGUIManager to close the tablet and finishes once its tabletClosed callback has run.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionHideTablet : WbMissionAction
{
	bool done;
	public override void initAction()
	{
		WbGUIManager.instance.closeTablet(tabletClosed);
	}

	public void tabletClosed()
	{
		done = true;
	}

	public override bool doAction()
	{
		return done;
	}
}
