/*
 * Swings this object between two local rotations along a curve, with a button toggling the
 * direction. Awake sets up the input and converts the inspector euler angles once. Each update
 * moves rotationState toward 1 or 0 and maps it through rotationCurve to the Slerp between the two
 * rotations.
 */
using UnityEngine;

public class WbRotationAnimationComponent : WbVehicleComponent
{

    public bool useSpecialVehicleFunction;

    public string buttonTriggerName = string.Empty;
    public string buttonTriggerDefaultKey = string.Empty;

    public AnimationCurve rotationCurve;
    public Vector3 startRotation;
    public Vector3 endRotation;

    private Quaternion startQuaternion;
    private Quaternion endQuaternion;

    public float rotationSpeed = 1.0f;
    public float rotationState;

    public bool moveUp;
    public bool isBlocked;

    public void Awake()
    {
        // The shared special function button needs no input definition of its own; otherwise one
        // definition is built from the configured name and default key.
        if (useSpecialVehicleFunction)
        {
            buttonTriggerName = "specialVehicleFunction";
            inputDefinitions = new WbInputDefinition[0];
        }
        else
        {
            inputDefinitions = new WbInputDefinition[1];
            inputDefinitions[0] = new WbInputDefinition();
            inputDefinitions[0].inputDescriptionId = buttonTriggerName;
            inputDefinitions[0].defaultKeyCodeName = buttonTriggerDefaultKey;
        }
        startQuaternion = Quaternion.identity;
        startQuaternion.eulerAngles = startRotation;
        endQuaternion = Quaternion.identity;
        endQuaternion.eulerAngles = endRotation;
    }

    public override void updateComponent()
    {
        // While blocked, only movement toward the end rotation continues; movement back toward the
        // start is frozen.
        if (isBlocked)
        {
            if (!moveUp)
                return;
        }

        // For example, rotationSpeed 1 needs one second for a full sweep and 0.5 needs two; the
        // clamp keeps the state between 0 and 1.
        rotationState = Mathf.Clamp01(rotationState + Time.deltaTime * rotationSpeed * (moveUp ? 1 : -1));

        transform.localRotation = Quaternion.Slerp(startQuaternion, endQuaternion, rotationCurve.Evaluate(rotationState));
    }

    public override void processInputs()
    {
        if (WbInputManager.getInputDown(buttonTriggerName))
        {
            moveUp = !moveUp;
        }
    }

    public override void resetComponent()
    {
        // The transform itself returns to the start rotation on the next update.
        rotationState = 0;
        moveUp = false;
    }
}
