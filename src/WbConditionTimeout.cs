/*
 * Mission condition met once seconds have passed since initCondition, measured with Time.time.
 * Storing saves the state and seconds but not the start time. For a restored Active condition,
 * onRestore calls initCondition again and the full countdown restarts.
 */
using UnityEngine;

public class WbConditionTimeout : WbMissionCondition
{
    public float seconds;

    private float startTime;

    public override void initCondition()
    {
        this.startTime = Time.time;
    }

    public override bool checkCondition()
    {
        // For example, a start at 12 s with seconds 5 turns true from Time.time 17 onward.
        return Time.time - this.startTime >= this.seconds;
    }

    public override void onRestore()
    {
        this.state = this.getParameter<WbMissionConditionState>("state");
        this.seconds = this.getParameter<float>("seconds");
        // With resetOnRestore, an active sub-mission falls back to resetState unless the condition
        // is still Inactive.
        if (this.resetOnRestore && base.subMission.state == WbMissionState.Active && this.state != WbMissionConditionState.Inactive)
        {
            this.state = this.resetState;
        }
        if (this.state == WbMissionConditionState.Active)
        {
            this.initCondition();
        }
    }

    public override void onStore()
    {
        this.addParameter("state", this.state);
        this.addParameter("seconds", this.seconds);
    }
}
