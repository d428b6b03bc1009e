/*
 * Shows the mission hub on the tablet, with three category buttons for tutorials, contracts and
 * builder missions, plus a panel for the current mission if one is running. updateScreen runs on
 * each enable. It reads WbMissionGenerator to set badge counts, choose which category is
 * highlighted and fill the current-mission labels. It also caches that mission in activeMission.
 * Clicking the current-mission panel uses the cached value to open either the tutorial list or one
 * of two detail screens. The detail screens are swapped in by toggling GameObjects rather than
 * through WbUITabletController.
 */
using UnityEngine;
using System.Linq;

public class WbMissionOverviewScreen : WbScreen {

	// special screens
	public WbContractDetailsScreen contractDetailsScreen;
	public WbBuilderMissionDetailsScreen builderMissionDetailsScreen;

	// buttons
	public WbUIButton wbButtonBuilderMenu;
	public WbUIButton wbButtonContracts;
    public WbUIButton wbButtonTutorials;
	public GameObject groupSelectMission;
	public GameObject groupActiveMission;

	public WbUILabel labelMissionHeadlineText;
	public WbUILabel labelMissionCategoryText;
    public WbUILabel labelMissionTasks;
    public WbUILabel labelMissionTasksText;
    public WbUILabel labelMissionReward;
    public WbUILabel labelMissionRewardText;

	// last selected mission
	public WbUIButton wbButtonActiveMission;
	/// <summary>
	/// Set only by updateScreen when a current mission exists; onShowActiveMissionDetails reads it,
	/// and it keeps its last value when the current mission becomes null.
	/// </summary>
	private WbMission activeMission;

	/// <summary>
	/// Handlers are added with +=, so this must run once per instance.
	/// </summary>
	public override void initScreen () {
        UIEventListener.Get(wbButtonTutorials.getListenerGO()).onClick += onOpenTutorialSelection;
		UIEventListener.Get(wbButtonContracts.getListenerGO()).onClick += onOpenContractSelection;
		UIEventListener.Get(wbButtonBuilderMenu.getListenerGO()).onClick += onOpenBuilderMap;

		UIEventListener.Get(wbButtonActiveMission.getListenerGO()).onClick += onShowActiveMissionDetails;
	}

	public override void enableScreen () {
		updateScreen();
	}
	public override void disableScreen () {
	}

	public override void onTabletClose () {
	}

	// check if updated mission is active
    public override void updateScreen () {

        // Tutorial Indicators
        if(WbMissionGenerator.instance.getNewMissionCount(WbMissionType.Tutorial) > 0) {
            wbButtonTutorials.enableIndicator(true);
            wbButtonTutorials.setIndicatorLabelText(WbMissionGenerator.instance.getNewMissionCount(WbMissionType.Tutorial).ToString());
        } else {
            wbButtonTutorials.enableIndicator(false);
        }

        // Contract Indicators
        if(WbMissionGenerator.instance.getNewGeneratedMissionsCount() > 0) {
            wbButtonContracts.enableIndicator(true);
            wbButtonContracts.setIndicatorLabelText(WbMissionGenerator.instance.getNewGeneratedMissionsCount().ToString());
        } else {
            wbButtonContracts.enableIndicator(false);
        }

        // Builder Map Indicators
        if(!WbMissionGenerator.instance.isBuilderLicenseAvailable()
            && WbPlayerManager.getPlayerLevel() >= WbMissionGenerator.instance.builderLicenseLevelRequirement) {
            wbButtonBuilderMenu.enableIndicator(true);
        } else {
            wbButtonBuilderMenu.enableIndicator(false);
        }

        // Update Last Active Mission
        if(WbMissionGenerator.instance.currentMission != null) {
            groupActiveMission.SetActive(true);
            groupSelectMission.SetActive(false);
            wbButtonActiveMission.enableHighlight(true);

            activeMission = WbMissionGenerator.instance.currentMission;


            // Tutorials show the maximum revenue as the reward and hide the task count.
            if(activeMission.type == WbMissionType.Tutorial) {
                wbButtonTutorials.enableHighlight(true);
                wbButtonContracts.enableHighlight(false);
				wbButtonBuilderMenu.enableHighlight(false);
                wbButtonActiveMission.setIconSprite("TabletContractIcons01_Tutorial");

                labelMissionCategoryText.setText(WbTextManager.getText("tutorial"));
                labelMissionTasks.gameObject.SetActive(false);
                labelMissionTasksText.gameObject.SetActive(false);
                labelMissionReward.gameObject.SetActive(true);
                labelMissionRewardText.gameObject.SetActive(true);
                labelMissionRewardText.setText(WbUtility.getMoneyString(activeMission.getMaxRevenue()));
            }
            else if(activeMission.type == WbMissionType.Builder) {
                wbButtonTutorials.enableHighlight(false);
                wbButtonContracts.enableHighlight(false);
                wbButtonBuilderMenu.enableHighlight(true);
                wbButtonActiveMission.setIconSprite("TabletIconsBig01_BuilderMissions");

                labelMissionCategoryText.setText(WbTextManager.getText("builderMission"));
                labelMissionTasks.gameObject.SetActive(true);
                labelMissionTasksText.gameObject.SetActive(true);
                labelMissionReward.gameObject.SetActive(false);
                labelMissionRewardText.gameObject.SetActive(false);
                // Builder progress counts completed sub missions against all sub missions, e.g. 2
                // / 5.
                labelMissionTasksText.setText(activeMission.getCompletedSubMissions(true) + " / " + activeMission.subMissions.Count);
            }
            else {
                wbButtonTutorials.enableHighlight(false);
                wbButtonContracts.enableHighlight(true);
                wbButtonBuilderMenu.enableHighlight(false);
                wbButtonActiveMission.setIconSprite("TabletContractIcons01_Contract");

                labelMissionCategoryText.setText(WbTextManager.getText("contract"));
                // Contracts reuse the task labels and hide the reward labels.
                labelMissionTasks.gameObject.SetActive(true);
                labelMissionTasksText.gameObject.SetActive(true);
                labelMissionReward.gameObject.SetActive(false);
                labelMissionRewardText.gameObject.SetActive(false);
                // Contracts count completed sub missions against the chosen sub missions instead
                // of the full list.
                labelMissionTasksText.setText(activeMission.getCompletedSubMissions(true) + " / " + activeMission.getChosenSubMissions());
            }
            labelMissionHeadlineText.setText(activeMission.getMissionHeadline());
        }
        else {
            // With no current mission, every highlight is cleared and the selection panel shows;
            // activeMission keeps whatever it held before.
            groupActiveMission.SetActive(false);
            groupSelectMission.SetActive(true);
            wbButtonActiveMission.enableHighlight(false);
            wbButtonTutorials.enableHighlight(false);
            wbButtonContracts.enableHighlight(false);
            wbButtonBuilderMenu.enableHighlight(false);
        }
    }

	void onShowActiveMissionDetails (GameObject go) {
        // Branches on the cached activeMission type; the builder and contract detail screens are
        // shown by hiding this screen's GameObject and activating theirs, then initialised with
        // the mission.
        if(activeMission.type == WbMissionType.Tutorial) {
            WbUITabletController.openScreen(WbScreenType.TutorialSelection);
        } else if(activeMission.type == WbMissionType.Builder) {
            gameObject.SetActive(false);
            builderMissionDetailsScreen.gameObject.SetActive(true);
            builderMissionDetailsScreen.initBuilderMissionDetails(activeMission);
        } else {
            gameObject.SetActive(false);
            contractDetailsScreen.gameObject.SetActive(true);
            contractDetailsScreen.initContractDetails(activeMission);
        }
    }

	void onOpenTutorialSelection (GameObject go) {
		WbUITabletController.openScreen(WbScreenType.TutorialSelection);
	}

	void onOpenContractSelection (GameObject go) {
		WbUITabletController.openScreen(WbScreenType.ContractSelection);
	}

	void onOpenBuilderMap (GameObject go) {
		// Without a builder license the player is sent to the license screen instead of the
		// builder map.
		if(WbMissionGenerator.instance.isBuilderLicenseAvailable()) {
			WbUITabletController.openScreen(WbScreenType.BuilderMissionMap);
		} else {
			WbUITabletController.openScreen(WbScreenType.BuilderMissionLicense);
		}
	}
}
