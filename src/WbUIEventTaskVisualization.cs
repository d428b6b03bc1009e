/*
 * Shows one sub-mission of an event with a numbered name and a state icon; an active one gets a
 * restart button instead. Clicking restart opens a confirm window whose confirm callback asks the
 * overview screen to restart this sub-mission.
 */
using UnityEngine;

public class WbUIEventTaskVisualization : MonoBehaviour
{
	public WbUILabel labelSubMissionIndex;
	public WbUILabel labelSubMissionName;
	public GameObject spriteSubMissionComplete;
	public GameObject spriteSubMissionIncomplete;
	public UIButton buttonRestartSubMission;

	// The sub mission
	private WbSubMission subMission;

	// Reference to the overview screen
	private WbEventOverviewScreen eventsOverviewScreen;

	public void init(WbSubMission subMission, int taskIndex, WbEventOverviewScreen overviewScreen)
	{
		eventsOverviewScreen = overviewScreen;

		this.subMission = subMission;
		labelSubMissionIndex.setText(string.Format("{0:00}", taskIndex+1) + ".");
		labelSubMissionName.setText(WbTextManager.getText(this.subMission.headline));

		// Done shows the complete icon, Active shows neither icon but the restart button, and
		// Inactive shows the incomplete icon; any other state leaves these objects as they were.
		if(this.subMission.state == WbMissionState.Done)
		{
			spriteSubMissionComplete.SetActive(true);
			spriteSubMissionIncomplete.SetActive(false);

			buttonRestartSubMission.gameObject.SetActive(false);
		}
		else if(this.subMission.state == WbMissionState.Active)
		{
			spriteSubMissionComplete.SetActive(false);
			spriteSubMissionIncomplete.SetActive(false);

			buttonRestartSubMission.gameObject.SetActive(true);
			UIEventListener.Get(buttonRestartSubMission.gameObject).onClick += onRestartSubMission;
		}
		else if(this.subMission.state == WbMissionState.Inactive)
		{
			spriteSubMissionComplete.SetActive(false);
			spriteSubMissionIncomplete.SetActive(true);
			
			buttonRestartSubMission.gameObject.SetActive(false);
		}
	}

	// Restart sub mission
	private void restartSubMission()
	{
		eventsOverviewScreen.restartSubMission(subMission);
	}

	// Button clicked - show confirm window
	private void onRestartSubMission(GameObject go)
	{
		// restartSubMission runs only through the confirm choice; no callback is passed for the
		// other choice.
		WbDialogueManager.showConfirmWindow("restartSubMission", "restartSubMissionConfirmText", restartSubMission, null);
	}
}
