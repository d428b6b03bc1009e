/*
 * A reusable explanation popup that is not destroyed between uses. showExplanationWindow lazily
 * runs init, closes vehicle selection, offsets and optionally mirrors the window, fills the texts
 * and can pause the game. closeExplanation undoes the offset and its own pause and fires
 * "popUpClosed", and the close button additionally notifies WbDialogueManager.
 */
using UnityEngine;

public class WbUIExplanationWindow : MonoBehaviour
{
    public WbUILabel labelHeader;
    public WbUILabel labelText;

    public UIButton closeButton;
    public UISprite backgroundBlur;
    public UISprite spriteHape;
    public GameObject groupWindow;

    /// <summary>
    /// Original pose of the hape sprite, cached once so flipping mirrors from it instead of from a
    /// previous flip.
    /// </summary>
    private Vector3 hapePosition;
    private Vector3 hapeScale;

    private bool pausedGame;
    private bool initialized = false;

    public void init()
    {
        UIEventListener.Get(closeButton.gameObject).onClick += onCloseButton;

        hapePosition = spriteHape.transform.localPosition;
        hapeScale = spriteHape.transform.localScale;

        initialized = true;
    }

    public void showExplanationWindow(string header, string text, bool showCloseButton, float bgAlpha, bool flipHape = false, bool pauseGame = false, int xOffset = 0, int yOffset = 0)
    {
        if (!initialized)
            init();

        WbGUIManager.closeVehicleSelection();

        // Only x and y move; z keeps its depth.
        groupWindow.transform.localPosition = new Vector3(xOffset, yOffset, groupWindow.transform.localPosition.z);

        if (flipHape)
        {
            // Negating x position and x scale mirrors the sprite across the window's vertical
            // axis, e.g. x 200 becomes -200.
            spriteHape.transform.localPosition = new Vector3(-hapePosition.x, hapePosition.y, hapePosition.z);
            spriteHape.transform.localScale = new Vector3(-hapeScale.x, hapeScale.y, hapeScale.z);
        }
        else
        {
            spriteHape.transform.localPosition = new Vector3(hapePosition.x, hapePosition.y, hapePosition.z);
            spriteHape.transform.localScale = new Vector3(hapeScale.x, hapeScale.y, hapeScale.z);
        }

        labelHeader.setText(WbTextManager.getText(header, false));
        labelText.setText(WbTextManager.getText(text, false));
        this.backgroundBlur.alpha = bgAlpha;
        this.closeButton.gameObject.SetActive(showCloseButton);

        if (pauseGame)
        {
            // Pauses only if not yet paused, and records that so closeExplanation undoes just its
            // own pause.
            if (!WbAdministration.gamePaused)
            {
                WbAdministration.setGamePaused(true);
                this.pausedGame = true;
            }
            else
                this.pausedGame = false;
        }
    }

    public void hideWindow(bool hide, float bgAlpha = 0.5f)
    {
        groupWindow.SetActive(!hide);
        backgroundBlur.alpha = bgAlpha;
    }

    public void closeExplanation()
    {
        groupWindow.transform.localPosition = new Vector3(0, 0, groupWindow.transform.localPosition.z);

        // While the tablet is active the game stays paused; pausedGame is still cleared.
        if (pausedGame && !WbGUIManager.instance.isTabletActive())
        {
            WbAdministration.setGamePaused(false);
        }
        pausedGame = false;

        hideWindow(false);
        WbEventManager.fireEvent("popUpClosed", new WbEventParameter());
    }

    public void onCloseButton(GameObject go)
    {
        closeExplanation();
        WbDialogueManager.closeExplanationWindow(false);
    }
}
