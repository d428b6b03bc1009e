/*
 * Passes each render of this tile, with the rendering camera, to the reflection and water
 * components on its parent, or on itself when it has no parent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterTile : MonoBehaviour
{
	public PlanarReflection reflection;
	public WaterBase waterBase;

	public void Start()
	{
		AcquireComponents();
	}

	/// <summary>
	/// References already assigned in the inspector are kept, and only missing ones are looked up.
	/// </summary>
	private void AcquireComponents()
	{
		if (!reflection)
		{
			if (transform.parent)
			{
				reflection = transform.parent.GetComponent<PlanarReflection>();
			}
			else
			{
				reflection = transform.GetComponent<PlanarReflection>();
			}
		}
		if (!waterBase)
		{
			if (transform.parent)
			{
				waterBase = transform.parent.GetComponent<WaterBase>();
			}
			else
			{
				waterBase = transform.GetComponent<WaterBase>();
			}
		}
	}

	public void OnWillRenderObject()
	{
		if (reflection)
		{
			reflection.WaterTileBeingRendered(transform, Camera.current);
		}
		if (waterBase)
		{
			waterBase.WaterTileBeingRendered(transform, Camera.current);
		}
	}
}
