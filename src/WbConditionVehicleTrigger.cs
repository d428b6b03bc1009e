/*
 * Mission condition met when a vehicle or trailer with vehicleId enters (OnEnter) or leaves
 * (OnExit) a trigger box; an empty vehicleId accepts any. initCondition places the box, either
 * absolutely or offset from the construction site, adds a trigger BoxCollider sized by scale and
 * sets the VehicleTrigger layer. Unity's trigger callbacks set the flag. endCondition removes the
 * collider, and the flag resets when the sub-mission ends.
 */
using System;
using UnityEngine;

public class WbConditionVehicleTrigger : WbMissionCondition
{
    public string vehicleId = string.Empty;

    public bool useConstructionSpace;

    public WbTriggerDirection triggerDirection;

    public Vector3 position = Vector3.zero;

    public Vector3 rotation = Vector3.zero;

    public Vector3 scale = Vector3.one;

    private bool vehicleEnter;

    private BoxCollider bc;

    public override void initCondition()
    {
        base.transform.position = ((!this.useConstructionSpace) ? this.position : base.mission.getSitePosition());
        base.transform.eulerAngles = ((!this.useConstructionSpace) ? this.rotation : base.mission.getSiteRotation());
        if (this.useConstructionSpace)
        {
            // The offsets apply in world axes after the box is placed at the site pose; for
            // example, a site at (100,0,50) with position (0,0,5) puts the box at (100,0,55).
            base.transform.Translate(this.position, Space.World);
            base.transform.Rotate(this.rotation, Space.World);
        }
        this.bc = base.gameObject.AddComponent<BoxCollider>();
        this.bc.size = this.scale;
        this.bc.isTrigger = true;
        base.gameObject.layer = LayerMask.NameToLayer("VehicleTrigger");
    }

    public override bool checkCondition()
    {
        return this.vehicleEnter;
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
        this.vehicleEnter = false;
    }

    public void OnTriggerStay(Collider other)
    {
        // Entering is latched: once the flag is true, later stays are not re-checked, so another
        // vehicle in the box cannot clear it.
        if (this.triggerDirection == WbTriggerDirection.OnEnter && !this.vehicleEnter)
        {
            if (other.attachedRigidbody.gameObject.GetComponent<WbVehicle>() != null)
            {
                this.vehicleEnter = (other.attachedRigidbody.gameObject.GetComponent<WbVehicle>().vehicleID == this.vehicleId || this.vehicleId == string.Empty);
            }
            else if (other.attachedRigidbody.gameObject.GetComponent<WbTrailer>() != null)
            {
                this.vehicleEnter = (other.attachedRigidbody.gameObject.GetComponent<WbTrailer>().vehicleID == this.vehicleId || this.vehicleId == string.Empty);
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (this.triggerDirection == WbTriggerDirection.OnExit)
        {
            // Each exit re-evaluates the flag from the leaving body's ID, so the last vehicle or
            // trailer to leave decides the result. Bodies that are neither a vehicle nor a trailer
            // are ignored.
            if (other.attachedRigidbody.gameObject.GetComponent<WbVehicle>() != null)
            {
                this.vehicleEnter = (other.attachedRigidbody.gameObject.GetComponent<WbVehicle>().vehicleID == this.vehicleId || this.vehicleId == string.Empty);
            }
            else if (other.attachedRigidbody.gameObject.GetComponent<WbTrailer>() != null)
            {
                this.vehicleEnter = (other.attachedRigidbody.gameObject.GetComponent<WbTrailer>().vehicleID == this.vehicleId || this.vehicleId == string.Empty);
            }
        }
    }
}
