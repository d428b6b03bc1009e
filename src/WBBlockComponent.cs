/*
 * Blocks the named input on every target component when a non-trigger collider enters this
 * trigger, and frees it when one leaves. The kinematic rigidbody added in Awake lets those trigger
 * events fire.
 */
using System;
using UnityEngine;

public class WbBlockComponent : WbVehicleComponent
{
	
	public WbVehicleComponent[] targetComponent;
	
	public string targetInput;

	public void Awake()
	{
		if (this.GetComponent<Rigidbody>() != null)
			return;
		Rigidbody rigidbody = this.gameObject.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.isTrigger)
			return;
		this.blockComponents();
	}

	public void OnTriggerExit(Collider other)
	{
		if (other.isTrigger)
			return;
		this.unblockComponents();
	}

	public void unblockComponents()
	{
		for (int index = 0; index < this.targetComponent.Length; ++index)
			this.targetComponent[index].freeInput(this.targetInput);
	}

	public void blockComponents()
	{
		for (int index = 0; index < this.targetComponent.Length; ++index)
			this.targetComponent[index].blockInput(this.targetInput);
	}

	/// <summary>
	/// Freeing on reset keeps a block from outliving a vehicle reset.
	/// </summary>
	public override void resetComponent()
	{
		this.unblockComponents();
	}
}
