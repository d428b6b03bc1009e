/*
 * Opens the mission results window for the owning mission when the action starts, and completes on
 * the first check.
 */
using UnityEngine;

public class WbActionShowMissionResultWindow : WbMissionAction
{

    public override void initAction()
    {
        WbDialogueManager.showMissionResultsWindow(mission,true);
        
    }

    public override bool doAction()
    {
        return true;
    }
}
