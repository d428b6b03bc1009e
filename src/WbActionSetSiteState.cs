/*
 * Puts the mission's connected site into siteState with additionalObject, or does nothing when
 * there is no site.
 */
using UnityEngine;

public class WbActionSetSiteState: WbMissionAction
{
	public WbSiteState siteState;
	public string additionalObject = string.Empty;
	
	public override void initAction()
	{
		if ( mission.connectedSite != null )
		{
			mission.connectedSite.setState( siteState, additionalObject, true );
		}
	}

	public override bool doAction()
	{
		return true;
	}
}
