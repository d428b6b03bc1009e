/*
 * Adds amount to the player's money when the action starts and finishes at once.
 */
using UnityEngine;

public class WbActionSetMoney : WbMissionAction
{
	public int amount;
	public bool showInfo = true;
	public string info = string.Empty;
	
	public override void initAction()
	{
		WbPlayerManager.addPlayerMoney( amount, true, string.Empty, false );
	}

	public override bool doAction()
	{
		return true;
	}
}
