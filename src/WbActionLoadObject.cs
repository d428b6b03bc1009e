/*
 * Instantiates one prefab from Resources at path, either at a world position or relative to the
 * mission site, after optionally clearing a location. It can preset a cargo fill level. The object
 * is destroyed at sub-mission end only when unloadOnSubMissionEnd is set.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionLoadObject : WbMissionAction
{
	public string path = string.Empty;
	public Vector3 position = Vector3.zero;
	public Vector3 rotation = Vector3.zero;
	public bool useConstructionSpace = false;
	public bool unloadOnSubMissionEnd = true;
	public float fillState = -1.0f;
	public string clearLocationId = string.Empty;
	
	GameObject loadedObject;

	public override void initAction()
	{
		if (clearLocationId != string.Empty)
		{
			WbLocationManager.clearLocation(clearLocationId);	
		}

		GameObject obj = (GameObject)Instantiate(Resources.Load(path));
		// Parenting under this action ties the object to it. With unloadOnSubMissionEnd off, the
		// object stays unparented and onEndSubMission leaves it in place.
		if(unloadOnSubMissionEnd)
		{
			obj.transform.parent = this.transform;
		}

		Vector3 pos;
		// y is divided by the site's vertical scale before TransformPoint scales it back. E.g. y 2
		// on a site with scale.y 4 becomes local 0.5, which ends up 2 units along the site's up
		// axis.
		if(useConstructionSpace && mission.getSiteTransform() != null)
		{
			Vector3 offsetPos = new Vector3(position.x, position.y/mission.getSiteTransform().localScale.y, position.z);
			pos = mission.getSiteTransform().TransformPoint(offsetPos);
		}
		else
		{
			pos = position;
		}

		obj.transform.position = pos;
		// In site space, the site's Euler angles are added to rotation component by component.
		obj.transform.eulerAngles = useConstructionSpace ? mission.getSiteRotation() + rotation : rotation;

		loadedObject = obj;

		// set fill state
		WbCargoObject cargo = obj.GetComponent<WbCargoObject>();
		// A negative fillState, such as the default -1, keeps the prefab's own fill level.
		if(cargo != null && fillState >= 0.0f)
		{
			cargo.fillLevel = fillState;
		}
	}

	public override bool doAction()
	{
		return true;
	}

	public override void onEndSubMission()
	{
		if(loadedObject != null && unloadOnSubMissionEnd)
		{
			Destroy(loadedObject);
			Resources.UnloadUnusedAssets();
		}
	}
	
	public override void onRestore()
	{
		state = getParameter<WbMissionActionState>("state");
		if(state == WbMissionActionState.Started || (state == WbMissionActionState.Ended && this.subMission.state == WbMissionState.Active))
		{
			initAction();
		}
	}
	
	public override void onStore()
	{
		addParameter("state", state);
	}
}
