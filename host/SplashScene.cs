using UnityEngine;

/// <summary>
/// Builds the splash scene the player starts with ("Splash"): one object holding the scene changer,
/// which starts the activity indicator and after its delay loads its next scene, the start scene
/// ("00-Mobile-Start"). The spinner and background styles are left blank.
/// </summary>
public static class SplashScene
{
	public static void build()
	{
		new GameObject("SceneChanger").AddComponent<WbSceneChanger>();
	}
}
