/*
 * Fills one tutorial card from its mission data: headline, description, total reward, and the
 * required vehicle's name and icon. It also sets the new, completed and locked indicators and
 * decides which of three buttons to show. Start launches the mission and calls showTablet. Abort
 * asks for confirmation, closes the tablet, and then finishes the current mission. Show details
 * explains why the card is locked.
 */
using UnityEngine;
using System;

public class WbUITutorialInfo : MonoBehaviour 
{
	public WbUIHighlight highlight;

	public UISprite spriteLockedOverlay;
	public UISprite spriteLockedIcon;
	
	public WbUILabel labelTutorialVehicleName;
	public WbUILabel labelTutorialHeadline;
	public WbUILabel labelTutorialDescription;
	public WbUILabel labelTutorialReward;
	public UISprite spriteTutorialIcon;
	
	public GameObject newTutorialIndicator;
	public GameObject tutorialCompletedIndicator;
	
	public UIButton buttonStartTutorial;
	public UIButton buttonAbortTutorial;	
	public UIButton buttonShowDetails;
	
	private string vehicleId;
	private WbMissionData currentMissionData;
	
	
	public void initTutorialInfo(WbMissionData missionData)
	{
		currentMissionData = missionData;
		// An empty or null vehicle id marks the intro tutorial, which has no vehicle.
		vehicleId = currentMissionData.getRequiredVehicle();
		
		UIEventListener.Get(buttonStartTutorial.gameObject).onClick += onStartTutorial;
		UIEventListener.Get(buttonAbortTutorial.gameObject).onClick += onAbortTutorial;
		UIEventListener.Get(buttonShowDetails.gameObject).onClick += onShowLockedInfo;
		
		labelTutorialHeadline.setText(WbTextManager.getText(currentMissionData.getHeadline()));
		labelTutorialDescription.setText(WbTextManager.getText(currentMissionData.getDescription()));
		
		// The reward is the sum of all submission profits; with no submissions it stays 0.
		int reward = 0;
		foreach(var subMission in currentMissionData.subMissions)
		{
			reward += subMission.getProfit();
		}
		
		labelTutorialReward.setText(WbUtility.getMoneyString(reward));
		
		// Both the name and the icon look vehicleId up in WbVehicleManager.vehicleList.
		if(currentMissionData.getRequiredVehicle() != null && currentMissionData.getRequiredVehicle() != string.Empty)
		{
			labelTutorialVehicleName.setText(WbTextManager.getText(WbVehicleManager.vehicleList[vehicleId].getVehicleName()));
			spriteTutorialIcon.spriteName = WbVehicleManager.vehicleList[vehicleId].getVehicleRenderingSmall();
			spriteTutorialIcon.MakePixelPerfect();
			// MakePixelPerfect sets the sprite's native size; halving it fits the card.
			spriteTutorialIcon.transform.localScale *= 0.5f;
		}
		else
		{
			labelTutorialVehicleName.setText(WbTextManager.getText("introTutorialHeader"));
		}
		
		// Showing a New card marks it Available, so the next init on the same data hides the new
		// indicator. The completed check then applies from that point on.
		if(currentMissionData.availability == WbMissionAvailability.New)
		{
			newTutorialIndicator.SetActive(true);
			currentMissionData.availability = WbMissionAvailability.Available;
		}
		else
		{
			newTutorialIndicator.SetActive(false);
			
			if(WbPlayerManager.getTutorialsPlayed().Contains(currentMissionData.missionId))
			{
				tutorialCompletedIndicator.SetActive(true);
			}
			else
			{
				tutorialCompletedIndicator.SetActive(false);
			}
		}

		// Locked missions only offer the details button, which opens the requirements window.
		if(currentMissionData.availability == WbMissionAvailability.Unavailable)
		{
			highlight.setEnabled(false);
			
			spriteLockedOverlay.gameObject.SetActive(true);
			spriteLockedIcon.gameObject.SetActive(true);
			
			buttonStartTutorial.gameObject.SetActive(false);
			buttonAbortTutorial.gameObject.SetActive(false);
			buttonShowDetails.gameObject.SetActive(true);
		}
		else
		{
			// While any mission is running, only this tutorial's own card offers Abort. Every
			// other card gets the overlay without the lock icon, and its details button shows the
			// finish-current-mission popup.
			if(WbMissionGenerator.instance.currentMission != null)
			{
				if(WbMissionGenerator.instance.currentMission.missionData == currentMissionData)
				{
					highlight.setEnabled(true);

					spriteLockedOverlay.gameObject.SetActive(false);
					spriteLockedIcon.gameObject.SetActive(false);
					
					buttonStartTutorial.gameObject.SetActive(false);
					buttonAbortTutorial.gameObject.SetActive(true);
					buttonShowDetails.gameObject.SetActive(false);
				}
				else
				{
					highlight.setEnabled(false);

					spriteLockedOverlay.gameObject.SetActive(true);
					spriteLockedIcon.gameObject.SetActive(false);
					
					buttonStartTutorial.gameObject.SetActive(false);
					buttonAbortTutorial.gameObject.SetActive(false);				
					buttonShowDetails.gameObject.SetActive(true);
				}
			}
			else
			{
				highlight.setEnabled(false);

				spriteLockedOverlay.gameObject.SetActive(false);
				spriteLockedIcon.gameObject.SetActive(false);
				
				buttonStartTutorial.gameObject.SetActive(true);
				buttonAbortTutorial.gameObject.SetActive(false);
				buttonShowDetails.gameObject.SetActive(false);
			}
		}
	}
	
	
	private void initAbortTutorial()
	{
		// The tablet closes first, and the abort runs as the callback passed to closeTablet.
		WbGUIManager.instance.closeTablet(abortTutorial);
	}
	
	
	private void abortTutorial()
	{
		WbMissionGenerator.instance.currentMission.finishMission(true, true);
	}
	
	
	private void onStartTutorial(GameObject go)
	{
		WbMissionGenerator.instance.startMission(currentMissionData, null);
		WbGUIManager.instance.showTablet(null);
	}
	
	
	private void onAbortTutorial(GameObject go)
	{
		// Re-checked on click because the running mission may have ended since init.
		if(WbMissionGenerator.instance.currentMission != null)
		{
			WbDialogueManager.showConfirmWindow("abortMission", "abortMissionConfirmText", initAbortTutorial);
		}
	}


	private void onShowLockedInfo(GameObject go)
	{
		// Matches the two layouts that show this button: locked cards, and cards blocked by
		// another running mission.
		if(currentMissionData.availability == WbMissionAvailability.Unavailable)
			WbDialogueManager.showRequirementsWindow(currentMissionData);
		else
			WbDialogueManager.showPopupWindow("completeCurrentMissionFirstHeader", "completeCurrentMissionFirstText");
	}
}
