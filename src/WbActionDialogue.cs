/*
 * Shows a titled dialogue made of the non-empty texts A to F, in that order, and waits for the
 * dialogueEnded event. initAction builds the list and subscribes onDialogueEnded, which sets the
 * flag that doAction returns; endAction unsubscribes it. Only the state is stored, so restoring a
 * Started action reopens the dialogue from its first text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class WbActionDialogue : WbMissionAction
{
	public string title = string.Empty;
	public string textA = string.Empty;
	public string textB = string.Empty;
	public string textC = string.Empty;
	public string textD = string.Empty;
	public string textE = string.Empty;
	public string textF = string.Empty;
	public bool hideHud = true;

	private bool dialogueEnded = false;
	
	public override void initAction()
	{
		List<WbDialogueItem> dialogues = new List<WbDialogueItem>();
		// Empty texts are skipped, so e.g. A, C and F alone give a three-part dialogue.
		if(textA != string.Empty)
		{
			dialogues.Add(new WbDialogueItem(textA));
		}

		if(textB != string.Empty)
		{
			dialogues.Add(new WbDialogueItem(textB));
		}

		if(textC != string.Empty)
		{
			dialogues.Add(new WbDialogueItem(textC));
		}

		if(textD != string.Empty)
		{
			dialogues.Add(new WbDialogueItem(textD));
		}

		if(textE != string.Empty)
		{
			dialogues.Add(new WbDialogueItem(textE));
		}

		if(textF != string.Empty)
		{
			dialogues.Add(new WbDialogueItem(textF));
		}

		WbDialogueManager.showDialogue(title, dialogues, hideHud);

		WbEventManager.subscribeEvent("dialogueEnded", this.onDialogueEnded);
	}

	public override bool doAction()
	{
		return dialogueEnded;
	}

	public void onDialogueEnded(WbEventParameter parameter)
	{
		dialogueEnded = true;
	}

	public override void endAction()
	{
		WbEventManager.unsubscribeEvent("dialogueEnded", this.onDialogueEnded);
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
