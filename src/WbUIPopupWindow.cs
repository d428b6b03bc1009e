/*
 * Modal popup with a header and a body text. Opening flags a dialogue window as open and pauses
 * the game if it is not already paused. Closing unpauses only if this window did the pausing,
 * fires "popUpClosed" and destroys the object. initWindow sets up the plain layout, and
 * showShopButton switches to a shop layout with its own header and close button.
 */
using UnityEngine;

public class WbUIPopupWindow : WbUIWindow
{
	public WbUILabel labelHeader;
	public WbUILabel labelText;
	public UIButton buttonCloseWindow;
	public UISprite spriteBackgroundBlur;
	public UIButton buttonVisitShop;
	public UIButton buttonShopClose;
	public WbUILabel labelShopHeader;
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
		if (pausedGame) {
			WbAdministration.setGamePaused(false, true);
		}
		WbEventManager.fireEvent("popUpClosed", new WbEventParameter());
		WbDialogueManager.setDialogueWindowOpen(false);
		if (gameObject != null) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Resets to the plain layout: the standard header and close button are shown, and the shop
	/// button, shop close button and shop header are hidden. Both headers receive the same text, so
	/// either layout is ready.
	/// </summary>
	public void initWindow(string header, string text, bool showBlurBackground = true, bool preTranslated = false)
	{
		UIEventListener.Get(buttonCloseWindow.gameObject).onClick += onCloseWindow;
		UIEventListener.Get(buttonShopClose.gameObject).onClick += onCloseWindow;
		labelHeader.gameObject.SetActive(true);
		buttonCloseWindow.gameObject.SetActive(true);
		buttonVisitShop.gameObject.SetActive(false);
		buttonShopClose.gameObject.SetActive(false);
		labelShopHeader.gameObject.SetActive(false);
		if (preTranslated) {
			labelHeader.setText(header);
			labelShopHeader.setText(header);
			labelText.setText(text);
		}
		else {
			labelHeader.setText(WbTextManager.getText(header, false));
			labelShopHeader.setText(WbTextManager.getText(header, false));
			labelText.setText(WbTextManager.getText(text, false));
		}
		// The blur background's alpha is 0 when disabled and 0.5 otherwise.
		if (!showBlurBackground) {
			spriteBackgroundBlur.alpha = 0f;
		}
		else {
			spriteBackgroundBlur.alpha = 0.5f;
		}
	}

	/// <summary>
	/// Must follow initWindow, which hides the shop parts again.
	/// </summary>
	public void showShopButton()
	{
		buttonVisitShop.gameObject.SetActive(true);
		buttonShopClose.gameObject.SetActive(true);
		labelShopHeader.gameObject.SetActive(true);
		labelHeader.gameObject.SetActive(false);
		buttonCloseWindow.gameObject.SetActive(false);
		UIEventListener.Get(buttonVisitShop.gameObject).onClick += onVisitShop;
	}

	public void onCloseWindow(GameObject go = null)
	{
		closeWindow();
	}

	/// <summary>
	/// Closes the popup first, then opens the shop screen.
	/// </summary>
	public void onVisitShop(GameObject go)
	{
		closeWindow();
		WbUITabletController.openScreen(WbScreenType.Shop);
	}
}
