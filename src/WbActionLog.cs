/*
 * Writes logText to the Unity console on start and finishes at once.
 */
using UnityEngine;

public class WbActionLog : WbMissionAction
{
	public string logText = string.Empty;

	public override void initAction()
	{
		Debug.Log( logText );
	}

	public override bool doAction()
	{
		return true;
	}
}
