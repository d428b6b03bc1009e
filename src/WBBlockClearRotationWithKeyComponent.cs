/*
 * Makes sure the object has a kinematic rigidbody, and shows the object only while it is enabled
 * and the vehicle's current component group equals functionGroup.
 */
using System;
using UnityEngine;

public class WbBlockClearRotationWithKeyComponent : WbVehicleComponent
{
	
	public WbClearRotationWithKeyComponent[] targetComponents;

	public void Awake()
	{
		if (this.GetComponent<Rigidbody>() != null)
			return;
		Rigidbody rigidbody = this.gameObject.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
	}

	public override void enableComponent(bool enabled)
	{
		// Enabling shows the object only when the groups match, and disabling always hides it.
		this.switchVehicleMode(enabled ? this.vehicle.getCurrentComponentGroupName() == this.functionGroup : false);
	}

	public override void switchVehicleMode(bool enabled)
	{
		this.gameObject.SetActive(enabled);
	}

	public override void resetComponent()
	{
	}
}
