/*
 * Each frame, in play and edit mode, copies the assigned light's forward direction into the
 * sibling water material's _WorldLightDir vector.
 */
using UnityEngine;

[RequireComponent(typeof(WaterBase))]
[ExecuteInEditMode]
public class SpecularLighting : MonoBehaviour
{
	public Transform specularLight;
	private WaterBase waterBase;

	public void Start()
	{
		waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
	}

	// Update() is called once per frame
	public void Update()
	{
		if (!waterBase)
		{
			waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));
		}
		// Nothing is written when no light is assigned or the water component has no shared
		// material.
		if (specularLight && waterBase.sharedMaterial)
		{
			waterBase.sharedMaterial.SetVector("_WorldLightDir", specularLight.transform.forward);
		}
	}
}
