/*
 * Level-up popup. openWindow marks a dialogue as open, registers the player's level-up sound if
 * one is set, and pauses the game unless already paused. initWindow fills the number, name and
 * message. The close button calls closeWindow, which unpauses only if this window paused and then
 * destroys it.
 */
using UnityEngine;

public class WbUILevelUpWindow : WbUIWindow
{
    public WbUILabel labelLevelUpText;
    public WbUILabel labelLevelIndex;
    public WbUILabel labelLevelName;

    public UIButton buttonCloseWindow;

    private bool pausedGame;

    public override void openWindow()
    {
        WbDialogueManager.setDialogueWindowOpen(true);

        if (WbPlayerManager.instance.levelUpSound != null)
        {
            // Registers the level-up sound with WbAudioManager as an SFX source.
            WbAudioManager.registerComponentInWbAudioSource(WbPlayerManager.instance.levelUpSound,
                WbPlayerManager.instance, WbAudioType.SFX);
        }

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
        if (pausedGame)
        {
            WbAdministration.setGamePaused(false);
        }

        WbDialogueManager.setDialogueWindowOpen(false);

        if (gameObject != null)
            Destroy(gameObject);
    }

    public void initWindow(int newLevel)
    {
        UIEventListener.Get(buttonCloseWindow.gameObject).onClick += onCloseWindow;

        // Shown number is newLevel plus one, so newLevel 2 displays "3".
        labelLevelIndex.setText((newLevel + 1).ToString());
        labelLevelName.setText(WbPlayerManager.getPlayerLevelName(newLevel));

        // Only newLevel 1 to 4 get a message; any other value leaves the label's text as it is.
        if (newLevel == 1)
        {
            labelLevelUpText.setText(WbTextManager.getText("levelUp01", false));
        }
        else if (newLevel == 2)
        {
            labelLevelUpText.setText(WbTextManager.getText("levelUp02", false));
        }
        else if (newLevel == 3)
        {
            labelLevelUpText.setText(WbTextManager.getText("levelUp03", false));
        }
        else if (newLevel == 4)
        {
            labelLevelUpText.setText(WbTextManager.getText("levelUp04", false));
        }
    }

    private void onCloseWindow(GameObject go = null)
    {
        closeWindow();
    }
}
