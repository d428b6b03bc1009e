/*
 * Gives this object a trigger body and marks every listed rotation animation as blocked while a
 * non-trigger collider overlaps it. fixedUpdateComponent clears the flag and OnTriggerStay sets it
 * again, so the block lasts only while the contact lasts. The object is active only while the
 * vehicle's current component group equals functionGroup.
 */
using System;
using UnityEngine;

public class WbBlockAnimationComponent : WbVehicleComponent
{
	
	public WbRotationAnimationComponent[] targetComponents;

	public void Awake()
	{
		if (this.GetComponent<Rigidbody>() != null)
			return;
		// Unity only reports trigger contacts when one side has a rigidbody. Making it kinematic
		// keeps physics from moving this object.
		Rigidbody rigidbody = this.gameObject.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
	}

	public void OnTriggerStay(Collider other)
	{
		if (other.isTrigger)
			return;
		this.blockComponent();
	}

	private void blockComponent()
	{
		for (int index = 0; index < this.targetComponents.Length; ++index)
			this.targetComponents[index].isBlocked = true;
	}

	private void unblockComponent()
	{
		for (int index = 0; index < this.targetComponents.Length; ++index)
			this.targetComponents[index].isBlocked = false;
	}

	public override void fixedUpdateComponent()
	{
		this.unblockComponent();
	}

	public override void enableComponent(bool enabled)
	{
		this.switchVehicleMode(enabled ? this.vehicle.getCurrentComponentGroupName() == this.functionGroup : false);
	}

	public override void switchVehicleMode(bool enabled)
	{
		this.gameObject.SetActive(enabled);
	}

	public override void resetComponent()
	{
		this.unblockComponent();
	}
}
