/*
 * Makes a part trail a target transform like a damped spring on each physics step, and returns it
 * to its starting local pose when the vehicle leaves this mode.
 */
using UnityEngine;

public class WbSwingComponent : WbVehicleComponent
{
	public Transform target;
	public AnimationCurve heightImpact;
	private Vector3 startLocalPosition;
	private Quaternion startLocalRotation;
	private Vector3 forceVector = Vector3.zero;
	
	public override void initComponent ()
	{
		startLocalPosition = transform.localPosition;
		startLocalRotation = transform.localRotation;
	}
	
	public override void fixedUpdateComponent ()
	{
		Vector3 dirToMove = target.position - transform.position;
		// Spring impulse: each step adds 0.2 of the offset to the velocity, which then decays by
		// 1% per step.
		forceVector += dirToMove * 0.2f;
		
		transform.position += forceVector * Time.fixedDeltaTime * 0.1f;
		
		forceVector *= 0.99f;
		
		// Height blend: a curve value of 0 keeps the spring's x and z but takes the target's
		// height, and 1 snaps fully onto the target.
		Vector3 temp = Vector3.Lerp(new Vector3(transform.position.x, target.position.y, transform.position.z), target.position, heightImpact.Evaluate(target.localPosition.y));
		
		transform.position = temp;
		
		transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, Time.fixedDeltaTime * 0.7f);
	}
	
	public override void resetComponent ()
	{
		transform.localPosition = startLocalPosition;
		transform.localRotation = startLocalRotation;
	}
	
	public override void switchVehicleMode (bool enabled)
	{
		if (!enabled)
		{
			resetComponent();
		}
	}
	
	public override void enableComponent (bool enabled)
	{	
		if (!enabled && vehicle.getCurrentComponentGroupName() != functionGroup)
		{
			resetComponent();
		}
	}
}
