/*
 * Opens a message window with text and duration, then finishes at once without waiting for the
 * window.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionInfoText : WbMissionAction
{
	public string text = string.Empty;
	public float duration = 4.0f;
	
	public override void initAction()
	{
		WbDialogueManager.showMessageWindow(text, duration, false, false, 0);
	}

	public override bool doAction()
	{
		return true;
	}
}
