/*
 * Fills one submission row on a contract overview screen. The index label shows taskIndex as given
 * with a trailing period, so 3 becomes "03.", with no one-based shift. The headline is written
 * only when it is non-null. The state chooses a complete marker, an incomplete marker, or
 * skip/restart buttons. Those buttons ask for confirmation before forwarding the stored submission
 * to the overview screen.
 */
using UnityEngine;

public class WbUITaskVisualization : MonoBehaviour 
{
	public WbUILabel labelSubMissionIndex;
	public WbUILabel labelSubMissionName;
	public GameObject spriteSubMissionComplete;
	public GameObject spriteSubMissionIncomplete;
	
	public UIButton buttonRestartSubMission;
	public UIButton buttonSkipSubMission;
	
	private WbSubMission subMission;
	
	private WbContractOverviewScreen contractsOverviewScreen;
	
	public void init(WbSubMission subMission, int taskIndex, WbContractOverviewScreen overviewScreen)
	{
		contractsOverviewScreen = overviewScreen;

		labelSubMissionIndex.setText(string.Format("{0:00}", taskIndex)+".");
		
		this.subMission = subMission;

		// With a null headline the label keeps the text it already had.
		if(this.subMission.headline != null)
		{
			labelSubMissionName.setText(WbTextManager.getText(this.subMission.headline));
		}
		
		// Aborted and Done both show the complete marker; Active shows both buttons and neither
		// marker.
		if(this.subMission.state == WbMissionState.Aborted || this.subMission.state == WbMissionState.Done)
		{
			spriteSubMissionComplete.SetActive(true);
			spriteSubMissionIncomplete.SetActive(false);
			buttonSkipSubMission.gameObject.SetActive(false);
			buttonRestartSubMission.gameObject.SetActive(false);
		}
		else if(this.subMission.state == WbMissionState.Active)
		{
			spriteSubMissionComplete.SetActive(false);
			spriteSubMissionIncomplete.SetActive(false);
			buttonSkipSubMission.gameObject.SetActive(true);
			buttonRestartSubMission.gameObject.SetActive(true);

			// Clicks only open a confirmation dialog; skipSubMission or restartSubMission runs as
			// its callback.
			UIEventListener.Get(buttonSkipSubMission.gameObject).onClick += onSkipSubMission;
			UIEventListener.Get(buttonRestartSubMission.gameObject).onClick += onRestartSubMission;
		}
		else if(this.subMission.state == WbMissionState.Inactive)
		{
			spriteSubMissionComplete.SetActive(false);
			spriteSubMissionIncomplete.SetActive(true);
			buttonSkipSubMission.gameObject.SetActive(false);
			buttonRestartSubMission.gameObject.SetActive(false);
		}
	}

	
	private void skipSubMission()
	{
		// Uses the screen stored by init, so init must run before any confirmation can reach this.
		contractsOverviewScreen.skipSubMission(subMission);
	}
	
	
	private void restartSubMission()
	{
		contractsOverviewScreen.restartSubMission(subMission);
	}
	
	
	private void onSkipSubMission(GameObject go)
	{
		WbDialogueManager.showConfirmWindow("skipSubMission", "skipSubMissionConfirmText", skipSubMission);
	}
	
	
	private void onRestartSubMission(GameObject go)
	{
		WbDialogueManager.showConfirmWindow("restartSubMission", "restartSubMissionConfirmText", restartSubMission);
	}
}
