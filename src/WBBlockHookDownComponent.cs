/*
 * Blocks the named input on every target component while a non-trigger collider touches this
 * trigger. Each fixedUpdateComponent frees it again, so the block holds only while OnTriggerStay
 * keeps reporting contact. The object, with its kinematic body, is active only when the vehicle's
 * current component group equals functionGroup, and it is woken if it slept.
 */
using System;
using UnityEngine;

public class WbBlockHookDownComponent : WbVehicleComponent
{
	private Rigidbody rb;
	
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
			this.rb = this.rigidbody;
		}
	}

	public void OnTriggerStay(Collider other)
	{
		if (other.isTrigger)
			return;
		this.blockInput();
	}

	public override void fixedUpdateComponent()
	{
		this.freeInput();
	}

	public override void enableComponent(bool enabled)
	{
		this.switchVehicleMode(enabled ? this.vehicle.getCurrentComponentGroupName() == this.functionGroup : false);
	}

	public override void switchVehicleMode(bool enabled)
	{
		this.gameObject.SetActive(enabled);
		if (!enabled || !this.rb.IsSleeping())
			return;
		this.rb.WakeUp();
	}

	public override void resetComponent()
	{
		// On reset the input is freed, so the target starts unblocked.
		this.freeInput();
	}

	private void blockInput()
	{
		foreach (WbVehicleComponent wbVehicleComponent in this.targetComponent)
			wbVehicleComponent.blockInput(this.targetInput);
	}

	private void freeInput()
	{
		foreach (WbVehicleComponent wbVehicleComponent in this.targetComponent)
			wbVehicleComponent.freeInput(this.targetInput);
	}
}
