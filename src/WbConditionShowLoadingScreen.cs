/*
 * Mission condition that opens the loading screen on init and is met once the loading screen calls
 * back. The flag is cleared when the sub-mission ends, so a rerun waits for a new callback.
 */
using UnityEngine;

public class WbConditionShowLoadingScreen : WbMissionCondition
{
    private bool done;

    public bool blendIn = true;

    public bool fade = true;

    public bool showIndicator = true;

    public override void initCondition()
    {
        WbLoadingScreen.showLoadingScreen(this.blendIn, new WbLoadingScreenCallback(this.onShowLoadingScreen), this.fade, this.showIndicator, false);
    }

    public void onShowLoadingScreen()
    {
        this.done = true;
    }

    public override bool checkCondition()
    {
        return this.done;
    }

    public override void onEndSubMission()
    {
        this.done = false;
    }
}
