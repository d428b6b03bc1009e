/*
 * Shows a list of dialogue lines one page at a time. initWindow hooks the next button, sets or
 * hides the header and shows the first item, and each click shows the next item. After the last
 * one, closeWindow restores the panels, unpauses if this window paused, fires "dialogueEnded" and
 * destroys the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbUIDialogueWindow : WbUIWindow
{
    public WbUILabel labelDialogueHeader;
    public WbUILabel labelDialogueText;

    public UIButton buttonNextDialogue;

    public bool hidePanels = true;

    private List<WbDialogueItem> currentDialogueList;
    /// <summary>
    /// Index of the next item to show; showDialogueItem advances it after displaying.
    /// </summary>
    private int dialogueIndex = 0;
    private bool pausedGame;

    public override void openWindow()
    {
        if (hidePanels)
        {
            WbGUIManager.hidePanels(true);
            WbDialogueManager.setDialogueWindowOpen(true);
        }
        else
        {
            WbDialogueManager.setDialogueWindowOpen(true);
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

        // Panels are restored even when hidePanels was false.
        WbGUIManager.hidePanels(false);
        WbEventManager.fireEvent("dialogueEnded", new WbEventParameter());
        WbDialogueManager.setDialogueWindowOpen(false);

        if (gameObject != null)
           Destroy(gameObject);
    }

    public void initWindow(string title, List<WbDialogueItem> dialogueList)
    {
        UIEventListener.Get(buttonNextDialogue.gameObject).onClick += onNextDialogue;
        currentDialogueList = dialogueList;
        dialogueIndex = 0;

        if (title != null && title != string.Empty)
        {
            labelDialogueHeader.gameObject.SetActive(true);
            labelDialogueHeader.setText(WbTextManager.getText(title, false));
        }
        else
        {
            labelDialogueHeader.gameObject.SetActive(false);
        }

        // The list needs at least one item, or this index 0 access throws.
        showDialogueItem(currentDialogueList[dialogueIndex]);
    }

    public void showDialogueItem(WbDialogueItem dialogueItem)
    {
        labelDialogueText.setText(WbTextManager.getText(dialogueItem.dialogueText, false));

        dialogueIndex++;
    }

    public void onNextDialogue(GameObject go)
    {
        // Example with two items: initWindow shows item 0 (index becomes 1), a click shows item 1
        // (index 2), and the next click finds 2 equal to Count and closes.
        if (dialogueIndex < currentDialogueList.Count)
        {
            showDialogueItem(currentDialogueList[dialogueIndex]);
        }
        else
            closeWindow();
    }
}
