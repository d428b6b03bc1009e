/// <summary>
/// Mission condition met once a "setSpecialVehicleFunctionActive" event names vehicleId. Events for
/// other vehicles are ignored, and once set the flag is never cleared. The subscription lasts from
/// initCondition to endCondition.
/// </summary>
public class WbConditionSpecialFunctionActive : WbMissionCondition
{
    private bool specialFunctionActive;

    public string vehicleId = string.Empty;

    public override void initCondition()
    {
        WbEventManager.subscribeEvent("setSpecialVehicleFunctionActive", new WbEventManager.WbOnEventTrigger(this.eventFired));
    }

    public override bool checkCondition()
    {
        return this.specialFunctionActive;
    }

    public override void endCondition()
    {
        WbEventManager.unsubscribeEvent("setSpecialVehicleFunctionActive", new WbEventManager.WbOnEventTrigger(this.eventFired));
    }

    public void eventFired(WbEventParameter p)
    {
        string value = p.getValue<string>("vehicleId");
        if (value == this.vehicleId)
        {
            this.specialFunctionActive = true;
        }
    }
}
