/*
 * Switches the BoxCollider on this object between its starting size and center and the configured
 * target values. This happens on enable and disable, on a vehicle mode change, or both, as the two
 * flags select.
 */
using UnityEngine;

/// <summary>
/// Component for scaling the box collider of the gameobject when enabled or on mode switch
/// </summary>
public class WbScaleColliderComponent : WbVehicleComponent
{  
    public bool scaleOnEnable = true;
    public bool scaleOnModeSwitch = false;
    public Vector3 targetSize;
    public bool changeCenter = false;
    public Vector3 targetCenter;
    private Vector3 startSize;
    private Vector3 startCenter;
    private BoxCollider boxCollider;


    public override void initComponent()
    {        
        // The starting size and center are cached only when a collider is found; scaleCollider
        // uses the collider without a further check.
        boxCollider = gameObject.GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            Debug.LogWarning("No box collider found to scale");
        }
        else
        {
            startSize = boxCollider.size;
            startCenter= boxCollider.center;
        }
    }

    public override void enableComponent(bool enabled)
    {
        if (scaleOnEnable)
        {
            scaleCollider(enabled);        
        }
        if (enabled)
        {
            // After enabling, the mode-switch scaling is applied according to whether the
            // vehicle's current group is this component's group.
            switchVehicleMode(vehicle.getCurrentComponentGroupName() == functionGroup);
        }
    }

    public override void switchVehicleMode(bool enabled)
    {
        if (scaleOnModeSwitch)
        {
            scaleCollider(enabled);
        }
    }

    private void scaleCollider(bool toTarget)
    {
        boxCollider.size = toTarget? targetSize:startSize;
        if (changeCenter)
        {
            boxCollider.center = toTarget? targetCenter:startCenter;
        }
    }

}
