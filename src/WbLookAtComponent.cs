/*
 * Turns this object about one local axis so its forward points at the target, pitching about x by
 * default or yawing about y when horiozontal is set, with rotationOffset added. initComponent
 * stores the starting rotation that resetComponent restores.
 */
using UnityEngine;

public class WbLookAtComponent : WbVehicleComponent
{
    public Transform target;
    public Vector3 rotationOffset;

    private Quaternion startRotation;
    public bool horiozontal;

    public override void initComponent()
    {
        startRotation = transform.localRotation;
    }

    public override void processInputs()
    {
        // Zeroing first measures the angle from the parent-aligned rest pose, so the result does
        // not build on the last frame's rotation.
        transform.localEulerAngles = Vector3.zero;
        float angle = Vector3.Angle(transform.forward, target.position - transform.position);
        Vector3 axis = transform.InverseTransformDirection(Vector3.Cross(transform.forward, target.position - transform.position).normalized);

        if (!horiozontal)
        {
            transform.localEulerAngles = new Vector3(axis.x < 0 ? -angle : angle, 0f, 0f) + rotationOffset;
        }
        else
        {
            transform.localEulerAngles = new Vector3(0f, axis.y < 0 ? -angle : angle, 0f) + rotationOffset;
        }
    }

    public override void resetComponent()
    {
        transform.localRotation = startRotation;
    }

}
