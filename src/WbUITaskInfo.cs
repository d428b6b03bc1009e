/*
 * Fills one row of a mission's task list, for either a contract details screen or a builder
 * mission details screen. Each init overload takes either a live WbSubMission or a
 * WbSubMissionData template. Every overload writes the one-based index, the localized headline
 * with its profit, and a background shade that alternates by row. Only the live overloads read the
 * submission state to choose the markers and the skip/restart buttons. Those buttons open a
 * confirmation dialog, and only its callback passes the stored submission to whichever details
 * screen init received.
 */
using UnityEngine;

public class WbUITaskInfo : MonoBehaviour 
{
	public WbUILabel labelTaskIndex;
	public WbUILabel labelTaskName;
	public UISprite spriteBackground;
	public GameObject spriteTaskComplete;
	public GameObject spriteTaskIncomplete;	

	public UIButton buttonRestartTask;
	public UIButton buttonSkipTask;
	
	/// <summary>
	/// Set only by the live-submission overloads; skipSubMission and restartSubMission pass this
	/// value on.
	/// </summary>
	private WbSubMission currentSubMission;
	/// <summary>
	/// Set only by the data overloads, which read headline and profit from it and show no buttons.
	/// </summary>
	private WbSubMissionData currentSubMissionData;
	
	/// <summary>
	/// Each overload sets one of these two screens; skip and restart check the contract screen
	/// first.
	/// </summary>
	private WbContractDetailsScreen contractsDetailsScreen;
	private WbBuilderMissionDetailsScreen builderMissionDetailsScreen;
	
	
	/// <summary>
	/// Live-submission variant for a contract details screen; the row's markers and buttons follow
	/// the submission state.
	/// </summary>
	public void init(WbSubMission subMission, int taskIndex, WbContractDetailsScreen detailsScreen)
	{
		contractsDetailsScreen = detailsScreen;
		currentSubMission = subMission;
		
		// "{0:00}" pads to at least two digits after the shift to one-based, so index 0 shows "01"
		// and index 9 shows "10".
		labelTaskIndex.setText(string.Format("{0:00}", taskIndex+1));
		// The headline is a text key resolved by WbTextManager, and the formatted profit goes on a
		// second line in parentheses.
		labelTaskName.setText(WbTextManager.getText(currentSubMission.headline) +"\n("+ WbUtility.getMoneyString(subMission.profit) +")");
		
		// Even rows get alpha 0.1875 and odd rows half of that (0.09375), which gives black
		// stripes of alternating strength.
		if(taskIndex%2 == 0)
			spriteBackground.color = new Color(0.0f, 0.0f, 0.0f, 0.1875f);
		else
			spriteBackground.color = new Color(0.0f, 0.0f, 0.0f, 0.09375f);

		// Aborted and Done both count as finished and show the complete marker; a state matched by
		// none of the three branches leaves all four objects unchanged.
		if(currentSubMission.state == WbMissionState.Aborted || currentSubMission.state == WbMissionState.Done)
		{
			spriteTaskComplete.SetActive(true);
			spriteTaskIncomplete.SetActive(false);
			buttonSkipTask.gameObject.SetActive(false);
			buttonRestartTask.gameObject.SetActive(false);
		}
		else if(currentSubMission.state == WbMissionState.Active)
		{
			spriteTaskComplete.SetActive(false);
			spriteTaskIncomplete.SetActive(false);
			buttonSkipTask.gameObject.SetActive(true);
			buttonRestartTask.gameObject.SetActive(true);
			// The handlers only open a confirmation dialog; the skip or restart runs later, from
			// its callback.
			UIEventListener.Get(buttonSkipTask.gameObject).onClick += onSkipSubMission;
			UIEventListener.Get(buttonRestartTask.gameObject).onClick += onRestartSubMission;
		}
		else if(currentSubMission.state == WbMissionState.Inactive)
		{
			spriteTaskComplete.SetActive(false);
			spriteTaskIncomplete.SetActive(true);
			buttonSkipTask.gameObject.SetActive(false);
			buttonRestartTask.gameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Template variant: sets labels and background only, so markers and buttons keep whatever
	/// state they already had.
	/// </summary>
	public void init(WbSubMissionData subMissionData, int taskIndex, WbContractDetailsScreen detailsScreen)
	{
		contractsDetailsScreen = detailsScreen;
		currentSubMissionData = subMissionData;

		labelTaskIndex.setText(string.Format("{0:00}", taskIndex+1));
		labelTaskName.setText(WbTextManager.getText(currentSubMissionData.getHeadline()) +"\n("+ WbUtility.getMoneyString(subMissionData.getProfit()) +")");
		
		if(taskIndex%2 == 0)
			spriteBackground.color = new Color(0.0f, 0.0f, 0.0f, 0.1875f);
		else
			spriteBackground.color = new Color(0.0f, 0.0f, 0.0f, 0.09375f);
	}
	
	/// <summary>
	/// Same as the contract overload, but the row reports skip and restart to a builder mission
	/// details screen.
	/// </summary>
	public void init(WbSubMission subMission, int taskIndex, WbBuilderMissionDetailsScreen builderDetailsScreen)
	{
		builderMissionDetailsScreen = builderDetailsScreen;
		currentSubMission = subMission;

		labelTaskIndex.setText(string.Format("{0:00}", taskIndex+1));
		labelTaskName.setText(WbTextManager.getText(currentSubMission.headline) +"\n("+ WbUtility.getMoneyString(subMission.profit) +")");
		
		if(taskIndex%2 == 0)
			spriteBackground.color = new Color(0.0f, 0.0f, 0.0f, 0.1875f);
		else
			spriteBackground.color = new Color(0.0f, 0.0f, 0.0f, 0.09375f);

		if(currentSubMission.state == WbMissionState.Aborted || currentSubMission.state == WbMissionState.Done)
		{
			spriteTaskComplete.SetActive(true);
			spriteTaskIncomplete.SetActive(false);
			buttonSkipTask.gameObject.SetActive(false);
			buttonRestartTask.gameObject.SetActive(false);
		}
		else if(currentSubMission.state == WbMissionState.Active)
		{
			spriteTaskComplete.SetActive(false);
			spriteTaskIncomplete.SetActive(false);
			buttonSkipTask.gameObject.SetActive(true);
			buttonRestartTask.gameObject.SetActive(true);
			UIEventListener.Get(buttonSkipTask.gameObject).onClick += onSkipSubMission;
			UIEventListener.Get(buttonRestartTask.gameObject).onClick += onRestartSubMission;
		}
		else if(currentSubMission.state == WbMissionState.Inactive)
		{
			spriteTaskComplete.SetActive(false);
			spriteTaskIncomplete.SetActive(true);
			buttonSkipTask.gameObject.SetActive(false);
			buttonRestartTask.gameObject.SetActive(false);
		}
	}
	
	
	public void init(WbSubMissionData subMissionData, int taskIndex, WbBuilderMissionDetailsScreen builderDetailsScreen)
	{
		builderMissionDetailsScreen = builderDetailsScreen;
		currentSubMissionData = subMissionData;

		labelTaskIndex.setText(string.Format("{0:00}", taskIndex+1));
		labelTaskName.setText(WbTextManager.getText(currentSubMissionData.getHeadline()) +"\n("+ WbUtility.getMoneyString(subMissionData.getProfit()) +")");
		
		if(taskIndex%2 == 0)
			spriteBackground.color = new Color(0.0f, 0.0f, 0.0f, 0.1875f);
		else
			spriteBackground.color = new Color(0.0f, 0.0f, 0.0f, 0.09375f);
	}
	
	
	/// <summary>
	/// Confirmation callback for skip. If neither screen was set, nothing happens.
	/// </summary>
	private void skipSubMission()
	{
		if(contractsDetailsScreen != null)
		{
			contractsDetailsScreen.skipSubMission(currentSubMission);
		}
		else if(builderMissionDetailsScreen != null)
		{
			
			builderMissionDetailsScreen.skipSubMission(currentSubMission);
		}
	}
	
	
	private void restartSubMission()
	{
		if(contractsDetailsScreen != null)
		{
			contractsDetailsScreen.restartSubMission(currentSubMission);
		}
		else if(builderMissionDetailsScreen != null)
		{
			builderMissionDetailsScreen.restartSubMission(currentSubMission);
		}
	}
	
	
	/// <summary>
	/// The clicked object is not used; the strings are text keys for the dialog's title and body.
	/// </summary>
	private void onSkipSubMission(GameObject go)
	{
		WbDialogueManager.showConfirmWindow("skipSubMission", "skipSubMissionConfirmText", skipSubMission);
	}
	
	
	private void onRestartSubMission(GameObject go)
	{
		WbDialogueManager.showConfirmWindow("restartSubMission", "restartSubMissionConfirmText", restartSubMission);
	}
}
