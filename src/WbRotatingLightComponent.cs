/*
 * Spins this object about its local up axis while enabled and shows or hides its direct children
 * as the lights. initComponent hides the children, and enableComponent switches visibility and
 * spinning together.
 */
using System.Collections.Generic;
using UnityEngine;

public class WbRotatingLightComponent : WbVehicleComponent
{
    public List<GameObject> rotatingLights;
    public float speed = 0.17f;
    /// <summary>
    /// Starts true, so the object spins after init even though its lights stay hidden until
    /// enableComponent is called.
    /// </summary>
    private bool isEnabled = true;

    public override void initComponent()
    {
        //Disable Lights
        foreach (Transform light in transform)
        {
            light.gameObject.SetActive(false);
        }
    }

    public override void updateComponent()
    {
        if (isEnabled)
        {
            // speed is scaled by frame time, so the spin rate does not depend on the frame rate.
            transform.RotateAroundLocal(Vector3.up, speed*Time.deltaTime);
        }
    }

    public override void enableComponent(bool enabled)
    {
        // Passing false hides every child and stops the spin; passing true reverses both.
        enableLight(enabled);
    }


    public void toggleLight(GameObject go)
    {
        var ray = Camera.main.ScreenPointToRay(UICamera.currentTouch.pos);
        var hits = Physics.RaycastAll(ray.origin, ray.direction*20);

        foreach (var hit in hits)
        {
            if (hit.collider.gameObject == gameObject)
            {
            }
        }
    }

    private void enableLight(bool enabled)
    {
        if (enabled)
        {
            //Enable Lights
            foreach (Transform light in transform)
            {
                light.gameObject.SetActive(true);
            }
            isEnabled = true;
        }
        else
        {
            //Disable Lights
            foreach (Transform light in transform)
            {
                light.gameObject.SetActive(false);
            }
            isEnabled = false;
        }
    }
}
