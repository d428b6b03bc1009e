/*
 * Handles a memory warning message by logging it and showing a message window.
 */
using UnityEngine;

public class WbMemoryManager: MonoBehaviour
{
	public void RecievedMemoryWarning(string message)
	{
		Debug.LogWarning("Memory Warning!");
		WbDialogueManager.showMessageWindow("Memory Warning", 5f, false, true, -400);
	}
}
