/*
 * Sets the object's local scale to targetLocalScale when the component is enabled, and back to the
 * scale recorded in Start when it is disabled.
 */
using UnityEngine;

/// <summary>
/// Componment for scaling the trigger area.
/// </summary>
public class WbScaleAreaComponent : WbVehicleComponent 
{
    public Vector3 targetLocalScale;
    private Vector3 originLocalScale;

    public void Start()
    {
        originLocalScale = new Vector3(gameObject.transform.localScale.x, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
    }
    public override void enableComponent(bool enabled)
    {
        if (enabled)
        {
            gameObject.transform.localScale = targetLocalScale;           
        }
        else
        {
            gameObject.transform.localScale = originLocalScale;
        }
    }
}
