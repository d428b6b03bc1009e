/*
 * Shows the GUI button for the configured special vehicle function while the vehicle is in this
 * component's group, and hides it when the mode is left. enableComponent acts only when that group
 * is current.
 */
using UnityEngine;



public class WbShowSpecialVehicleButtonComponent : WbVehicleComponent
{   
    public WbSpecialVehicleFunction vehicleFunction = WbSpecialVehicleFunction.None;

    public override void enableComponent(bool enabled)
    {
       
        if (vehicle.getCurrentComponentGroupName() == functionGroup)
        {
            switchVehicleMode(enabled);
        }
    }

    public override void switchVehicleMode(bool enabled)
    {
        if (enabled)
        {
            WbGUIManager.showSpecialVehicleFunction(true, vehicleFunction);
        }
        else
        {
            WbGUIManager.showSpecialVehicleFunction(false, WbSpecialVehicleFunction.None);           
        }
    }  

}
