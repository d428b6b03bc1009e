/*
 * Extends a chain of nested segments so the hydraulic reaches a point just past its target. Awake
 * records the chain of first children once. Each physics update, fixedUpdateComponent pushes each
 * segment out along its local y axis by up to hydraulicLength and measures the next gap from that
 * segment, until the rest fits. resetComponent collapses the chain again.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbHydraulicComponent : WbVehicleComponent
{
    public Transform target;
    public float offset;
    public float hydraulicLength = 1;

    private List<Transform> hydraulicTransforms = new List<Transform>();

    public void Awake()
    {
        Transform currentTransform = transform;
        // Follows only the first child at each level, so side branches are not part of the chain;
        // the root transform itself is not added.
        while (currentTransform.childCount > 0)
        {
            currentTransform = currentTransform.GetChild(0);
            hydraulicTransforms.Add(currentTransform);
        }
    }

    public override void fixedUpdateComponent()
    {
        Vector3 targetDirection = (target.position - transform.position).normalized;
        // offset moves the end point beyond the target along the base-to-target direction; a
        // negative offset stops short of it.
        Vector3 endPosition = target.position + targetDirection*offset;
        Vector3 curPos = transform.position;
        foreach (Transform custranfrom in hydraulicTransforms)
        {

            // Remaining gap from the current base point to the end point.
            float distance = Vector3.Distance(curPos, endPosition);

            float movePart = Mathf.Clamp(distance, 0f, hydraulicLength);
            custranfrom.localPosition = new Vector3(custranfrom.localPosition.x, movePart, custranfrom.localPosition.z);

            // Example with hydraulicLength 1 and segments pointing at the end point: a 2.5 gap
            // gives 1, then 1.5 gives 1, then 0.5 gives 0.5 and the loop stops; later segments
            // keep their last local position.
            if (distance > hydraulicLength)
            {
                curPos = custranfrom.position;
            }
            else
            {
                break;
            }
        }
    }

    public override void resetComponent()
    {
        foreach (Transform custransform in hydraulicTransforms)
        {
            custransform.localRotation = Quaternion.identity;
            custransform.localPosition = Vector3.zero;
        }
    }
}
