/*
 * Mission condition met when count pieces of cargo with cargoId rest unhooked inside a trigger
 * box. initCondition places the box, either absolutely or offset from the construction site,
 * optionally loads a warning-tape area under it, and sets up the trigger collider and layer.
 * Unity's trigger callbacks then add and remove pieces and update progress. Store and restore keep
 * the state and count, and restore re-runs initCondition for an active condition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WbConditionUnloadCargoTrigger : WbMissionCondition
{
    private const string MARKER_PATH = "Objects/Elements/";

    /// <summary>
    /// Pieces currently counted, so a piece is counted only once while it stays inside.
    /// </summary>
    private List<GameObject> activeCargoObjects = new List<GameObject>();

    /// <summary>
    /// Pieces that already raised the transported achievement. This list is never emptied, so cargo
    /// that re-enters does not report again.
    /// </summary>
    private List<WbCargoObject> reportetCargoAchievement = new List<WbCargoObject>();

    private int cargoCount;

    private BoxCollider bc;

    public bool useConstructionSpace = true;

    public Vector3 position = Vector3.zero;

    public Vector3 rotation = Vector3.zero;

    public Vector3 scale = Vector3.one;

    public string cargoId = string.Empty;

    public int count = 1;

    public string warningTapeAreaName = string.Empty;

    private GameObject loadedWarningTapeArea;

    public void OnTriggerStay(Collider other)
    {
        if (this.state != WbMissionConditionState.Active)
        {
            return;
        }
        // A piece counts only when it matches cargoId, is not hooked and is not already in the
        // list.
        if (!this.activeCargoObjects.Contains(other.attachedRigidbody.gameObject) && other.attachedRigidbody.gameObject.GetComponent<WbCargoObject>().cargoId == this.cargoId && !other.attachedRigidbody.gameObject.GetComponent<WbCargoObject>().getConnected())
        {
            this.activeCargoObjects.Add(other.attachedRigidbody.gameObject);
            this.cargoCount++;
            WbCargoObject component = other.attachedRigidbody.gameObject.GetComponent<WbCargoObject>();
            // Heavy pieces never count toward the achievement.
            if (!component.isHeavy && !this.reportetCargoAchievement.Contains(component))
            {
                WbAchievementManager.increaseAchievementQuantity("cargo-transported");
                this.reportetCargoAchievement.Add(component);
            }
            // For example, count 4 with 3 pieces inside gives 0.75.
            this.setMissionProgress((float)this.cargoCount / (float)this.count);
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (this.state != WbMissionConditionState.Active)
        {
            return;
        }
        WbCargoObject component = other.attachedRigidbody.gameObject.GetComponent<WbCargoObject>();
        // Cargo that leaves while unhooked stays counted; only pieces carried out on the hook are
        // removed from the count.
        if (component != null && !component.getConnected())
        {
            return;
        }
        if (this.activeCargoObjects.Contains(other.attachedRigidbody.gameObject))
        {
            this.activeCargoObjects.Remove(other.attachedRigidbody.gameObject);
            this.cargoCount--;
            this.setMissionProgress((float)this.cargoCount / (float)this.count);
        }
    }

    public override void initCondition()
    {
        // With useConstructionSpace, the box starts at the site's pose and position and rotation
        // are then applied as world-space offsets; otherwise they are absolute.
        base.transform.position = ((!this.useConstructionSpace) ? this.position : base.mission.getSitePosition());
        base.transform.eulerAngles = ((!this.useConstructionSpace) ? this.rotation : base.mission.getSiteRotation());
        if (this.useConstructionSpace)
        {
            base.transform.Translate(this.position, Space.World);
            base.transform.Rotate(this.rotation, Space.World);
        }
        if (this.warningTapeAreaName != null && this.warningTapeAreaName != string.Empty)
        {
            // The area is loaded from the Objects/Elements/ resource folder and centered on the
            // box.
            this.loadedWarningTapeArea = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Objects/Elements/" + this.warningTapeAreaName));
            this.loadedWarningTapeArea.transform.parent = base.transform;
            this.loadedWarningTapeArea.transform.localPosition = Vector3.zero;
            this.loadedWarningTapeArea.transform.localEulerAngles = Vector3.zero;
        }
        this.bc = base.gameObject.GetComponent<BoxCollider>();
        // An existing BoxCollider is reused, so a restore that re-runs init does not add a second
        // one.
        if (this.bc == null)
        {
            this.bc = base.gameObject.AddComponent<BoxCollider>();
        }
        // scale sets the trigger's size, not the transform's scale.
        this.bc.size = this.scale;
        this.bc.isTrigger = true;
        base.gameObject.layer = LayerMask.NameToLayer("CargoTrigger");
        // A progress bar is shown only for important conditions needing more than one piece.
        if (this.priority == WbMissionConditionPriority.Important && this.count > 1)
        {
            this.setMissionProgress((float)this.cargoCount / (float)this.count);
            WbGUIManager.showMissionProgress(true, base.mission.type);
        }
    }

    public override bool checkCondition()
    {
        if (this.cargoCount >= this.count)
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
        if (this.bc != null)
        {
            UnityEngine.Object.Destroy(this.bc);
        }
    }

    public override void onEndSubMission()
    {
        if (this.loadedWarningTapeArea != null)
        {
            UnityEngine.Object.Destroy(this.loadedWarningTapeArea);
            // Frees the warning-tape asset once its instance has been destroyed.
            Resources.UnloadUnusedAssets();
            this.loadedWarningTapeArea = null;
        }
        if (this.bc != null)
        {
            UnityEngine.Object.Destroy(this.bc);
        }
        if (this.priority == WbMissionConditionPriority.Important)
        {
            WbGUIManager.showMissionProgress(false, base.mission.type);
        }
    }

    public override void onRestore()
    {
        this.state = this.getParameter<WbMissionConditionState>("state");
        this.cargoCount = this.getParameter<int>("cargoCount");
        if (this.state == WbMissionConditionState.Active)
        {
            this.initCondition();
        }
    }

    public override void onStore()
    {
        this.addParameter("state", this.state);
        this.addParameter("cargoCount", this.cargoCount);
    }
}
