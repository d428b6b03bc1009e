/*
 * Couples a trailer to a towing vehicle with a ConfigurableJoint that is created on connect and
 * destroyed on disconnect, and raises or lowers the support legs to match. initComponent must run
 * first, since it finds the trailer and adds the trigger box at the coupling point. connectToTruck
 * must precede disconnectFromTruck, which dereferences the joint that connectToTruck created.
 */
using UnityEngine;

public class WbTrailerConnector : WbVehicleComponent
{
	public WbTrailer trailer;
	public float supportLegsInYPos = 0.89f;
	public float supportLegsOutYPos = 0.41f;
	public float xLimit = 70f;
	public float yLimit = 10f;
	public Transform supportLegs;
	public Vector3 connectorTriggerPosition;
	public Vector3 connectorTriggerSize;
	private ConfigurableJoint joint;
	private WbVehicle connectedVehicle;
	
	public override void initComponent ()
	{
		if (trailer == null)
		{
			trailer = GetComponent<WbTrailer>();
		}

		// The trigger is added at runtime from connectorTriggerPosition and connectorTriggerSize,
		// so its placement is set by those two fields rather than by a collider on the prefab.
		BoxCollider setPointTrigger = gameObject.AddComponent<BoxCollider>();
		setPointTrigger.isTrigger = true;
		setPointTrigger.center = connectorTriggerPosition;
		setPointTrigger.size = connectorTriggerSize;
	}

	public void connectToTruck(WbVehicle vehicle, Vector3 position, Rigidbody rb)
	{
		createJoint(vehicle);
		setSupportLegs(false);
		trailer.enableTrailer(true, vehicle);
		// Only the y of the coupling point is offset, which lowers the trailer so its trigger sits
		// on the given hitch position; x and z are used as given.
		trailer.transform.position = new Vector3(position.x, position.y - connectorTriggerPosition.y, position.z);
		joint.connectedBody = rb;
	}
	
	public void disconnectFromTruck()
	{	
		trailer.enableTrailer(false, null);
		trailer.setConnectedVehicle (null, true);
		joint.connectedBody = null;
		destroyJoint();
		setSupportLegs(true);		
	}
	
	public void jumpWithTruck (Vector3 position, Quaternion rotation, bool reset = false)
	{	
		Vector3 targetPosition = new Vector3(position.x, position.y - connectorTriggerPosition.y, position.z);
	
		if (reset)
		{
			// On reset the trailer takes the rotation stored by WbTrailerControl.updateResetValues
			// instead of the truck's rotation.
			trailer.setTrailer(targetPosition, trailer.trailerControl.getResetRotation());
		}
		else
		{
			trailer.setTrailer(targetPosition, rotation);
		}
	}

	public void createJoint (WbVehicle vehicle)
	{
		joint = gameObject.AddComponent<ConfigurableJoint>();
		
		joint.anchor = connectorTriggerPosition;
		
		joint.axis = Vector3.up;
		joint.secondaryAxis = Vector3.right;		
		
		// Linear motion and angular z are locked. Angular x swings within plus or minus xLimit (70
		// by default) and angular y within yLimit (10), about the axis and secondaryAxis set
		// above.
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		joint.angularXMotion = ConfigurableJointMotion.Limited;
		joint.angularYMotion = ConfigurableJointMotion.Limited;
		joint.angularZMotion = ConfigurableJointMotion.Locked;
		
		SoftJointLimit xLow = new SoftJointLimit();
		// The swing limit is measured from the pose at connection, so coupling at an angle does not snap
		// the trailer straight.
		xLow.limit = -xLimit;
		
		SoftJointLimit xHigh = new SoftJointLimit();
		xHigh.limit = xLimit;
		
		SoftJointLimit yLow = new SoftJointLimit();
		yLow.limit = yLimit;
		
		joint.lowAngularXLimit = xLow;
		joint.highAngularXLimit = xHigh;
		joint.angularYLimit = yLow;
	}
	
	public void destroyJoint ()
	{
		Destroy(joint);
		joint = null;
	}
	
	public void setSupportLegs (bool supportLegsOut)
	{
		if (supportLegs != null)
		{
			if (supportLegsOut)
			{
				supportLegs.localPosition = new Vector3(supportLegs.localPosition.x, supportLegsOutYPos, supportLegs.localPosition.z);
			}
			else
			{
				supportLegs.localPosition = new Vector3(supportLegs.localPosition.x, supportLegsInYPos, supportLegs.localPosition.z);
			}
		}
	}
	
	public void OnDrawGizmosSelected()
	{
		Gizmos.DrawCube(connectorTriggerPosition, connectorTriggerSize);	
	}
}
