/*
 * Starts the next mission by id and copies the results-window flag to the current mission, but
 * only while the action state is Started; done is set either way. Only the state is stored, so
 * restoring a Started action runs initAction again.
 */
using UnityEngine;

public class WbActionStartMission : WbMissionAction
{    
    public bool showMissionResultsWindow;
    public string missionId = string.Empty;
    

    private bool done = false;    

    public override void initAction()
    {
        if (state == WbMissionActionState.Started)
        {
            WbMissionGenerator.initNextMission(missionId);
            mission.showMissionResultsWindow = showMissionResultsWindow;
        }

        done = true;
    }

    public override bool doAction()
    {        
        return done;
    }

    public override void endAction()
    {
    }

    public override void onRestore()
    {
        state = getParameter<WbMissionActionState>("state");
        if (state == WbMissionActionState.Started)
        {            
            initAction();
        }
    }

    public override void onStore()
    {
         addParameter("state", state);
    }

}
