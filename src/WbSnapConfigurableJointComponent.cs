/*
 * Lets the vehicle pick up a body that enters its trigger and hang it from snapSourceObject
 * through a chain of joints, drawing ropes to it while connected. OnTriggerStay proposes the
 * nearest body as the target while hooking is on and nothing is attached. fixedUpdateComponent
 * clears that proposal again while unconnected, and updateComponent shows or hides the hook button
 * from the result. The special vehicle function input toggles between connectToHook and
 * disconnectFromHook. Leaving the mode, resetting, or the target disappearing each detach the
 * cargo.
 */
using UnityEngine;
using System.Collections.Generic;



public class WbSnapConfigurableJointComponent : WbVehicleComponent
{
    /// <summary>
    /// The vehicle needs to have a ConfigurableJoint add it's recommended to disable the parentcomponent
    /// an add the joint to the base vehicle
    /// </summary>
    public Vector3 jointAnchor;
    /// <summary>
    /// Axis given to both the joint created in Start and the helper joint built in connectToHook.
    /// </summary>
    public Vector3 jointAxis;
    public GameObject snapSourceObject;
    public Material lineRendererMaterial;
    /// <summary>
    /// When false, cargo marked as heavy is refused with a message.
    /// </summary>
    public bool canLiftHeavyCargo = true;

    private GameObject[] snapObjectsTarget;
    private GameObject snapTargetObject;
    private GameObject triggerElement;
    private ConfigurableJoint joint;
    /// <summary>
    /// True from a successful connectToHook until a disconnect; while true, the target is neither
    /// replaced nor cleared.
    /// </summary>
    private bool isConnected = false;
    private LineRenderer lineRenderer;
    /// <summary>
    /// True while the vehicle is in this component's mode; set by switchVehicleMode, or by
    /// initComponent when the vehicle has a single component group.
    /// </summary>
    private bool hookMode = false;
    private GameObject[] lineRendererPos;
    private bool showLines = false;
    private LineRenderer[] lineRenderers;
    private GameObject[] targetSnapPoint;
    private GameObject helperGameobjectForJoint;
   

    public void Start()
    {
        // A body is added only when the source has none; an existing body keeps its own settings.
        if (snapSourceObject.GetComponent<Rigidbody>() == null)
        {
            //setting snap objects as kinematic to prevent from moving.
            Rigidbody rigidbody = snapSourceObject.AddComponent<Rigidbody>();
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
        }
        if (snapSourceObject.GetComponent<ConfigurableJoint>() == null)
        { 
            // A newly added joint is locked on all three linear axes; an existing joint is reused
            // with its own settings.
            joint = snapSourceObject.AddComponent<ConfigurableJoint>();
            joint.axis = jointAxis;
            joint.anchor = jointAnchor;
            joint.xMotion = ConfigurableJointMotion.Locked;
            joint.yMotion = ConfigurableJointMotion.Locked;
            joint.zMotion = ConfigurableJointMotion.Locked;
        }
        else
        {
            joint = snapSourceObject.GetComponent<ConfigurableJoint>();
        }
    }

    public void OnTriggerStay(Collider other)
    {
        // Candidates are collected only while hooking is possible, and only from colliders
        // attached to a rigidbody, whose object becomes the target.
        if(isConnected == false && hookMode == true && other.attachedRigidbody != null)
        {
            //Skip object which is under a nearer rigidbody 
            if (snapTargetObject != null)
            {
                Vector3 a = snapTargetObject.transform.position;
                Vector3 b = other.attachedRigidbody.transform.position;
                // a is the current target and b the new body: a body less than 1 unit away and
                // lower than the current target is ignored.
                if (Vector3.Distance(a, b) < 1 && a.y > b.y) return;

                // Otherwise the new body replaces the target only if it is strictly closer to this
                // object.
                if (Vector3.Distance(snapTargetObject.transform.position, transform.position) <= Vector3.Distance(other.attachedRigidbody.transform.position, transform.position)) return;
            }

            snapTargetObject = other.attachedRigidbody.gameObject;
            triggerElement = other.gameObject;       
            // The button is shown but not marked active, since nothing is attached yet.
            WbGUIManager.showSpecialVehicleFunction(true, WbSpecialVehicleFunction.Hook);
            WbGUIManager.setSpecialVehicleFunctionActive(false);
        }
    }

    public override void updateComponent()
    {
        if (showLines)
        {       
            // The attached target is gone; the forced path skips every step that needs the target,
            // then the component counts as disconnected.
            if (snapTargetObject== null)
            {
                disconnectFromHook(true);
                isConnected = false;
            }
            else
            {
                for (int i = 0; i < snapObjectsTarget.Length; i++)
                {
                    if (lineRenderers[i] != null)
                    {
                        // Each rope runs from its snap point on the cargo to this object and is
                        // refreshed on every update.
                        lineRenderers[i].SetPosition(0, lineRenderers[i].transform.position);
                        lineRenderers[i].SetPosition(1, transform.position);
                    }
                }
            }
        }

        // While unconnected, the hook button is shown only while a candidate is present.
        if (hookMode == true && isConnected == false)
        {
            if (snapTargetObject != null)
            {
                WbGUIManager.showSpecialVehicleFunction(true, WbSpecialVehicleFunction.Hook);
                WbGUIManager.setSpecialVehicleFunctionActive(false);
            }
            else
            {
                WbGUIManager.showSpecialVehicleFunction(false, WbSpecialVehicleFunction.Hook);
            }
        }
    }
    public override void fixedUpdateComponent()
    {
        // While unconnected, the candidate is dropped here and survives only if OnTriggerStay
        // reports it again. Once connected, the target is kept for the later disconnect.
        if (isConnected == false)
        {
            snapTargetObject = null;
            triggerElement = null;
        }
    }

    public override void enableComponent(bool enabled)
    {
        // Enabling or disabling also activates or deactivates this whole object.
        gameObject.SetActive(enabled);
        if (vehicle.getCurrentComponentGroupName() == functionGroup)
        {
            switchVehicleMode(enabled);
        }
    }

    public override void initComponent()
    {
        // With a single group there is no mode switch to turn hooking on, so it starts on.
        if (vehicle.getVehicleComponentGroupCount() == 1)
            hookMode = true;
    }

    public override void resetComponent()
    {
        if (isConnected == true)
        {
            disconnectFromHook();
            isConnected = false;
            WbGUIManager.setSpecialVehicleFunctionActive(false);
        }
    }

    public override void processInputs()
    {
        // The target check also guards the disconnect, and it holds while connected because
        // fixedUpdateComponent no longer clears the target.
        if (WbInputManager.getInputDown("specialVehicleFunction") && snapTargetObject != null && hookMode == true)
        {
            if (isConnected == true)
            {
                disconnectFromHook();
                isConnected = false;
                WbGUIManager.setSpecialVehicleFunctionActive(false);
            }
            else
            {
                if (connectToHook())
                {
                    startAudioOnce();                    
                    isConnected = true;
                    WbGUIManager.setSpecialVehicleFunctionActive(true);
                }
            }
        }
    }

    public override void switchVehicleMode(bool enabled)
    {
        hookMode = enabled;
        showHookGUI(enabled);
        // Set through the type name, so the flag is shared by every WbCargoObject.
        WbCargoObject.showHookTarget = enabled;

        if (!enabled && isConnected == true)
        {
            disconnectFromHook();
            isConnected = false;
            WbGUIManager.setSpecialVehicleFunctionActive(false); 
        }
    }

    public bool connectToHook()
    {
        // Cargo already attached elsewhere, or too heavy for this hook, is refused with a message;
        // otherwise it is marked connected before the joints are built.
        if (snapTargetObject.GetComponent<WbCargoObject>() != null)
        {
            if (snapTargetObject.GetComponent<WbCargoObject>().getConnected() == true)
            {
                WbDialogueManager.showMessageWindow("cargoAlreadyConnected", 4.0f, false, false, 0);
                return false;
            }
            else
            {
                if (snapTargetObject.GetComponent<WbCargoObject>().isHeavy && !canLiftHeavyCargo)
                {
                    WbDialogueManager.showMessageWindow("cargoTooHeavy", 4.0f, false, false, 0);
                    return false;
                }
                else
                {
                    snapTargetObject.GetComponent<WbCargoObject>().setConnected(true, false);
                }
            }
        }
        else
        {
            // A body without WbCargoObject is refused when its parent holds a WbParentComponent.
            if(snapTargetObject.transform.parent != null && snapTargetObject.transform.parent.GetComponent<WbParentComponent>() != null)
            {
                return false;
            }
        }

        snapTargetObject.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        
        // It is important to use a helper GO to connect the cargo with the hook, otherwise some strange issues can occur
        // Create joint gameobject
        if (!helperGameobjectForJoint)
        {
            // The helper is created on the first connection and reused afterwards; later
            // connections change only its parent, position and connected body.
            helperGameobjectForJoint = new GameObject();
            helperGameobjectForJoint.name = "RopeJoint";
            // Adding the joint also adds the Rigidbody a joint requires, which the lines below
            // configure.
            helperGameobjectForJoint.AddComponent<ConfigurableJoint>();
            ConfigurableJoint configurableJoint = helperGameobjectForJoint.GetComponent<ConfigurableJoint>();
            configurableJoint.axis = jointAxis;
            configurableJoint.xMotion = ConfigurableJointMotion.Limited;
            configurableJoint.yMotion = ConfigurableJointMotion.Limited;
            configurableJoint.zMotion = ConfigurableJointMotion.Limited;
            SoftJointLimit j = new SoftJointLimit();
            // The helper can move up to 0.25 units from the anchor before the limited axes stop
            // it.
            j.limit = 0.25f;
            configurableJoint.linearLimit = j;

            Rigidbody jointRigidbody = helperGameobjectForJoint.GetComponent<Rigidbody>().rigidbody;
            jointRigidbody.angularDrag = 70;
            jointRigidbody.drag = 70;
            jointRigidbody.mass = 12;
            jointRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        }
        // Set joint gameobeject to right place
        helperGameobjectForJoint.transform.parent = snapSourceObject.transform;
        // The helper is placed at the trigger element the cargo was found with, so the cargo hangs
        // from that point.
        helperGameobjectForJoint.transform.position = triggerElement.transform.position;
        helperGameobjectForJoint.GetComponent<ConfigurableJoint>().connectedBody = snapTargetObject.rigidbody;

        // Find LineRenderer objects in cargo for rendering ropes between hooks ("SnapObjectLineRenderer" can be specified
        // in cargo model)
        List<GameObject> allSOLRForTarget = new List<GameObject>();
        // Ropes are drawn only for children named SnapObjectLineRenderer; cargo without such
        // children is attached with no ropes.
        foreach (Transform childTransform in triggerElement.GetComponentsInChildren<Transform>())
        {
            if (childTransform.name == "SnapObjectLineRenderer")
            {
                allSOLRForTarget.Add(childTransform.gameObject);
            }
        }
        // These arrays share one index: renderer i belongs to snap point i.
        snapObjectsTarget = allSOLRForTarget.ToArray();
        targetSnapPoint = new GameObject[snapObjectsTarget.Length];
        lineRenderers = new LineRenderer[snapObjectsTarget.Length];

        settingLineRendererForSnapping();
        showLines = true;

        // Connecting the source joint last completes the chain from source to helper to cargo.
        joint.connectedBody = helperGameobjectForJoint.GetComponent<Rigidbody>().rigidbody;

        // Event
        WbEventParameter eventParameter = new WbEventParameter();
        eventParameter.addParameter("vehicleComponent", this.vehicle);
        eventParameter.addParameter("hookComponent", this);
        eventParameter.addParameter("target", this.snapTargetObject);
        eventParameter.addParameter("triggerElement", this.triggerElement);
        // Listeners of connectToHook receive the vehicle, this component, the target and the
        // trigger element.
        WbEventManager.fireEvent("connectToHook", eventParameter);
        return true;
    }



    public void disconnectFromHook(bool forcedDisconnect = false)
    {
        // The cargo is marked as released first, so it can be hooked again.
        if (snapTargetObject != null && snapTargetObject.GetComponent<WbCargoObject>() != null)
        {
            snapTargetObject.GetComponent<WbCargoObject>().setConnected(false, true);
        }

        joint.connectedBody = null;
        showLines = false;
        // Both joints are cleared, so the helper hangs free and stays available for reuse.
        helperGameobjectForJoint.GetComponent<ConfigurableJoint>().connectedBody = null;

        // A forced disconnect follows the loss of the target, so the rope clearing, interpolation
        // change and event, which all need the target, are skipped.
        if (!forcedDisconnect)
        {
            for (int i = 0; i < snapObjectsTarget.Length; i++)
            {
                // A vertex count of 0 hides each rope.
                lineRenderers[i].SetVertexCount(0);
            }
            snapTargetObject.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

            // Event
            WbEventParameter eventParameter = new WbEventParameter();
            eventParameter.addParameter("vehicleComponent", this.vehicle);
            eventParameter.addParameter("hookComponent", this);
            eventParameter.addParameter("target", this.snapTargetObject);
            eventParameter.addParameter("triggerElement", this.triggerElement);
            WbEventManager.fireEvent("disconnectFromHook", eventParameter);
        }
    }

    //Creating Ropes
    private void settingLineRendererForSnapping()
    {
        for (int i = 0; i < snapObjectsTarget.Length; i++)
        {
            LineRenderer lright;
            if (snapObjectsTarget[i].GetComponent<LineRenderer>() != null)
            {
                // An existing LineRenderer on the snap point is reused; otherwise one is added.
                lright = snapObjectsTarget[i].gameObject.GetComponent<LineRenderer>();
            }
            else
            {
                lright = snapObjectsTarget[i].gameObject.AddComponent<LineRenderer>();
            }
            // Two vertices, one per rope end, which updateComponent moves every update.
            lright.SetVertexCount(2);
            lright.SetWidth(0.03f, 0.03f);
            lright.material = lineRendererMaterial;
            lineRenderers[i] = lright;
            targetSnapPoint[i] = snapObjectsTarget[i];
        }
    }

    private void showHookGUI(bool enabled)
    {
        // With the mode on, the button appears only while a candidate exists and is marked active
        // while connected. With the mode off, it is hidden with no function.
        if (enabled)
        {
            if (snapTargetObject != null)
            {
                WbGUIManager.showSpecialVehicleFunction(true, WbSpecialVehicleFunction.Hook);
            }
            else
            {
                WbGUIManager.showSpecialVehicleFunction(false, WbSpecialVehicleFunction.Hook);
            }
            if (isConnected)
            {
                WbGUIManager.setSpecialVehicleFunctionActive(true);
            }
        }
        else
        {
            WbGUIManager.showSpecialVehicleFunction(false, WbSpecialVehicleFunction.None);
        }
    }
}
