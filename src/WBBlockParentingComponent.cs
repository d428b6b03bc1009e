/*
 * Sets blocked on contact with a non-trigger collider; nothing in this class clears it.
 */
using UnityEngine;

public class WbBlockParentingComponent : WbVehicleComponent
{
	
	public bool blocked;

	public void OnTriggerStay(Collider other)
	{
		if (other.isTrigger)
			return;
		this.blocked = true;
	}
}
