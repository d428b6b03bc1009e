/// <summary>
/// Mission condition met while the current vehicle's active component group equals functionGroup;
/// it is false when there is no manager or vehicle.
/// </summary>
public class WbConditionVehicleFunctionGroup : WbMissionCondition
{
    public string functionGroup = string.Empty;

    public override bool checkCondition()
    {
        return WbVehicleManager.instance != null && WbVehicleManager.instance.currentVehicle != null && WbVehicleManager.instance.currentVehicle.getCurrentComponentGroupName() == this.functionGroup;
    }
}
