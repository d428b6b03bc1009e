/*
 * Moves this object between two local rotations along a curve. Each update advances rotationState
 * toward 1 while moveUp is set and toward 0 otherwise, then Slerps by the curve's value.
 * resetComponent returns it to the start state.
 */
using UnityEngine;

public class WbRotationAnimationWithModeChange : WbVehicleComponent
{
    public AnimationCurve rotationCurve;
    public Vector3 startRotation;
    public Vector3 endRotation;

    public float rotationSpeed = 1.0f;

    private Quaternion startQuaternion;
    private Quaternion endQuaternion;
    private float rotationState;
    private bool moveUp;

    public void Awake()
    {
        startQuaternion = Quaternion.identity;
        // Converted once in Awake, so later changes to the euler fields have no effect.
        startQuaternion.eulerAngles = startRotation;
        endQuaternion = Quaternion.identity;
        endQuaternion.eulerAngles = endRotation;
    }

    public override void updateComponent()
    {
        rotationState = Mathf.Clamp01(rotationState + Time.deltaTime * rotationSpeed * (moveUp ? 1 : -1));
        transform.localRotation = Quaternion.Slerp(startQuaternion, endQuaternion, rotationCurve.Evaluate(rotationState));
    }

    public override void resetComponent()
    {
        rotationState = 0;
        moveUp = false;
    }
}
