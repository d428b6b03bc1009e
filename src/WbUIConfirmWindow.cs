/*
 * Modal yes/no dialog. initWindow sets the texts and hooks both buttons, and openWindow marks a
 * dialogue as open and pauses the game unless it already was. Either button unpauses, runs its
 * optional callback and then closes. pausedGame records whether this window did the pausing, so
 * closing does not unpause a game that was already paused when it opened.
 */
using UnityEngine;

public class WbUIConfirmWindow : WbUIWindow
{
    public WbUILabel labelHeader;
    public WbUILabel labelText;

    public WbUIButton wbButtonAccept;
    public WbUIButton wbButtonDecline;

    public UISlicedSprite backgroundBlur;

    public WbDialogueManager.WbAcceptCallback acceptCallback;
    public WbDialogueManager.WbDeclineCallback declineCallback;

    /// <summary>
    /// True only when openWindow itself paused the game.
    /// </summary>
    private bool pausedGame;
    private bool hideActivePanel;

    public override void openWindow()
    {
        WbDialogueManager.setDialogueWindowOpen(true);

        if (!WbAdministration.gamePaused)
        {
            WbAdministration.setGamePaused(true);
            pausedGame = true;
        }
        else
            pausedGame = false;
    }

    public override void closeWindow()
    {
        // When onAccept or onDecline has already unpaused, this fires only if the game was paused
        // again in between, such as by the callback.
        if (WbAdministration.gamePaused && pausedGame)
        {
            WbAdministration.setGamePaused(false);
        }

        WbDialogueManager.setDialogueWindowOpen(false);

        if (gameObject != null)
           Destroy(gameObject);
    }

    public void initWindow(string title, string text, bool hideActivePanel = false, float bgAlpha = 0.5f, bool preTranslated = false, string acceptText = null, string declineText = null)
    {
        UIEventListener.Get(wbButtonAccept.getListenerGO()).onClick += onAccept;
        UIEventListener.Get(wbButtonDecline.getListenerGO()).onClick += onDecline;

        // With preTranslated the strings are shown as given; otherwise they are treated as keys
        // for WbTextManager.
        if (preTranslated)
        {
            labelHeader.setText(title);
            labelText.setText(text);
        }
        else
        {
            labelHeader.setText(WbTextManager.getText(title, false));
            labelText.setText(WbTextManager.getText(text, false));
        }

        // A null or empty text hides the button's label instead of looking up a key.
        if (acceptText == null || acceptText.Equals(string.Empty))
        {
            wbButtonAccept.enableLabel(false);
        }
        else
        {
            wbButtonAccept.enableLabel(true);
            wbButtonAccept.label.setText(WbTextManager.getText(acceptText, false));
        }

        if (declineText == null || declineText.Equals(string.Empty))
        {
            wbButtonDecline.enableLabel(false);
        }
        else
        {
            wbButtonDecline.enableLabel(true);
            wbButtonDecline.label.setText(WbTextManager.getText(declineText, false));
        }

        this.backgroundBlur.alpha = bgAlpha;
        this.hideActivePanel = hideActivePanel;
    }

    public void onAccept(GameObject go = null)
    {
        // Unpausing before the callback lets it run with the game already running.
        if (pausedGame)
        {
            WbAdministration.setGamePaused(false);
        }

        if (acceptCallback != null)
            acceptCallback();

        closeWindow();
    }

    public void onDecline(GameObject go = null)
    {
        if (pausedGame)
        {
            WbAdministration.setGamePaused(false);
        }

        if (declineCallback != null)
            declineCallback();

        closeWindow();
    }
}
