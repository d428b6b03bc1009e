/*
 * Saves the player profile when the action starts and completes immediately.
 */
using UnityEngine;

public class WbActionSaveGame : WbMissionAction
{
	public override void initAction()
	{
		WbProfileManager.saveProfile();
	}

	public override bool doAction()
	{
		return true;
	}
}
