/*
 * Shows the results after a mission completes or is aborted. openWindow marks a dialogue as open,
 * hides the panels, and pauses the game only if it was not already paused. closeWindow unpauses
 * only when this window did the pausing, fires a closed event, restores the panels and destroys
 * the window object. initWindow picks the headers from the abort state and mission type. It fills
 * the counts and revenue either from the mission's maximum values or from what was actually
 * earned.
 */
using UnityEngine;

public class WbUIMissionResultsWindow : WbUIWindow {

	public WbUILabel labelMissionComplete;
	public WbUILabel labelHapeComment;
	public WbUILabel labelMissionHeadline;
	public WbUILabel labelSubMissionCount;
	public WbUILabel labelRevenueAmount;
	public GameObject labelBonusRevenueText;
	public WbUILabel labelBonusRevenueAmount;
	public WbUILabel labelTotalRevenueAmount;
	public UIButton closeButton;

	/// <summary>
	/// True only when this window paused the game, so closing never resumes a pause that something
	/// else started.
	/// </summary>
	private bool pausedGame = false;

	public override void openWindow () {
		WbDialogueManager.setDialogueWindowOpen (true);
		WbGUIManager.hidePanels (true, false);

		if (!WbAdministration.gamePaused) {
			WbAdministration.setGamePaused (true, true);
			pausedGame = true;
		} else {
			pausedGame = false;
		}
	}

	public override void closeWindow () {
		if (WbAdministration.gamePaused && pausedGame) {
			WbAdministration.setGamePaused (false, true);
		}
		// The event fires after unpausing and before the window object is destroyed.
		WbEventManager.fireEvent ("missionResultsWindowClosed", new WbEventParameter ());
		
		WbDialogueManager.setDialogueWindowOpen (false);
		WbGUIManager.hidePanels (false, false);
		
		if (gameObject != null) {
			Destroy (gameObject);
		}
	}

	public void initWindow (WbMission mission, bool getMaxValues = false) {
		// Each call adds another close handler.
		UIEventListener.Get (closeButton.gameObject).onClick += onCloseWindow;
		if (mission.state == WbMissionState.Aborted) {
			if (mission.type == WbMissionType.Tutorial) {
				labelMissionComplete.setText (WbTextManager.getText ("tutorialAbortedHeader", false));
				labelHapeComment.setText (WbTextManager.getText ("tutorialAbortedText", false));
			} else {
				labelMissionComplete.setText (WbTextManager.getText ("missionAbortedHeader", false));
				labelHapeComment.setText (WbTextManager.getText ("missionAbortedText", false));
			}
		} else {
			labelMissionComplete.setText (WbTextManager.getText ("missionComplete", false));
			labelHapeComment.setText (WbTextManager.getText (mission.endStatement, false));
		}
		labelMissionHeadline.setText (mission.getMissionHeadline ());
		// getMaxValues shows the full sub-mission count and the maximum revenue instead of actual
		// progress. The total is revenue times the bonus multiplier, so a revenue of 1000 with
		// multiplier 2 gives 2000 before money formatting.
		if (getMaxValues) {
			labelSubMissionCount.setText (mission.getSubMissionsCount ().ToString ());
			labelRevenueAmount.setText (WbUtility.getMoneyString (mission.getMaxRevenue ()));
			labelTotalRevenueAmount.setText (WbUtility.getMoneyString (mission.getMaxRevenue () * mission.getBonusMultiplier ()));
		} else {
			labelSubMissionCount.setText (mission.getCompletedSubMissions (false).ToString ());
			labelRevenueAmount.setText (WbUtility.getMoneyString (mission.getRevenueAmount ()));
			labelTotalRevenueAmount.setText (WbUtility.getMoneyString (mission.getRevenueAmount () * mission.getBonusMultiplier ()));
		}
		// Shows the multiplier as "X" followed by its default string form.
		labelBonusRevenueAmount.setText ("X" + mission.getBonusMultiplier ());
	}

	public void onCloseWindow (GameObject go = null) {
		closeWindow ();
	}

}
