/*
 * Places a marker where a ray from this object, cast along a fixed direction, hits the target
 * layers, but only while the vehicle is in this component's group. The marker is instantiated from
 * the prefab on the first hit and parented to this transform. After that it is only moved, shown
 * or hidden.
 */
using UnityEngine;

public class WbShovelTargetIndicator : WbVehicleComponent
{
    public GameObject indicatorPrefab;
    public Vector3 direction = Vector3.down;
    public float distanceToTest = 30;
    public LayerMask targetLayers;
    public float offsetFromTarget = 0.07f;
    public Vector3 rayOriginOffset = new Vector3(0, 0, 0);
    private GameObject indicator;
    bool isEnabled = false;

    public override void enableComponent(bool enabled)
    {
        // Enabling follows the group check; disabling always switches the indicator off.
        switchVehicleMode(enabled ? vehicle.getCurrentComponentGroupName() == functionGroup : false);
    }

    public override void switchVehicleMode(bool enabled)
    {
        if (!enabled && indicator != null)
        {
            indicator.SetActive(false);       
        }
        isEnabled = enabled;
    }

    public override void updateComponent()
    {
        if (isEnabled)
        {
            RaycastHit hit;
            Vector3 rayOrigin = Vector3.zero;

            // direction and rayOriginOffset are used as world-space values and do not turn with
            // the object.
            rayOrigin = this.transform.position + rayOriginOffset;

            // On a miss nothing changes, so a marker that is shown stays at its last hit point.
            if (Physics.Raycast(rayOrigin, direction, out hit, distanceToTest, targetLayers))
            {
                if (indicator != null)
                {
                    indicator.SetActive(true);
                }

                if (indicator == null)
                {
                    indicator = Instantiate(indicatorPrefab) as GameObject;
                    indicator.transform.parent = transform;
                }
                else if (!indicator.activeSelf)
                {
                    indicator.SetActive(true);
                }

                // Pulls the marker back along the ray: with direction down and offset 0.07, it
                // sits 0.07 above the hit point.
                indicator.transform.position = hit.point - (direction * offsetFromTarget);

                // Surfaces flatter than 45 degrees tilt the marker to the surface normal; steeper
                // ones get a fixed rotation instead.
                if (Vector3.Angle(hit.normal, Vector3.up) < 45)
                {
                    indicator.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
                }
                else
                {
                    indicator.transform.rotation = Quaternion.Euler(Vector3.up);                   
                }
            }

        }
        else
        {
            if (indicator != null)
            {
                indicator.SetActive(false);
            }
           
        }
    }
}
