/*
 * Base for a mission step: once started, each updateAction calls the subclass's doAction until it
 * returns true, then marks the action Ended and calls endAction a single time. Only the state is
 * stored and restored.
 */
using UnityEngine;

public abstract class WbMissionAction : WbRestorableObject {

    public WbMission mission;
    public WbSubMission subMission;
    public WbMissionActionState state;

    public bool resetOnRestore = false;
    public WbMissionActionState resetState;

    public WbMissionConditionConfirmAction confirmAction;

	public abstract bool doAction();

    void OnDestroy() {
        unregisterObject();
    }

    public void startAction() {
        state = WbMissionActionState.Started;
        initAction();
    }

    public void updateAction() {

        if (state == WbMissionActionState.Started) {
            // Only Started actions run, so setting Ended stops any further doAction calls.
            if (doAction()) {
                state = WbMissionActionState.Ended;
                endAction();
            }
        }

    }

    public virtual void initAction() { }

    public virtual void endAction() { }

    //Is called when the subMission is ended.
    public virtual void onEndSubMission() { }


    public override void onRestore() {
        state = getParameter<WbMissionActionState>("state");
    }

    public override void onStore() {
        addParameter("state", state);
    }
}
