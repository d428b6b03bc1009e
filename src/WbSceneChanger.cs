/*
 * Changes scene once timeBeforeChange seconds have passed since the level loaded. It loads
 * nextScene asynchronously at high background priority, and isLoading guards against a second
 * load. On the first Start in a process it counts down a stored start counter and chooses how the
 * activity indicator is started.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WbSceneChanger : MonoBehaviour
{
	
	public GUIStyle loadingSpinner;
	
	public GUIStyle loadingBg;
	private bool isLoading;
	public string nextScene = "00-Mobile-Start";
	public float timeBeforeChange = 0.5f;
	public static bool firstTime = true;

	public void Update()
	{
		if (Time.timeSinceLevelLoad <= this.timeBeforeChange || this.isLoading)
			return;
		this.isLoading = true;
		Application.backgroundLoadingPriority = ThreadPriority.High;
		Application.LoadLevelAsync(this.nextScene);
	}

	public void Start()
	{
		Time.timeScale = 1f;
		int appStarts = PlayerPrefs.GetInt("appStarts", 5);
		int emergencyVersion = PlayerPrefs.GetInt("cs2014_emergency", 0);
		// The counter defaults to 5, so the first five first starts, or any start with the stored
		// flag equal to 1, start the indicator with true.
		bool doEmergency = (appStarts > 0 || emergencyVersion == 1);
		if (doEmergency && firstTime)
		{
			PlayerPrefs.SetInt("appStarts", appStarts - 1);
			firstTime = false;
			WbActivityIndicator.StartActivityIndicator(true);
		}
		else
		{
			WbActivityIndicator.StartActivityIndicator(false);
		}
	}
}
