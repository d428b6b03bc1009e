/*
 * Mission condition for placing cargo pieces on the target markers found under the sub-mission.
 * Hooking a piece shows only the markers that accept its cargoId. Releasing it within 3 units of a
 * matching marker fixes the cargo there, removes that marker and updates progress as placed over
 * total. The condition is met when no markers remain. Hook events are subscribed in initCondition
 * and dropped in endCondition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WbConditionSetElementTrigger : WbMissionCondition
{
    public string hintId = "cargoNextLoad";

    /// <summary>
    /// Shows hintId after every hintSteps placements while markers remain; 0 turns the hint off.
    /// </summary>
    public int hintSteps;

    /// <summary>
    /// Markers still waiting for cargo; the list shrinks as pieces are placed.
    /// </summary>
    private List<WbElementTargetObject> targetObjects;

    /// <summary>
    /// Marker count taken at init and used as the denominator of progress.
    /// </summary>
    private int nrOfElements;

    public override void initCondition()
    {
        this.targetObjects = new List<WbElementTargetObject>(base.subMission.GetComponentsInChildren<WbElementTargetObject>());
        this.nrOfElements = this.targetObjects.Count;
        WbEventManager.subscribeEvent("disconnectFromHook", new WbEventManager.WbOnEventTrigger(this.onHookDisconnectEvent));
        WbEventManager.subscribeEvent("connectToHook", new WbEventManager.WbOnEventTrigger(this.onHookConnectEvent));
        if (this.priority == WbMissionConditionPriority.Important)
        {
            WbGUIManager.showMissionProgress(true, base.mission.type);
            // Nothing is placed yet, so this reports 0; for example, 4 markers give (4-4)/4.
            this.setMissionProgress((float)(this.nrOfElements - this.targetObjects.Count) / (float)this.nrOfElements);
        }
    }

    public void onHookConnectEvent(WbEventParameter parameter)
    {
        GameObject value = parameter.getValue<GameObject>("target");
        if (value.GetComponent<WbCargoObject>() != null)
        {
            WbCargoObject cargo = value.GetComponent<WbCargoObject>();
            // Hides every marker whose cargoId differs and shows the matching ones, so the player
            // sees only valid drop spots for the hooked piece.
            foreach (WbElementTargetObject current in this.targetObjects)
            {
                if (current.elementCargoId != cargo.cargoId)
                {
                    MeshRenderer[] componentsInChildren = current.GetComponentsInChildren<MeshRenderer>();
                    for (int i = 0; i < componentsInChildren.Length; i++)
                    {
                        MeshRenderer meshRenderer = componentsInChildren[i];
                        meshRenderer.enabled = false;
                    }
                }
                else
                {
                    MeshRenderer[] componentsInChildren = current.GetComponentsInChildren<MeshRenderer>();
                    for (int i = 0; i < componentsInChildren.Length; i++)
                    {
                        MeshRenderer meshRenderer2 = componentsInChildren[i];
                        meshRenderer2.enabled = true;
                    }
                }
            }
        }
    }

    public void onHookDisconnectEvent(WbEventParameter parameter)
    {
        GameObject value = parameter.getValue<GameObject>("target");
        if (value.GetComponent<WbCargoObject>() != null)
        {
            WbCargoObject cargo = value.GetComponent<WbCargoObject>();
            WbElementTargetObject wbElementTargetObject = null;
            // Among the matching markers within 3 units, this keeps the one closest to the cargo.
            foreach (WbElementTargetObject current in this.targetObjects)
            {
                if (current.elementCargoId == cargo.cargoId)
                {
                    float distance = Vector3.Distance(current.transform.position, cargo.transform.position);
                    if (distance <= 3f)
                    {
                        // Takes current unless the earlier pick is strictly closer, so on equal
                        // distance the later marker wins.
                        if (!(wbElementTargetObject != null) || !(Vector3.Distance(wbElementTargetObject.transform.position, cargo.transform.position) < distance))
                        {
                            wbElementTargetObject = current;
                        }
                    }
                }
            }
            // If the piece was released too far from any matching marker, nothing happens and the
            // markers stay as they are.
            if (wbElementTargetObject == null)
            {
                return;
            }
            // An occupied marker with checkArea set refuses the drop and shows a message for 5
            // seconds.
            if (wbElementTargetObject.checkArea && wbElementTargetObject.isOccupied)
            {
                WbDialogueManager.showMessageWindow("objectLocationOccupied", 5f, false, false, 0);
                return;
            }
            MeshRenderer[] componentsInChildren = wbElementTargetObject.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                MeshRenderer meshRenderer = componentsInChildren[i];
                meshRenderer.enabled = false;
            }
            // Parents the cargo to this object and snaps it to the marker's pose. The tag,
            // Rigidbody and WbCargoObject are then removed, so the piece stops moving and later
            // hook events no longer treat it as cargo.
            cargo.transform.parent = base.transform;
            cargo.transform.position = wbElementTargetObject.transform.position;
            cargo.transform.rotation = wbElementTargetObject.transform.rotation;
            cargo.gameObject.tag = string.Empty;
            if (cargo.GetComponent<Rigidbody>() != null)
            {
                UnityEngine.Object.Destroy(cargo.GetComponent<Rigidbody>());
            }
            if (cargo.GetComponent<WbCargoObject>() != null)
            {
                UnityEngine.Object.Destroy(cargo.GetComponent<WbCargoObject>());
            }
            MeshRenderer[] componentsInChildren2 = cargo.GetComponentsInChildren<MeshRenderer>();
            for (int j = 0; j < componentsInChildren2.Length; j++)
            {
                MeshRenderer meshRenderer2 = componentsInChildren2[j];
                // Only the child named IndicatorPlane is hidden; the cargo's other meshes stay
                // visible.
                if (meshRenderer2.gameObject.name == "IndicatorPlane")
                {
                    meshRenderer2.enabled = false;
                }
            }
            GameObject value2 = parameter.getValue<GameObject>("triggerElement");
            if (value2 != null)
            {
                UnityEngine.Object.Destroy(value2);
            }
            // The marker is removed before progress is computed, so this piece counts; for
            // example, 4 markers with 1 left give (4-1)/4 = 0.75.
            this.targetObjects.Remove(wbElementTargetObject);
            UnityEngine.Object.Destroy(wbElementTargetObject);
            this.setMissionProgress((float)(this.nrOfElements - this.targetObjects.Count) / (float)this.nrOfElements);
            // With hintSteps 2 and 5 markers, the hint appears after the 2nd and 4th placements
            // but not after the last one.
            if (this.hintSteps > 0 && this.targetObjects.Count > 0 && (this.nrOfElements - this.targetObjects.Count) % this.hintSteps == 0)
            {
                WbDialogueManager.showMessageWindow(this.hintId, 5f, false, false, 0);
            }
        }
    }

    public override bool checkCondition()
    {
        // For important conditions, the progress bar is hidden once the condition is met.
        if (this.targetObjects.Count == 0)
        {
            if (this.priority == WbMissionConditionPriority.Important)
            {
                WbGUIManager.showMissionProgress(false, base.mission.type);
            }
            return true;
        }
        return false;
    }

    public override void endCondition()
    {
        WbEventManager.unsubscribeEvent("connectToHook", new WbEventManager.WbOnEventTrigger(this.onHookConnectEvent));
        WbEventManager.unsubscribeEvent("disconnectFromHook", new WbEventManager.WbOnEventTrigger(this.onHookDisconnectEvent));
    }

    public override void onEndSubMission()
    {
        // Hides the progress bar when the sub-mission ends, even if pieces are still unplaced.
        if (this.priority == WbMissionConditionPriority.Important)
        {
            WbGUIManager.showMissionProgress(false, base.mission.type);
        }
    }
}
