/*
 * Fills the player profile screen with name, level, points, mission counts, play time and one row
 * per achievement. updateScreen rebuilds the achievement rows from scratch on every enable.
 * clearAchievementsList destroys them when the screen is disabled, or on tablet close while this
 * screen is active, so rows do not pile up between visits.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbProfileScreen : WbScreen {

	public WbUILabel labelPlayerName;
	public WbUILabel labelPlayerLevel;
	public WbUILabel labelPlayerPoints;
	public WbUILabel labelTimePlayed;
	public WbUILabel labelContractsCompleted;
	public WbUILabel labelPublicContractsCompleted;
	public WbUILabel labelBuilderMissionsCompleted;
	public WbUILabel labelAchievementsCount;

	public WbUIAchievementVisualization achievementVisualizationPrefab;
	public Transform achievementParent;
	List<WbUIAchievementVisualization> achievementVisualList = new List<WbUIAchievementVisualization>();

	public override void initScreen () {
	}

	public override void enableScreen () {
		updateScreen();
	}

	public override void disableScreen () {
		clearAchievementsList();
	}

	public override void onTabletClose () {
		// On tablet close, rows are torn down only if this screen is the one currently showing.
		if(gameObject.activeSelf) {
			clearAchievementsList();
		}
	}

	public override void updateScreen () {
		// resetting everything
		clearAchievementsList();


		// main data
		labelPlayerName.setText(WbPlayerManager.getPlayerName());
		labelPlayerLevel.setText(WbPlayerManager.getPlayerLevelName());
		// Points use thousands separators and no decimals, e.g. 12345 becomes 12,345 under an
		// English culture.
		labelPlayerPoints.setText(string.Format("{0:n0}", WbPlayerManager.getPlayerPoints()));

		// missions
		labelContractsCompleted.setText("" + WbPlayerManager.getCompletedContracts());
		labelPublicContractsCompleted.setText("" + WbPlayerManager.getCompletedPublicContracts());
		labelBuilderMissionsCompleted.setText("" + WbPlayerManager.getCompletedBuilderMissions());

		// play time
		int mins = (int)WbPlayerManager.getPlayTime() / 60;
		int hours = mins / 60;
		mins = mins % 60;
		string timeString = string.Format("{0:00} " + WbTextManager.getText("abbHours") + " {1:00} " + WbTextManager.getText("abbMinutes"), hours, mins);
		labelTimePlayed.setText(timeString);

		// achievements
		int achievementCount = 0;
		int achievemetCompletedCount = 0;
		WbUIAchievementVisualization achievementVisual;
        List<WbAchievement> allAchievements = WbAchievementManager.instance.getAchievements();
		foreach (WbAchievement achievement in allAchievements) {
			// Null entries are skipped and not counted, so the total covers only real
			// achievements; each row sits 100 units below the previous one and is given its index.
			if(achievement == null) {continue;}
			achievementVisual = Instantiate(achievementVisualizationPrefab) as WbUIAchievementVisualization;
			achievementVisual.transform.parent = achievementParent;
			achievementVisual.transform.localScale = Vector3.one;
			achievementVisual.transform.localPosition = new Vector3(0f, -100 * achievementCount, 0f);
			achievementVisual.gameObject.SetActive(true);
			achievementVisual.init(achievement, achievementCount);

			achievementVisualList.Add(achievementVisual);

			if(achievement.completed) {achievemetCompletedCount++;}
			achievementCount++;
		}
		labelAchievementsCount.setText(achievemetCompletedCount + " / " + achievementCount);
	}

	/// <summary>
	/// Destroys each row's GameObject and empties the list; rows already destroyed elsewhere
	/// compare equal to null in Unity and are skipped.
	/// </summary>
	public void clearAchievementsList()  {
		if(achievementVisualList != null) {
			foreach (WbUIAchievementVisualization achievementVisual in achievementVisualList) {
                if(achievementVisual != null)
				    Destroy(achievementVisual.gameObject);
			}
			achievementVisualList.Clear();
		} else {
			achievementVisualList = new List<WbUIAchievementVisualization>();
		}
	}
}
