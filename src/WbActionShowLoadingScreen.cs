/*
 * Shows the loading screen with the configured blend, fade and indicator flags when the action
 * starts. The action finishes only after the screen's callback sets done, and ending the sub
 * mission clears done.
 */
using UnityEngine;

public class WbActionShowLoadingScreen : WbMissionAction
{
    private bool done = false;
    public bool blendIn = true;
    public bool fade = true;
    public bool showIndicator = true;

    public override void initAction()
    {
        WbLoadingScreen.showLoadingScreen(blendIn, new WbLoadingScreenCallback(onLoadingScreenCallback), fade, showIndicator,false);
    }

    public void onLoadingScreenCallback()
    {
        done = true;
    }

    public override bool doAction()
    {        
        return done;
    }

    public override void onEndSubMission()
    {        
        done = false;
    }
}
