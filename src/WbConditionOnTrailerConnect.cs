/// <summary>
/// Mission condition met when a given truck and trailer pair connects, or disconnects when
/// onConnect is false. initCondition subscribes to only one of the two events, chosen by onConnect,
/// and endCondition unsubscribes that same one. onConnect therefore must not change between the two
/// calls. Both handlers apply the same truck and trailer ID check.
/// </summary>
public class WbConditionOnTrailerConnect : WbMissionCondition
{
    private bool triggered;

    public string vehicleId = "lowLoaderTruck_IOS";

    public string trailerId = "lowLoaderTrailer_IOS";

    public bool onConnect = true;

    public override void initCondition()
    {
        // Cleared on each init, so a restarted condition needs a new matching event.
        this.triggered = false;
        if (this.onConnect)
        {
            WbEventManager.subscribeEvent("trailerConnect", new WbEventManager.WbOnEventTrigger(this.trailerConnect));
        }
        else
        {
            WbEventManager.subscribeEvent("trailerDisconnect", new WbEventManager.WbOnEventTrigger(this.trailerDisconnect));
        }
    }

    public override bool checkCondition()
    {
        return this.triggered;
    }

    public override void endCondition()
    {
        if (this.onConnect)
        {
            WbEventManager.unsubscribeEvent("trailerConnect", new WbEventManager.WbOnEventTrigger(this.trailerConnect));
        }
        else
        {
            WbEventManager.unsubscribeEvent("trailerDisconnect", new WbEventManager.WbOnEventTrigger(this.trailerDisconnect));
        }
    }

    public void trailerConnect(WbEventParameter parameter)
    {
        // The truck's ID and the ID of the trailer on its connector must both match. The right
        // truck with another trailer is ignored.
        if (parameter.getValue<WbVehicle>("truckVehicleComponent").vehicleID == this.vehicleId && parameter.getValue<WbTrailerConnector>("trailerConnectorComponent").trailer.vehicleID == this.trailerId)
        {
            this.triggered = true;
        }
    }

    public void trailerDisconnect(WbEventParameter parameter)
    {
        if (parameter.getValue<WbVehicle>("truckVehicleComponent").vehicleID == this.vehicleId && parameter.getValue<WbTrailerConnector>("trailerConnectorComponent").trailer.vehicleID == this.trailerId)
        {
            this.triggered = true;
        }
    }
}
