/*
 * Asks the player to rate the game. Its three buttons report now, later or never to
 * WbReviewReminder; each then unpauses the game if this window paused it and closes the window.
 * Opening follows the same dialogue flag and pause tracking as the other windows.
 */
using UnityEngine;

public class WbUIRatingWindow : WbUIWindow
{
	public UIButton buttonRateNow;
	public UIButton buttonRateLater;
	public UIButton buttonRateNever;
	private bool pausedGame;
	
	public override void openWindow()
	{
		WbDialogueManager.setDialogueWindowOpen(true);
		if (!WbAdministration.gamePaused) {
			WbAdministration.setGamePaused(true, true);
			pausedGame = true;
		}
		else {
			pausedGame = false;
		}
	}
	
	public override void closeWindow()
	{
		// Unpauses only when the game is still paused and this window was the one that paused it.
		if (WbAdministration.gamePaused && pausedGame) {
			WbAdministration.setGamePaused(false, true);
		}
		WbDialogueManager.setDialogueWindowOpen(false);
		if (gameObject != null) {
			Destroy(gameObject);
		}
	}

	public void initWindow()
	{
		UIEventListener.Get(buttonRateNow.gameObject).onClick += onRateNow;
		UIEventListener.Get(buttonRateLater.gameObject).onClick += onRateLater;
		UIEventListener.Get(buttonRateNever.gameObject).onClick += onRateNever;
	}

	public void onRateNow(GameObject go = null)
	{
		if (pausedGame) {
			WbAdministration.setGamePaused(false, true);
		}
		WbReviewReminder.acceptReview();
		closeWindow();
	}
	
	public void onRateLater(GameObject go = null)
	{
		if (pausedGame) {
			WbAdministration.setGamePaused(false, true);
		}
		WbReviewReminder.declineReview();
		closeWindow();
	}

	public void onRateNever(GameObject go = null)
	{
		if (pausedGame) {
			WbAdministration.setGamePaused(false, true);
		}
		WbReviewReminder.neverReview();
		closeWindow();
	}
}
