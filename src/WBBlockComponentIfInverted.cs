/*
 * Blocks the named input on the target components while a non-trigger collider touches this
 * trigger, but only in the orientation chosen by blockIfInverted. Each fixedUpdateComponent frees
 * the input and recomputes the block flag from the current tilt. OnTriggerStay then blocks again
 * while contact continues.
 */
using System;
using UnityEngine;

public class WbBlockComponentIfInverted : WbVehicleComponent
{
	private Rigidbody rb;
	
	public bool blockIfInverted = true;
	
	public bool block = true;
	
	public WbVehicleComponent[] targetComponent;
	
	public string targetInput;

	public void Awake()
	{
		
		if (this.GetComponent<Rigidbody>() == null)
		{
			this.rb = this.gameObject.AddComponent<Rigidbody>();
			this.rb.isKinematic = true;
		}
		else
		{
			// An existing body is reused so switchVehicleMode can wake it.
			this.rb = this.rigidbody;
		}
	}

	public void OnTriggerStay(Collider other)
	{
		if (!this.block || other.isTrigger)
			return;
		this.blockComponents();
	}

	public override void fixedUpdateComponent()
	{
		this.unblockComponents();
		// The dot product of the two up vectors is the cosine of the tilt, so below -0.25 means
		// tilted past about 104 degrees. If blockIfInverted is true, blocking is allowed only past
		// that tilt; if false, only below it.
		if ((double)Vector3.Dot(this.transform.up, Vector3.up) < -0.25)
			this.block = this.blockIfInverted;
		else
			this.block = !this.blockIfInverted;
	}

	public void setBlock(bool enabled)
	{
		// The value set here lasts only until the next fixedUpdateComponent recomputes it.
		this.block = enabled;
	}

	public void unblockComponents()
	{
		foreach (WbVehicleComponent wbVehicleComponent in this.targetComponent)
			wbVehicleComponent.freeInput(this.targetInput);
	}

	public void blockComponents()
	{
		foreach (WbVehicleComponent wbVehicleComponent in this.targetComponent)
			wbVehicleComponent.blockInput(this.targetInput);
	}

	public override void enableComponent(bool enabled)
	{
		this.switchVehicleMode(enabled ? this.vehicle.getCurrentComponentGroupName() == this.functionGroup : false);
	}

	public override void switchVehicleMode(bool enabled)
	{
		this.gameObject.SetActive(enabled);
		// After reactivation a sleeping body is woken, so its contacts are checked again.
		if (!enabled || !this.rb.IsSleeping())
			return;
		this.rb.WakeUp();
	}

	public override void resetComponent()
	{
		this.unblockComponents();
	}
}
