/*
 * Hooks detected cargo to this object with a HingeJoint. Helper triggers fill containerTriggerList
 * and set cargoObject once enough colliders of one body touch them. While nothing is hooked,
 * fixedUpdateComponent empties both each physics step, so detection stays current. processInputs
 * toggles the hook in crane mode: connectToHook snaps the cargo into place and connects the joint,
 * and disconnectFromHook undoes that. When rotationComponent is set, its rotationState gates
 * unhooking and the disconnect event.
 */
using System.Collections.Generic;
using UnityEngine;

public class WbParentHingeJointComponent : WbVehicleComponent
{
    public Vector3 hingeAxis;
    public Vector3 relativeSnapPosition;
    /// <summary>
    /// Number of distinct colliders of one body that must touch the helper triggers before the
    /// cargo is accepted.
    /// </summary>
    public int colliderSnapCount;
    public List<GameObject> containerTriggerList = new List<GameObject>();
    public List<WbParentHingeJointComponentHelper> hingeHelper = new List<WbParentHingeJointComponentHelper>();
    public Transform cargoParent;
    public Material lineRendererMaterial;
    public WbRotationLimitComponent rotationComponent;

    /// <summary>
    /// A rotationState below this keeps the cargo hooked and hides the hook button.
    /// </summary>
    public float unhookRotationState = 0.6f;
    /// <summary>
    /// In a non-forced disconnect, a rotationState below this skips the disconnect event.
    /// </summary>
    public float triggerEventRotationState = 0.5f;

    private WbCargoObject cargoObject;
    private HingeJoint hinge;
    private bool isConnected;
    /// <summary>
    /// Mirrors the last switchVehicleMode value; the hook input works only while it is true.
    /// </summary>
    private bool craneMode = false;
    private bool showHook = false;

    /// <summary>
    /// Set by switchVehicleMode(false) and read when crane mode is entered again.
    /// </summary>
    private bool hadCargoBefore;

    public override void initComponent()
    {
        createJoint();
    }

    public override void updateComponent()
    {
        if (!isConnected)
        {
            // Cargo is detected but not hooked: the hook button is shown in its inactive state.
            if (cargoObject != null)
            {
                WbGUIManager.showSpecialVehicleFunction(true, WbSpecialVehicleFunction.Hook);
                WbGUIManager.setSpecialVehicleFunctionActive(false);
            }
            else
            {
                WbGUIManager.showSpecialVehicleFunction(false, WbSpecialVehicleFunction.Hook);
            }
        }
        else
        {
            // The cargo or the joint was destroyed; a forced disconnect skips the event, which
            // would need cargoObject.
            if (cargoObject == null || hinge == null)
            {
                disconnectFromHook(true);
                isConnected = false;
                return;
            }

            if (rotationComponent != null)
            {
                // Matches the gate in processInputs, so the button is visible only when unhooking
                // is allowed.
                if (rotationComponent.rotationState < unhookRotationState)
                {
                    WbGUIManager.showSpecialVehicleFunction(false, WbSpecialVehicleFunction.Hook);
                }
                else
                {
                    WbGUIManager.showSpecialVehicleFunction(true, WbSpecialVehicleFunction.Hook);
                }
            }

            for (int j = 0; j < hingeHelper.Count; j++)
            {
                // Start target i draws to target i, so lines are drawn only when both lists have
                // the same length.
                if (hingeHelper[j].lineRendererStartTargets.Count == hingeHelper[j].lineRendererTargets.Count)
                {
                    for (int i = 0; i < hingeHelper[j].lineRendererStartTargets.Count; i++)
                    {
                        LineRenderer lr = hingeHelper[j].lineRendererStartTargets[i].GetComponent<LineRenderer>();

                        if (lr != null)
                        {
                            lr.SetVertexCount(2);
                            lr.SetPosition(0, hingeHelper[j].lineRendererStartTargets[i].transform.position);
                            lr.SetPosition(1, hingeHelper[j].lineRendererTargets[i].transform.position);
                        }
                    }
                }
            }
        }
    }

    public override void fixedUpdateComponent()
    {
        if (!isConnected)
        {
            // Only while unconnected; once cargo is hooked, cargoObject stays set so it can be
            // disconnected later.
            containerTriggerList.Clear();
            cargoObject = null;
        }
    }

    public override void processInputs()
    {
        if (WbInputManager.getInputDown("specialVehicleFunction"))
        {
            // Both hooking and unhooking need a cargo object, which stays set while connected.
            if (cargoObject != null)
            {
                if (craneMode)
                {
                    if (isConnected)
                    {
                        if (rotationComponent != null)
                        {
                            if (rotationComponent.rotationState < unhookRotationState)
                            {
                                // Below the unhook threshold, for example 0.5 against the default
                                // 0.6, the input is ignored.
                                return;
                            }
                        }
                        disconnectFromHook();
                        isConnected = false;
                        WbGUIManager.setSpecialVehicleFunctionActive(false);
                    }
                    else
                    {
                        // Set before connectToHook, so when that call refuses an already connected
                        // cargo, the failure it reports is kept.
                        isConnected = true;
                        WbGUIManager.setSpecialVehicleFunctionActive(true);
                        connectToHook();
                    }
                }
            }
        }
    }

    public override void switchVehicleMode(bool enabled)
    {
        if (!enabled)
        {
                if (isConnected)
                {
                    disconnectFromHook();
                    isConnected = false;
                    // Switching back to crane mode reconnects cargo that was hooked and is still
                    // detected.
                    hadCargoBefore = true;
                }
                else
                {
                    hadCargoBefore = false;
                }
            WbGUIManager.showSpecialVehicleFunction(false, WbSpecialVehicleFunction.None);
        }
        else
        {
            
            // Reconnects only if cargo is detected now and cargo was hooked when the mode was
            // left.
            if (cargoObject != null && hadCargoBefore && !isConnected)
            {
                WbGUIManager.showSpecialVehicleFunction(true, WbSpecialVehicleFunction.Hook);
                WbGUIManager.setSpecialVehicleFunctionActive(true);
                isConnected = true;
                connectToHook();
            }
            // Makes sure the joint exists in crane mode even with no cargo; connectToHook also
            // calls it.
            createJoint();
        }

        // Assigned last, so the branches above still see the previous mode.
        craneMode = enabled;
    }

    public override void enableComponent(bool enabled)
    {
            if (enabled)
            {
                // Enabling enters crane mode only when this component's function group is the
                // vehicle's current one.
                switchVehicleMode(vehicle.getCurrentComponentGroupName() == functionGroup);
            }
            else
            {
                switchVehicleMode(false);
            }
    }

    public override void resetComponent()
    {
        // Outside crane mode nothing is disconnected here.
        if (craneMode)
        {
            if (isConnected)
            {
                disconnectFromHook();
                isConnected = false;
                WbGUIManager.setSpecialVehicleFunctionActive(false);
            }
        }
    }

    public bool getIsConnected()
    {
        return isConnected;
    }

    public void setCargoObject(WbCargoObject cargo)
    {
        cargoObject = cargo;
    }

    private void createJoint()
    {
        // The joint needs a Rigidbody; the one added here is kinematic and ignores gravity, so it
        // follows this object without falling.
        if (gameObject.GetComponent<Rigidbody>() == null)
        {
            Rigidbody rb = gameObject.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.isKinematic = true;
        }

        // The hinge field takes an existing HingeJoint on the object, or one created here.
        hinge = gameObject.GetComponent<HingeJoint>();
        if (hinge == null)
        {
            hinge = gameObject.AddComponent<HingeJoint>();
            // The axis is set only on a joint created here; an existing joint keeps its own axis.
            hinge.axis = hingeAxis;
        }
    }

    private void connectToHook()
    {
        WbCargoObject cargo = cargoObject.GetComponent<WbCargoObject>();
        if (cargo != null)
        {
            // Refuses cargo held by another hook and rolls back the connected state and button
            // that processInputs set.
            if (cargo.getConnected())
            {
                WbDialogueManager.showMessageWindow("cargoAlreadyConnected", 4, false, false, 0);
                isConnected = false;
                WbGUIManager.setSpecialVehicleFunctionActive(false);
                return;
            }

            cargo.setConnected(true);
        }

        // Parented briefly so relativeSnapPosition and the rotation are applied in this object's
        // space, then released to the scene root so that only the joint holds it.
        cargoObject.transform.parent = transform;
        cargoObject.transform.localPosition = relativeSnapPosition;
        // Cargo already facing roughly along the vehicle is aligned with the hook; cargo facing
        // away is turned 180 degrees around y, so it is not spun around.
        if (Vector3.Dot(vehicle.transform.forward, cargoObject.transform.forward) > 0)
        {
            cargoObject.transform.localRotation = Quaternion.identity;
        }
        else
        {
            cargoObject.transform.localEulerAngles = new Vector3(0, -180, 0);
        }
        cargoObject.transform.parent = null;

        createJoint();

        // The joint links this kinematic body to the cargo's rigidbody, so the cargo is held at
        // this pivot around hingeAxis.
        hinge.connectedBody = cargoObject.rigidbody;

        settingLineRendererForSnapping();

        WbEventParameter parameter = new WbEventParameter();
        parameter.addParameter("vehicleComponent", vehicle);
        parameter.addParameter("hookComponent", this);
        parameter.addParameter("target", cargoObject.gameObject);
        WbEventManager.fireEvent("connectToHook", parameter);
    }

    private void disconnectFromHook(bool forcedDisconnect = false)
    {
        if (cargoObject != null)
        {
            if (cargoObject.GetComponent<WbCargoObject>() != null)
            {
                cargoObject.GetComponent<WbCargoObject>().setConnected(false);
            }
        }
        //Remove all Joints
        if (hinge != null)
        {
            hinge.connectedBody = null;
        }


        foreach (WbParentHingeJointComponentHelper helper in hingeHelper)
        {
            helper.lineRendererTargets.Clear();
            foreach(GameObject go in helper.lineRendererStartTargets)
            {
                LineRenderer lr = go.GetComponent<LineRenderer>();
                // Zero vertices hides the lines until settingLineRendererForSnapping and
                // updateComponent draw them again.
                lr.SetVertexCount(0);
            }
        }


        // Forced disconnects fire no event; otherwise the event needs a rotationState of at least
        // triggerEventRotationState, 0.5 by default.
        if (!forcedDisconnect)
        {
            if (rotationComponent != null && rotationComponent.rotationState < triggerEventRotationState)
                return;

            WbEventParameter parameter = new WbEventParameter();
            parameter.addParameter("vehicleComponent", vehicle);
            parameter.addParameter("hookComponent", this);
            parameter.addParameter("target", cargoObject.gameObject);
            parameter.addParameter("triggerElement", null);
            WbEventManager.fireEvent("disconnectFromHook", parameter);
        }
    }

    /// <summary>
    /// Prepares a two-point line on each helper's start targets, reusing an existing LineRenderer
    /// or adding one; updateComponent sets the end positions on every update.
    /// </summary>
    private void settingLineRendererForSnapping()
    {
        for (int j = 0; j < hingeHelper.Count; j++)
        {
            foreach (GameObject go in hingeHelper[j].lineRendererStartTargets)
            {
                LineRenderer lr;
                if (go.GetComponent<LineRenderer>() != null)
                {
                    lr = go.GetComponent<LineRenderer>();
                }
                else
                {
                    lr = go.AddComponent<LineRenderer>();
                }
                lr.SetVertexCount(2);
                lr.SetWidth(0.07f, 0.07f);
                lr.material = lineRendererMaterial;
            }
        }
    }

}
