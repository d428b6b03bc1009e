// Stand-ins for the engine's Water package scripts WaterBase and PlanarReflection: they hold the water material; nothing is rendered, so a tile being rendered needs no work.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public Material sharedMaterial;

	public void WaterTileBeingRendered(Transform tr, Camera currentCam) { }
}

public class PlanarReflection : MonoBehaviour
{
	public void WaterTileBeingRendered(Transform tr, Camera currentCam) { }
}
