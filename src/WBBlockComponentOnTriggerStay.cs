/*
 * Blocks an input on the target components while a non-trigger collider stays in this trigger, and
 * records which object caused the block. Every fixedUpdateComponent frees the input and clears the
 * record, so a block lasts only while contact continues. updateComponent picks which input name is
 * in force, and can switch to targetInvertedInput when the vehicle is upside down. It frees the
 * old name whenever the name changes, so no block is left on a name that unblocking no longer
 * touches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WbBlockComponentOnTriggerStay : WbVehicleComponent
{
	private Rigidbody rb;

	[HideInInspector]
	public List<string> options = new List<string>();
	
	public bool block = true;
	
	public WbVehicleComponent[] targetComponent;
	
	public bool inverterd;
	
	public string targetInput;
	
	public string targetInvertedInput;
	
	public bool invertIfUpsideDown;
	
	public GameObject blockingObject;
	private string currentTargetInput;
	
	public bool isBlocking;
	private bool debug;

	public void Awake()
	{
		// Outside play mode nothing is set up.
		if (!Application.isPlaying)
			return;
		if (this.GetComponent<Rigidbody>() == null)
		{
			this.rb = this.gameObject.AddComponent<Rigidbody>();
			this.rb.isKinematic = true;
		}
		else
		{
			this.rb = this.rigidbody;
		}
		// The input name starts as targetInput, so unblocking works before the first
		// updateComponent.
		this.currentTargetInput = this.targetInput;
	}

	public void OnTriggerStay(Collider other)
	{
		if (this.debug)
			Debug.DrawLine(this.transform.position, other.transform.position, Color.blue);
		if (!this.block || other.isTrigger)
			return;
		this.blockingObject = other.gameObject;
		this.blockComponents();
	}

	public override void updateComponent()
	{
		// The input name can change between frames, and unblock uses the current name. A block
		// made under the previous name is freed here when the name changes.
		string previousTargetInput = this.currentTargetInput;
		this.currentTargetInput = this.targetInput;
		// Without inversion the name simply follows targetInput, so a changed targetInput still
		// frees the old name.
		if (!this.invertIfUpsideDown)
		{
			this.freeReplacedInput(previousTargetInput);
			return;
		}
		// A dot product below zero means tilted past 90 degrees. For example, on its side the
		// value is 0 and targetInput stays in force.
		if ((double)Vector3.Dot(this.transform.up, Vector3.up) < 0.0)
		{
			this.currentTargetInput = this.targetInvertedInput;
			this.inverterd = true;
		}
		else
		{
			this.currentTargetInput = this.targetInput;
			this.inverterd = false;
		}
		this.freeReplacedInput(previousTargetInput);
	}

	/// <summary>
	/// Frees the previous name on every target only when it differs from the current one, so an
	/// unchanged name causes no extra calls.
	/// </summary>
	private void freeReplacedInput(string previousInput)
	{
		if (previousInput == this.currentTargetInput)
			return;
		foreach (WbVehicleComponent wbVehicleComponent in this.targetComponent)
			wbVehicleComponent.freeInput(previousInput);
	}

	public override void fixedUpdateComponent()
	{
		this.unblockComponents();
	}

	public void setBlock(bool enabled)
	{
		this.block = enabled;
	}

	public void unblockComponents()
	{
		// Clearing isBlocking and blockingObject here means both show only contacts made since the
		// last fixed update.
		this.isBlocking = false;
		this.blockingObject = null;
		foreach (WbVehicleComponent wbVehicleComponent in this.targetComponent)
			wbVehicleComponent.freeInput(this.currentTargetInput);
	}

	public void blockComponents()
	{
		if (this.debug)
		{
			this.textmesh();
			DebugDraw.DrawSphere(this.transform.position, 0.5f, Color.red);
		}
		this.isBlocking = true;
		foreach (WbVehicleComponent wbVehicleComponent in this.targetComponent)
			wbVehicleComponent.blockInput(this.currentTargetInput);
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
		this.unblockComponents();
		// resetInputs runs after unblocking, so the inherited input state is reset once this
		// component's blocks are released.
		this.resetInputs();
	}

	private void textmesh()
	{
	}
}
