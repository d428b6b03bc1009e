/*
 * Mission condition that tracks whether the screen with the given id is visible (opened true) or
 * hidden (opened false). While Active it also drives its own sub-mission from Update and advances
 * the mission once that sub-mission is Done.
 */
using UnityEngine;

public class WbConditionScreenOpened : WbMissionCondition
{
    public string id = string.Empty;

    public bool opened = true;

    public bool closeExplanationWindow;

    public override bool checkCondition()
    {
        if (this.opened)
        {
            // Optionally closes the explanation window as soon as the screen becomes visible.
            if (this.closeExplanationWindow && WbConditionGUIHelper.getScreen(this.id).gameObject.activeInHierarchy)
            {
                WbDialogueManager.closeExplanationWindow(true);
            }
            return WbConditionGUIHelper.getScreen(this.id).gameObject.activeInHierarchy;
        }
        return !WbConditionGUIHelper.getScreen(this.id).gameObject.activeInHierarchy;
    }

    private void Update()
    {
        if (this.state == WbMissionConditionState.Active)
        {
            base.subMission.updateSubMission();
            if (base.subMission.state == WbMissionState.Done)
            {
                base.mission.startNextSubmission();
            }
        }
    }
}
