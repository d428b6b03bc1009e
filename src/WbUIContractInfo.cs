/*
 * Builds one contract card from a generated mission. initContractInfo sets the icon, header,
 * difficulty stars, headline, a profit estimate, up to five task labels and the card's lock state,
 * and wires the details button. The lock state comes from the mission's availability and the
 * mission generator's current mission. The click handler chosen there decides whether the parent
 * screen shows details or a dialogue explains why the card is locked. Showing a card also consumes
 * the New flag on the shared generated mission.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbUIContractInfo : MonoBehaviour
{
	// Reference to the parent screen
	public WbContractSelectionScreen contractSelectionScreen;
	
	public UISprite spriteBackground;
	
	// Highlight
	public WbUIHighlight highlight;
	
	// Lock overlay
	public UISprite spriteLockedOverlay;
	public UISprite spriteLockedIcon;
	
	// New mission indicator
	public GameObject newMissionIndicator;
	
	// Headline
	public UISprite spriteContractType;
	
	// Headline difficulty stars
	public UISprite spriteDifficultyStar01;
	public UISprite spriteDifficultyStar02;
	public UISprite spriteDifficultyStar03;
	public UISprite spriteDifficultyStar04;
	public UISprite spriteDifficultyStar05;
	
	// Headline labels
	public WbUILabel labelContractTypeHeader;
	public WbUILabel labelContractTitle;
	
	// Sub mission count
	public WbUILabel labelSubMissionCount;
	public WbUILabel labelSubMissionCountText;

	// Cost estimate
	public WbUILabel labelCostEstimate;
	public WbUILabel labelCostEstimateText;
	
	// Tasks
	public WbUILabel labelTasks;
	public Transform tasksParent;

	public GameObject[] taskGroups;
	public WbUILabel[] taskLabels;
	public GameObject groupTaskMore;
	
	// Details button
	public UIButton buttonContractDetails;

	// Mission data
	private WbGeneratedMission currentGeneratedMission;
	private WbMissionData currentMissionData;
	/// <summary>
	/// Categories already listed on the card, so each category gets at most one task slot.
	/// </summary>
	private List<WbSubmissionCategory> subMissionCategories;
	
	public void initContractInfo(WbGeneratedMission generatedMission)
	{
		currentGeneratedMission = generatedMission;
		currentMissionData = generatedMission.missionData;
		
		// New/Locked overlay
		if(currentGeneratedMission.missionAvailabilty == WbGeneratedMissionAvailability.New)
		{
			newMissionIndicator.SetActive(true);
			// This changes the mission object, not only the view, so the New marker appears only
			// on the first init and later inits see it as Available.
			currentGeneratedMission.missionAvailabilty = WbGeneratedMissionAvailability.Available;
		}
		else
		{
			newMissionIndicator.SetActive(false);
		}
				
		// Sub mission head
		if(currentMissionData.missionType == WbMissionType.Construction)
		{
			spriteContractType.spriteName = "TabletContractIcons02_NormalContract01";
			
			// The header grades how many of the mission's submissions were picked: all of them
			// gives title03, at least half gives title02, fewer gives title01; e.g. 3 of 6 is
			// exactly half and gets title02.
			if(currentGeneratedMission.submissionIndicies.Count == currentMissionData.subMissions.Count)
			{	
				labelContractTypeHeader.setText(WbTextManager.getText("constructionMissionTitle03"));
			}
			else if(currentGeneratedMission.submissionIndicies.Count >= currentMissionData.subMissions.Count*0.5f)
			{
				labelContractTypeHeader.setText(WbTextManager.getText("constructionMissionTitle02"));
			}
			else
			{
				labelContractTypeHeader.setText(WbTextManager.getText("constructionMissionTitle01"));
			}
		}
		else if(currentMissionData.missionType == WbMissionType.Event)
		{
			spriteContractType.spriteName = "TabletContractIcons02_EventContract01";
			labelContractTypeHeader.setText(WbTextManager.getText("eventMissionTitle"));
		}
		else if(currentMissionData.missionType == WbMissionType.Hero)
		{
			spriteContractType.spriteName = "TabletContractIcons02_PublicContract01";
			labelContractTypeHeader.setText(WbTextManager.getText("heroMissionTitle"));
		}
		
		// Resize it
		spriteContractType.MakePixelPerfect();
		spriteContractType.transform.localScale *= 0.5f;
		
		// Difficulty stars
		spriteDifficultyStar02.spriteName = currentGeneratedMission.difficultyAverage >= 2 ? "TabletIconsBig01_SiteTypeHero" : "TabletIconsBig01_SiteTypeHero_Grey";
		spriteDifficultyStar02.MakePixelPerfect();
		spriteDifficultyStar02.transform.localScale *= 0.5f;
		
		spriteDifficultyStar03.spriteName = currentGeneratedMission.difficultyAverage >= 3 ? "TabletIconsBig01_SiteTypeHero" : "TabletIconsBig01_SiteTypeHero_Grey";
		spriteDifficultyStar03.MakePixelPerfect();
		spriteDifficultyStar03.transform.localScale *= 0.5f;
		
		spriteDifficultyStar04.spriteName = currentGeneratedMission.difficultyAverage >= 4 ? "TabletIconsBig01_SiteTypeHero" : "TabletIconsBig01_SiteTypeHero_Grey";
		spriteDifficultyStar04.MakePixelPerfect();
		spriteDifficultyStar04.transform.localScale *= 0.5f;
		
		spriteDifficultyStar05.spriteName = currentGeneratedMission.difficultyAverage >= 5 ? "TabletIconsBig01_SiteTypeHero" : "TabletIconsBig01_SiteTypeHero_Grey";
		spriteDifficultyStar05.MakePixelPerfect();
		spriteDifficultyStar05.transform.localScale *= 0.5f;
		
		// Headline
		labelContractTitle.setText(currentGeneratedMission.getGeneratedMissionHeadline());

		// Tasks
		labelTasks.setText(WbTextManager.getText("crafts") + ":");
		
		// Make a cost estimate
		int rawCostEstimate = 0;
		float costEstimateDifficultyMultiplier = 1f;

		// Decide profit modifier
		if(currentMissionData.missionType != WbMissionType.Event)
		{
			if(currentGeneratedMission.submissionIndicies.Count == currentMissionData.subMissions.Count)
			{
				costEstimateDifficultyMultiplier = 1.5f;
			}
			else if(currentGeneratedMission.submissionIndicies.Count*2 >= currentMissionData.subMissions.Count)
			{
				costEstimateDifficultyMultiplier = 1.25f;
			}
			else
			{
				costEstimateDifficultyMultiplier = 1f;
			}
		}
		
		foreach(WbSubMissionData subMissionData in currentMissionData.subMissions)
		{
			// Add submission profit to estimate
			if(currentGeneratedMission.submissionIndicies.Contains(currentMissionData.subMissions.IndexOf(subMissionData)))
			{
				rawCostEstimate += subMissionData.getProfit();
			}
		}
		
		labelSubMissionCount.setText(WbTextManager.getText("subMissionCount"));
		labelSubMissionCountText.setText(currentGeneratedMission.submissionIndicies.Count.ToString());
		labelCostEstimate.setText(WbTextManager.getText("costEstimate"));
		// The estimate is the summed profit times the multiplier; e.g. picked profits 100 and 200
		// with 2 of 3 submissions picked give 300 × 1.25 = 375.
		labelCostEstimateText.setText(WbUtility.getMoneyString(rawCostEstimate*costEstimateDifficultyMultiplier));
		
		subMissionCategories = new List<WbSubmissionCategory>();
		int taskIndex = 0;
		
		// Walks the picked submissions in order and gives each new category one slot, using
		// taskGroups and taskLabels at the same index.
		foreach(int subMissionIndex in currentGeneratedMission.submissionIndicies)
		{
			if(!subMissionCategories.Contains(currentMissionData.subMissions[subMissionIndex].getSubmissionCategory()))
			{
				// Reaching the fifth slot while more than five submissions are picked hides that
				// slot and shows the "more" group, so four tasks plus the marker appear; the test
				// counts submissions, not categories, e.g. 7 picked submissions in 6 categories
				// fill slots 0 to 3.
				if(taskIndex == 4 && currentGeneratedMission.submissionIndicies.Count > 5)
				{
					taskGroups[taskIndex].SetActive(false);
					groupTaskMore.SetActive(true);
					
					break;
				}
				else
				{
					taskGroups[taskIndex].SetActive(true);
					taskLabels[taskIndex].setText(WbTextManager.getText(currentMissionData.subMissions[subMissionIndex].getHeadline()));
	
					subMissionCategories.Add(currentMissionData.subMissions[subMissionIndex].getSubmissionCategory());
					
					taskIndex++;
					
					// With five or fewer picked submissions every slot up to the fifth can be
					// filled, and the loop stops there.
					if(taskIndex == 5)
					{
						break;
					}
				}
			}
		}
		
		// A locked card gets the overlay and lock icon, grey tasks, and a click that opens its
		// requirements window.
		if(currentGeneratedMission.missionAvailabilty == WbGeneratedMissionAvailability.Locked)
		{
			highlight.setEnabled(false);
			spriteLockedOverlay.gameObject.SetActive(true);
			spriteLockedIcon.gameObject.SetActive(true);
			setTaskSpritesActive(false);
			
			UIEventListener.Get(buttonContractDetails.gameObject).onClick += onShowLockedInfo;
		}
		else if(WbMissionGenerator.instance.currentMission != null)
		{
			// While a mission is in progress, only that mission's card is highlighted and opens
			// details; every other card gets the overlay without the lock icon, and its click
			// reaches the "complete current mission first" popup in onShowLockedInfo because it is
			// not Locked.
			if(WbMissionGenerator.instance.currentMission.generatedMission != null 
				&& WbMissionGenerator.instance.currentMission.generatedMission == currentGeneratedMission)
			{
				highlight.setEnabled(true);
				spriteLockedOverlay.gameObject.SetActive(false);
				spriteLockedIcon.gameObject.SetActive(false);
				setTaskSpritesActive(true);
				
				UIEventListener.Get(buttonContractDetails.gameObject).onClick += onShowContractDetails;
			}
			else
			{
				highlight.setEnabled(false);
				spriteLockedOverlay.gameObject.SetActive(true);
				spriteLockedIcon.gameObject.SetActive(false);
				setTaskSpritesActive(false);
				
				UIEventListener.Get(buttonContractDetails.gameObject).onClick += onShowLockedInfo;
			}
		}
		else if(WbMissionGenerator.instance.currentMission == null)
		{
			highlight.setEnabled(false);
			spriteLockedOverlay.gameObject.SetActive(false);
			spriteLockedIcon.gameObject.SetActive(false);
			setTaskSpritesActive(true);
			
			// No active mission - details button shows the contract details
			UIEventListener.Get(buttonContractDetails.gameObject).onClick += onShowContractDetails;
		}
	}
	
	public void setTaskSpritesActive(bool isActive)
	{
		// GetComponentsInChildren without arguments skips inactive objects, so hidden task slots
		// keep their previous tint.
		foreach(UISprite sprite in tasksParent.GetComponentsInChildren<UISprite>())
		{
			sprite.color = isActive ? WbGUIManager.getColorYellow() : Color.grey;
		}
	}
	
	// Show contract desription screen for selected contract
	private void onShowContractDetails(GameObject go)
	{
		// A generated mission that already has a mission instance opens that instance's details;
		// otherwise the generated mission itself is passed.
		if(currentGeneratedMission.mission != null)
		{
			contractSelectionScreen.showContractDetails(currentGeneratedMission.mission);
		}
		else
		{
			contractSelectionScreen.showContractDetails(currentGeneratedMission);
		}
	}
	
	private void onShowLockedInfo(GameObject go)
	{
		if(currentGeneratedMission.missionAvailabilty == WbGeneratedMissionAvailability.Locked)
		{
			WbDialogueManager.showRequirementsWindow(currentGeneratedMission);
		}
		else
		{
			WbDialogueManager.showPopupWindow("completeCurrentMissionFirstHeader", "completeCurrentMissionFirstText", true, false, false);
		}
	}
}
