/// <summary>
/// Mission condition that holds the result of the latest vehicleEnter event. Each event overwrites
/// the flag, so entering another vehicle afterward sets it back to false. It is subscribed from
/// init to end and reset when the sub-mission ends.
/// </summary>
public class WbConditionVehicleEnter : WbMissionCondition
{
    private bool triggered;

    public string vehicleId = string.Empty;

    public override void initCondition()
    {
        WbEventManager.subscribeEvent("vehicleEnter", new WbEventManager.WbOnEventTrigger(this.vehicleEnter));
    }

    public void vehicleEnter(WbEventParameter parameter)
    {
        this.triggered = (parameter.getValue<string>("vehicleId") == this.vehicleId);
    }

    public override bool checkCondition()
    {
        return this.triggered;
    }

    public override void endCondition()
    {
        WbEventManager.unsubscribeEvent("vehicleEnter", new WbEventManager.WbOnEventTrigger(this.vehicleEnter));
    }

    public override void onEndSubMission()
    {
        this.triggered = false;
    }
}
