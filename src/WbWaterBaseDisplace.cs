/*
 * Turns the global shader keywords for water vertex displacement on or off to match this
 * component's enabled state. Awake applies that state at load, also in edit mode, and
 * GerstnerDisplace inherits this behaviour unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(WaterBase))]
public class Displace : MonoBehaviour
{
	public void Awake() {
		if(enabled) OnEnable(); else OnDisable();
	}

	public void OnEnable()
    {
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
    }
	public void OnDisable()
	{
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
	}
}

[ExecuteInEditMode]
[RequireComponent (typeof(WaterBase))]
public class GerstnerDisplace : Displace

{
}
