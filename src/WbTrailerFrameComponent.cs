/*
 * Shows or hides one trailer frame part and switches its child colliders on or off, each only when
 * the state actually changes.
 */
using UnityEngine;

public class WbTrailerFrameComponent : WbVehicleComponent
{
	public WbTrailerFrameType frameType = WbTrailerFrameType.Walls;
	/// <summary>
	/// Cached once at init, including any collider on this object itself.
	/// </summary>
	private Collider[] frameCollider;
	private bool colliderEnabled = true;
	
	public override void initComponent ()
	{
		frameCollider = GetComponentsInChildren<Collider>();
	}
	
	public void enableFrame (bool enable)
	{
		if (gameObject.activeSelf != enable)
		{
			gameObject.SetActive(enable);
		}
	}
	
	public void enableFrameCollider (bool enable)
	{
		if (colliderEnabled != enable)
		{
			foreach (Collider c in frameCollider)
			{
				c.enabled = enable;
			}
			
			colliderEnabled = enable;
		}
	}
}
