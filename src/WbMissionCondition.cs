using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A condition is checked while Active. Once triggered, it starts its actions and child conditions,
/// and it is Done when all actions have ended and all Important children are Done.
/// </summary>
public abstract class WbMissionCondition : WbRestorableObject {
    public WbMission mission;
    public WbSubMission subMission;
    public List<WbMissionAction> actions = new List<WbMissionAction>();
    public List<WbMissionCondition> childConditions = new List<WbMissionCondition>();
    public WbMissionConditionState state;
    public WbMissionConditionPriority priority;

    public bool resetOnRestore = false;
    public WbMissionConditionState resetState = WbMissionConditionState.Active;

    public WbMissionConditionConfirmAction confirmAction;

    public abstract bool checkCondition();

    void OnDestroy() {
        unregisterObject();
    }

    public void startCondition() {
        state = WbMissionConditionState.Active;
        foreach (WbMissionCondition condition in childConditions) {
            // Children are held Inactive until this condition triggers and starts them.
            condition.state = WbMissionConditionState.Inactive;
        }

        initCondition();
    }

    public void updateCondition() {

        // check condition state
        if (state == WbMissionConditionState.Active) {

            if (checkCondition()) {
                state = WbMissionConditionState.Triggerd;

                foreach (WbMissionAction action in actions) {
                    action.startAction();
                }

                foreach (WbMissionCondition condition in childConditions) {
                    condition.startCondition();
                }
            }
        }

        // update conditions and actions
        if (state == WbMissionConditionState.Triggerd) {
            updateActionsAndConditions();
        }
    }

    private void updateActionsAndConditions() {

        // update all actions
        int finishedActions = 0;
        foreach (WbMissionAction action in actions) {
            
            action.updateAction();
            // This counts actions that have not ended yet, despite the variable name; zero means
            // all have ended.
            finishedActions += (action.state == WbMissionActionState.Ended ? 0 : 1);
        }

        // update all conditions
        int finishedRequiredConditions = 0;
        foreach (WbMissionCondition condition in childConditions) {

            condition.updateCondition();

            if (condition.priority == WbMissionConditionPriority.Important) {
                // Optional child conditions are updated but never hold back completion.
                finishedRequiredConditions += (condition.state == WbMissionConditionState.Done ? 0 : 1);
            }
        }

        // check if all required actions and conitions are ended and set to done
        if (finishedActions == 0 && finishedRequiredConditions == 0) {
            state = WbMissionConditionState.Done;
            endCondition();
        }
    }

    public virtual void initCondition() { }

    public virtual void endCondition() { }

    //Is called when the subMission is ended.
    public virtual void onEndSubMission() { }

    public virtual void endSubMission(bool subMissionAborted = false) {

        onEndSubMission();

        // endCondition is called here only on abort; a normal finish already called it from
        // updateActionsAndConditions.
        if (subMissionAborted) {
            endCondition();
        }

        foreach (WbMissionCondition condition in childConditions) {
            condition.endSubMission(subMissionAborted);
            condition.state = WbMissionConditionState.Done;
        }

        foreach (WbMissionAction action in actions) {
            action.onEndSubMission();

            if (subMissionAborted) {
                action.endAction();
                action.state = WbMissionActionState.Ended;
            }
        }
    }

    // Sets the porgress of the submission.
    protected void setMissionProgress(float progress) {
        // Only Important conditions report progress; the value is clamped to 0..1.
        if (priority == WbMissionConditionPriority.Important) {
            subMission.subMissionProgress = Mathf.Clamp01(progress);
            WbGUIManager.setMissionProgress(Mathf.Clamp01(progress), mission.type);
        }
    }

    public override void onRestore() {
        state = getParameter<WbMissionConditionState>("state");

        // A restored Active condition needs initCondition again; a Triggerd one resumes through
        // updates without it.
        if (state == WbMissionConditionState.Active) {
            initCondition();
        }
    }

    public override void onStore() {
        addParameter("state", state);
    }
}
