/*
 * Base for edit objects: on destroy it calls removeGraphComponent, unless removeOnDestroy, which
 * Start sets, was cleared.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class WbRoadNetworkComponent : MonoBehaviour {

	public WbRoadNetworkComponent(){}

	public bool removeOnDestroy{get;set;}
	
	public void Start()
	{
		removeOnDestroy = true;
	}
	
	public void OnDestroy()
	{
		if(removeOnDestroy)
			removeGraphComponent();
	}
	
	public virtual void removeGraphComponent ()
	{
		Debug.Log ("not overwritten");		
	}
}
