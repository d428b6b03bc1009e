/*
 * Switches to a cutscene camera at the given position and rotation, or stops it, when the action
 * starts, and completes on the first check. Ending the sub mission stops the camera only when this
 * action is set both to hide and to show it.
 */
using UnityEngine;

public class WbActionStartCutscene : WbMissionAction
{
    public Vector3 position = Vector3.zero;
    public Vector3 rotation = Vector3.zero;
    public bool hideOnSubMissionEnd = true;
    public bool showCutscene = true;
    public bool showHud;
    private bool cutsceneActive;

    public override void initAction()
    {
        if (showCutscene)
        {
            WbCameraManager.setCutsceneCamera(position, rotation, showHud, 60);
            cutsceneActive = true;
        }
        else
        {
            WbCameraManager.stopCutsceneCamera();
            cutsceneActive = false;
        }
    }

    public override bool doAction()
    {
        
        return true;
    }

    public override void onEndSubMission()
    {
        if (hideOnSubMissionEnd && showCutscene)
        {
            WbCameraManager.stopCutsceneCamera();
            cutsceneActive = false;
        }
    }

    public override void onRestore()
    {
        state = getParameter<WbMissionActionState>("state");
        // Only the flag is read back; the camera is not set again here.
        cutsceneActive = getParameter<bool>("cutsceneActive");
    }

    public override void onStore()
    {
        this.addParameter("state", state);
        this.addParameter("cutsceneActive", cutsceneActive);
    }

}
