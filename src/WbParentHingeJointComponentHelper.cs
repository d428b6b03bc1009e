/*
 * Reports trigger contacts to its WbParentHingeJointComponent while no cargo is hooked. All
 * helpers share that component's containerTriggerList. When the list reaches colliderSnapCount,
 * the touching body's WbCargoObject becomes the hook's cargo, and the collider's children become
 * line end points. Each helper's initComponent records its own children as line start points.
 */
using System.Collections.Generic;
using UnityEngine;

public class WbParentHingeJointComponentHelper : WbVehicleComponent
{
    public WbParentHingeJointComponent parentHingeJointObject;
    public List<GameObject> lineRendererTargets = new List<GameObject>();
    public List<GameObject> lineRendererStartTargets = new List<GameObject>();

    public void OnTriggerStay(Collider other)
    {
        if (!parentHingeJointObject.getIsConnected())
        {
            if (!parentHingeJointObject.containerTriggerList.Contains(other.gameObject))
            {

                // Once a collider is registered, colliders of other rigidbodies are rejected, so
                // all counted colliders belong to one body.
                if (parentHingeJointObject.containerTriggerList.Count > 0 && parentHingeJointObject.containerTriggerList[0].collider.attachedRigidbody.gameObject != other.attachedRigidbody.gameObject)
                    return;

                parentHingeJointObject.containerTriggerList.Add(other.gameObject);
                
                // A newly registered collider replaces this helper's targets with that collider's
                // direct children.
                lineRendererTargets.Clear();
                foreach (Transform child in other.transform)
                {
                    if (!lineRendererTargets.Contains(child.gameObject))
                    {
                        lineRendererTargets.Add(child.gameObject);
                    }
                }
            }

            // For example, with colliderSnapCount 4, the fourth distinct collider of the body
            // completes the snap; a larger count never matches until the list is cleared.
            if (parentHingeJointObject.containerTriggerList.Count == parentHingeJointObject.colliderSnapCount )
            {
                if (other.attachedRigidbody.GetComponent<WbCargoObject>() != null)
                {
                    parentHingeJointObject.setCargoObject(other.attachedRigidbody.GetComponent<WbCargoObject>());
                }

                foreach (Transform child in other.transform)
                {
                    if (!lineRendererTargets.Contains(child.gameObject))
                    {
                        lineRendererTargets.Add(child.gameObject);
                    }
                }
            }
        }
    }

    public override void fixedUpdateComponent()
    {
        if (!parentHingeJointObject.getIsConnected())
        {
            // While unhooked the end points are dropped every step, so they hold only contacts
            // reported since the last clear.
            lineRendererTargets.Clear();
        }
    }


    public override void initComponent()
    {
        foreach (Transform child in transform)
        {
            lineRendererStartTargets.Add(child.gameObject);
        }
    }
}
