/*
 * Attaches objects touching this trigger to the carrier by reparenting them, and detaches them
 * again. Each physics step, FixedUpdate empties the contact list and the trailer flag, then
 * OnTriggerStay refills them, so the list holds what touches the trigger now. The special function
 * input or a mode switch calls parentObject, which freezes vehicles or makes cargo kinematic and
 * fires connect or disconnect events. initSetVehicle and setVehicle pair up through
 * cargoTemporaryParented to hold cargo while the mode is off and release it again.
 */
using System.Collections.Generic;
using UnityEngine;

public class WbParentComponent : WbVehicleComponent
{
    public LayerMask targetLayer;
    public List<WbLineRendererComponent> lineRendererSnapObjects;
    public List<WbBlockParentingComponent> parentBlocker;
    public bool canTransportHeavyCargo;
    /// <summary>
    /// Shown only when a blocker denies parenting; the rotation check in parentObject uses its own
    /// message.
    /// </summary>
    public string errorMessage = "cargoNotFixable";

    public bool ignoreInput;

    /// <summary>
    /// Root objects of the rigidbodies touching the trigger, rebuilt each physics step.
    /// </summary>
    private List<GameObject> parentObjects = new List<GameObject>();
    private WbTrailer trailer;
    /// <summary>
    /// True while the mode is off; then initSetVehicle parents objects only temporarily, and
    /// vehicles without a cargo component are skipped in parentObject.
    /// </summary>
    private bool temporaryParentCargo = true;
    private bool cargoTemporaryParented;
    private bool parentingActive;
    

    public void FixedUpdate()
    {
        // Blockers start each step unblocked, so a blocked flag counts only when it is set again
        // after this reset.
        for (int i = 0, c = parentBlocker.Count; i < c; ++i)
        {
            parentBlocker[i].blocked = false;
        }

        parentObjects.Clear();
        if (trailer != null)
            trailer.hasCargo = false;
    }

    public void OnTriggerStay(Collider other)
    {
        // Tests the bit of the collider's layer in the mask; for example, layer 8 is bit 256.
        if ((targetLayer.value & (1 << other.gameObject.layer)) > 0) // check for layer
        {
            // Uses the rigidbody's object so that a body with several colliders is listed once;
            // the collider must have an attached rigidbody.
            GameObject go = other.attachedRigidbody.gameObject;
            if (go != null && !parentObjects.Contains(go))
            {
                parentObjects.Add(go);
            }

            //on trailers raise a flag is something attached
            if (trailer != null && parentObjects.Count > 0)
                trailer.hasCargo = true;
        }
    }

    public override void processInputs()
    {
        if (!ignoreInput && WbInputManager.getInputUp("specialVehicleFunction"))
        {
            // Toggles: attaches when nothing is held, releases when parenting is active.
            switchVehicleMode(!parentingActive);
        }
    }

    public override void initComponent()
    {
        Transform go = transform;
        // The walk starts at this object itself; a WbVehicle or WbTrailer must be on it or on an
        // ancestor, otherwise go becomes null.
        while (go.GetComponent<WbVehicle>() == null && go.GetComponent<WbTrailer>() == null)
        {
            go = go.parent;
        }

        // When the found object has a trailer, cargo contacts also set its hasCargo flag.
        if (go.GetComponent<WbTrailer>() != null)
        {
            trailer = go.GetComponent<WbTrailer>();
        }
    }

    public override void enableComponent(bool enabled)
    {
        // The mode follows the enable state only while this component's function group is the
        // vehicle's current one; temporaryParentCargo is updated either way.
        if (vehicle != null && vehicle.getCurrentComponentGroupName() == functionGroup)
        {
            switchVehicleMode(enabled);
        }
        temporaryParentCargo = !enabled;
    }

    public override void switchVehicleMode(bool enabled)
    {
        temporaryParentCargo = !enabled;
        parentObject(enabled);
    }

    public override void setVehicle(Vector3 position, Quaternion rotation, bool reset = false)
    {
        //Reset Temporary Parent
        if (cargoTemporaryParented)
        {
            cargoTemporaryParented = false;
            parentObject(false);
            // Turning the collider off and on makes the physics engine rebuild its trigger
            // contacts, so the list is refilled from scratch.
            base.collider.enabled = false;
            base.collider.enabled = true;
        }
    }


    public override void initSetVehicle()
    {
        // Runs only while the mode is off; cargoTemporaryParented lets setVehicle later undo
        // exactly this parenting.
        if (temporaryParentCargo)
        {
            cargoTemporaryParented = true;
            parentObject(true);
        }
    }

    private void parentObject(bool enabled)
    {
        // Set before the loop and before any early return, so a blocked attach still counts as
        // active for the next toggle.
        parentingActive = enabled;
        foreach (GameObject go in parentObjects)
        {
            if (go == null)
                continue;
            
            if (enabled)
            {
                //Check if any parenting is denied
                foreach (WbBlockParentingComponent blocker in parentBlocker)
                {
                    if (blocker.blocked)
                    {
                        WbDialogueManager.showMessageWindow(errorMessage, 5);
                        // One blocked blocker ends the whole pass and leaves the remaining objects
                        // unprocessed; with an empty contact list, no message appears.
                        return;
                    }
                }

                WbCargoObject cargo = go.GetComponent<WbCargoObject>();
                WbVehicle lhVehicle = go.GetComponent<WbVehicle>();
                if (cargo != null)
                {
                    // Cargo already held by another carrier is left alone.
                    if (cargo.getConnected())
                        continue;
                    
                    if (cargo.isHeavy && !canTransportHeavyCargo)
                    {
                        WbDialogueManager.showMessageWindow("cargoTooHeavy", 4, false, false, WbDialogueManager.titleVehicle);
                        continue;
                    }
                } 
                else if (lhVehicle != null && temporaryParentCargo)
                {
                        // While the mode is off, vehicles without a cargo component are never
                        // parented temporarily.
                        continue;
                }

                // A dot product above 0.9 means the object's up axis is within about 26 degrees of
                // the carrier's; cargo can skip this check with ignoreRotationOnParenting.
                if (Vector3.Dot(go.transform.up, transform.up) > 0.9f ||
                    (cargo != null && cargo.ignoreRotationOnParenting))
                {
                    if (lhVehicle != null)
                    {
                        if (!lhVehicle.canBeParented)
                        {
                            WbDialogueManager.showMessageWindow("cargoTooHeavy", 4, false, false, WbDialogueManager.titleVehicle);
                            continue;
                        }
                        // The vehicle is reset, then frozen with its wheel colliders off, so it
                        // rides as a child without driving on its own.
                        lhVehicle.resetVehicle(true);
                        go.transform.parent = transform;
                        go.transform.localScale = Vector3.one;
                        lhVehicle.freezeVehicle(true, true);
                        lhVehicle.enableWheelCollider(false);
                        lhVehicle.isParented = true;
                    }
                    else if (cargo != null)
                    {
                        cargo.setConnected(true);
                        go.transform.parent = transform;
                        go.rigidbody.velocity = Vector3.zero;
                        go.rigidbody.angularVelocity = Vector3.zero;
                        go.rigidbody.interpolation = RigidbodyInterpolation.None;
                        // Kinematic with zero velocity so that it moves only with its new parent.
                        go.rigidbody.isKinematic = true;
                        foreach (Collider c in go.GetComponentsInChildren<Collider>())
                        {
                            // Non-trigger colliders are disabled so the cargo does not collide
                            // with the carrier; triggers stay on.
                            if (!c.isTrigger)
                            {
                                c.enabled = false;
                            }
                        }
                    }

                    if (cargo == null || !cargo.ignoreRotationOnParenting) 
                    {
                        // Keeps only the yaw relative to the carrier, which levels the object.
                        go.transform.localEulerAngles = new Vector3(0, go.transform.localEulerAngles.y, 0);
                    }

                    // Clamps the height to the carrier's local floor, then lifts it by 0.01; for
                    // example, local y -0.2 becomes 0.01 and 0.5 becomes 0.51.
                    if (go.transform.localPosition.y < 0)
                    {
                        go.transform.localPosition = new Vector3(go.transform.localPosition.x, 0,
                            go.transform.localPosition.z);
                    }
                    go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 0.01f, go.transform.localPosition.z);

                    if (lhVehicle != null)
                    {
                        attachLineRendererToSnapPoints(go);
                    }

                    WbEventParameter parameter = new WbEventParameter();
                    parameter.addParameter("vehicleComponent", vehicle);
                    parameter.addParameter("parentComponent", this);
                    parameter.addParameter("target", go);
                    WbEventManager.fireEvent("parentConnect", parameter);

                    
                }
                else
                {
                    WbDialogueManager.showMessageWindow("cargoNotFixable", 5, false, false, WbDialogueManager.titleForbidden);
                }
            }
            else
            {
                // Only objects currently parented here are released; other objects in the contact
                // list are ignored.
                if (go.transform.parent == transform)
                {
                    WbVehicle lhVehicle = go.GetComponent<WbVehicle>();
                    WbCargoObject cargo = go.GetComponent<WbCargoObject>();

                    if (lhVehicle != null)
                    {
                        detachLineRendererToSnapPoints(go);

                        lhVehicle.enableWheelCollider(true);
                        lhVehicle.isParented = false;
                    }
                    else if (cargo != null)
                    {
                        cargo.setConnected(false);
                        foreach (Collider c in go.GetComponentsInChildren<Collider>())
                        {
                            if (!c.isTrigger)
                            {
                                c.enabled = true;
                            }
                        }
                    }

                    if (lhVehicle != null)
                    {
                        // Vehicles go back under the vehicle manager and are unfrozen and stopped;
                        // other objects return to the scene root with physics and interpolation
                        // restored.
                        go.transform.parent = WbVehicleManager.instance.transform;
                        go.transform.localScale = Vector3.one;
                        lhVehicle.freezeVehicle(false);
                        lhVehicle.stopVehicle();
                    }
                    else
                    {
                        go.rigidbody.isKinematic = false;
                        go.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
                        go.transform.parent = null;
                    }

                    WbEventParameter parameter = new WbEventParameter();
                    parameter.addParameter("vehicleComponent", vehicle);
                    parameter.addParameter("parentComponent", this);
                    parameter.addParameter("target", go);
                    // Fires with the same three parameters as the connect event.
                    WbEventManager.fireEvent("parentDisonnect", parameter);
                }
            }
        }
    }

    /// <summary>
    /// For each child named "SnapObject", draws a line to the closest snap renderer. If the list is
    /// empty, no line is drawn.
    /// </summary>
    private void attachLineRendererToSnapPoints(GameObject childObject)
    {
        WbLineRendererComponent lr = null;
        Transform[] allChildren = childObject.GetComponentsInChildren<Transform>();
        for (int i=0; i < allChildren.Length; i++)
        {
            if (allChildren[i].name == "SnapObject")
            {
                float distance = 0.0f;
                // This start value caps the search: a snap renderer 100000 units or more away is
                // never chosen.
                float minDistance = 100000;
                for (int j = 0; j < lineRendererSnapObjects.Count; j++)
                {
                    distance = Vector3.Distance(allChildren[i].position, lineRendererSnapObjects[j].transform.position);
                    if (distance < minDistance)
                    {
                        lr = lineRendererSnapObjects[j];
                        minDistance = distance;
                    }
                }
                if (lr == null)
                    continue;

                // The line runs from the renderer's own object to the snap child; showLines makes
                // that renderer's updateComponent redraw both ends on every update.
                lr.linePos = new GameObject[2];
                lr.lineRenderer.SetVertexCount(2);
                lr.linePos[0] = lr.gameObject;
                lr.linePos[1] = allChildren[i].gameObject;
                lr.showLines = true;
            }
        }
    }

    private void detachLineRendererToSnapPoints(GameObject childObject)
    {
        // Clears every snap renderer, not only those attached to childObject.
        foreach (WbLineRendererComponent lr in lineRendererSnapObjects) {
            lr.showLines = false;
            lr.clearLineRenderer();
        }
    }
}
