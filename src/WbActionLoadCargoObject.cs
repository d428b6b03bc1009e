/*
 * Spawns nrOfObjects copies of a prefab from Resources under Objects/Cargo/, in a row starting at
 * startPosition, after optionally clearing a location. The copies are parented to this action,
 * tracked in a list, and destroyed when the sub-mission ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class WbActionLoadCargoObject : WbMissionAction 
{
	private const string RESOURCES_PATH = "Objects/Cargo/";

	public string name = string.Empty;

	public int nrOfObjects = 1;

	public Vector3 startPosition = new Vector3(244.0f, 3.3f, -136.0f);

	public Vector3 rotation = Vector3.zero;

	public string clearLocationId = "materialsTrader";

	private List<GameObject> loadedObjects = new List<GameObject>();
		
	public override void initAction()
	{
		if (clearLocationId != string.Empty)
		{
			WbLocationManager.clearLocation(clearLocationId);	
		}

		// Each copy sits 1.5 units further along Vector3.back, so the third (i = 2) lands at
		// startPosition + (0, 0, -3).
		for(int i=0 ; i<nrOfObjects ; i++)
		{
			GameObject loadedObject = (GameObject)Instantiate(Resources.Load(RESOURCES_PATH + name));
			loadedObject.transform.parent = this.transform;
			loadedObject.transform.position = this.transform.position;
			loadedObject.transform.position = startPosition+Vector3.back*i*1.5f;
			loadedObject.transform.eulerAngles = rotation;
			
			loadedObjects.Add(loadedObject);
		}
	}

	public override bool doAction()
	{
		return true;
	}

	public override void onEndSubMission()
	{
		foreach(GameObject loadedObject in loadedObjects)
		{
			if(loadedObject != null)
			{
				Destroy(loadedObject);
			}
		}
		// Unloads assets that are no longer referenced once the copies are gone.
		Resources.UnloadUnusedAssets();
		loadedObjects.Clear();
	}
	
	public override void onRestore()
	{
		state = getParameter<WbMissionActionState>("state");
		// Only the state is stored, so the objects are recreated both for a Started action and for
		// an Ended one whose sub-mission is still active.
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
