// Stand-in for NGUITools, the UI kit's helper functions: whether an object is active, and the volume of UI sounds.
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
}
