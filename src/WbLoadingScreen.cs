/*
 * Fades a loading panel in and out through a four-state machine driven by Update, and queues
 * callbacks to run once the screen is fully shown or fully hidden. showLoadingScreen is the only
 * public way to start a fade. Depending on the current state, it runs the callback at once, queues
 * it, or starts a fade. A reverse request that arrives mid-fade is stored through fadeBack and
 * started when the current fade ends. If the screen stays fully shown for more than 10 seconds,
 * Update forces a fade out.
 */
using System.Collections.Generic;
using UnityEngine;

public class WbLoadingScreen: MonoBehaviour
{
	public WbUILoadingScreen loadingScreenPanel;
	public float fadeSpeed = 1f;

	private WbLoadingScreenState loadingScreenState = WbLoadingScreenState.On;
	private bool showIndicator = true;
	private float fadeValue = 1f;
	private bool fadeBack = false;
	/// <summary>
	/// True from the start of a fade in until a fade out ends with no fade back pending;
	/// WbInputManager treats input as blocked meanwhile.
	/// </summary>
	private bool isLoadingScreenActive = false;
	private List<WbLoadingScreenCallback> fadedOutCallbacks;
	private List<WbLoadingScreenCallback> fadedInCallbacks;
	public static WbLoadingScreen instance;
	private bool storedFadeScreen;
	private bool storedShowIndicator;
	/// <summary>
	/// Seconds spent in the On state; every showLoadingScreen call resets it and sets
	/// ignoreEmergencyCounter.
	/// </summary>
	private float emergencyCounter;
	private bool ignoreEmergencyCounter;

	public void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this);
		fadeValue = 0f;
		loadingScreenState = WbLoadingScreenState.Off;
	}

	public void Start()
	{
		fadedOutCallbacks = new List<WbLoadingScreenCallback>();
		fadedInCallbacks = new List<WbLoadingScreenCallback>();
	}

	public void Update()
	{
		if (loadingScreenState == WbLoadingScreenState.FadeIn)
		{
			// The end of a fade is handled a frame late. For example, fadeValue 0.98 plus 0.05
			// gives 1.03 on this frame, and onFadedIn clamps it to 1 on the next one.
			if (fadeValue >= 1)
			{
				onFadedIn();
			}
			else
			{
				fadeValue += WbAdministration.deltaTime * fadeSpeed;
				loadingScreenPanel.setFadeValue(fadeValue);
			}
		}
		if (loadingScreenState == WbLoadingScreenState.FadeOut)
		{
			if (fadeValue <= 0)
			{
				onFadedOut();
			}
			else
			{
				fadeValue -= WbAdministration.deltaTime * fadeSpeed;
				loadingScreenPanel.setFadeValue(fadeValue);
			}
		}
		if ((loadingScreenState == WbLoadingScreenState.On) && (!ignoreEmergencyCounter))
		{
			emergencyCounter += WbAdministration.deltaTime;
			// Forces a faded hide; the counter only runs in the On state, so it stays idle during
			// that fade out.
			if (emergencyCounter > 10)
			{
				emergencyCounter = 0;
				Debug.LogError("Loading Screen Time Out: Something went terribly wrong!");
				showLoadingScreen(false, null, true, true, false);
			}
		}
	}

	/// <summary>
	/// The car spawner and digging terrain are reset before the queued callbacks run. A pending
	/// fadeBack then starts the hide with the saved fade and indicator settings.
	/// </summary>
	private void onFadedIn()
	{
		loadingScreenState = WbLoadingScreenState.On;
		fadeValue = 1f;
		if (showIndicator)
		{
			loadingScreenPanel.enableIndicator(true);
		}
		WbCarSpawner.instance.reset();
		WbEventManager.fireEvent("resetDiggingTerrain", new WbEventParameter());
		foreach (WbLoadingScreenCallback callback in fadedInCallbacks)
		{
			if (callback != null)
			{
				callback();
			}
		}
		fadedInCallbacks.Clear();
		if (fadeBack)
		{
			fadeBack = false;
			showLoadingScreen(false, null, storedFadeScreen, storedShowIndicator, false);
		}
	}

	/// <summary>
	/// Unused assets are freed and the panel hidden before callbacks run, and the screen only
	/// counts as inactive when no fade back is pending.
	/// </summary>
	private void onFadedOut()
	{
		loadingScreenState = WbLoadingScreenState.Off;
		fadeValue = 0f;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		loadingScreenPanel.gameObject.SetActive(false);
		foreach (WbLoadingScreenCallback callback in fadedOutCallbacks)
		{
			if (callback != null)
			{
				callback();
			}
		}
		fadedOutCallbacks.Clear();
		if (fadeBack)
		{
			fadeBack = false;
			showLoadingScreen(true, null, storedFadeScreen, storedShowIndicator, false);
		}
		else
		{
			isLoadingScreenActive = false;
		}
	}

	/// <summary>
	/// With fadeScreen false, fadeValue starts at 1, so the next Update calls onFadedIn straight
	/// away.
	/// </summary>
	private void fadeIn(WbLoadingScreenCallback loadingCallback, bool fadeScreen, bool showIndicator)
	{
		isLoadingScreenActive = true;
		if (loadingCallback != null)
		{
			fadedInCallbacks.Add(loadingCallback);
		}
		this.showIndicator = showIndicator;
		loadingScreenPanel.gameObject.SetActive(true);
		loadingScreenPanel.setFadeValue(fadeScreen ? 0 : 1);
		fadeValue = fadeScreen ? 0f : 1f;
		loadingScreenState = WbLoadingScreenState.FadeIn;
	}

	/// <summary>
	/// With fadeScreen false, fadeValue starts at 0 and the fade out finishes on the next Update;
	/// the indicator is hidden in both cases.
	/// </summary>
	private void fadeOut(WbLoadingScreenCallback loadingCallback, bool fadeScreen)
	{
		if (loadingCallback != null)
		{
			fadedOutCallbacks.Add(loadingCallback);
		}
		loadingScreenPanel.enableIndicator(false);
		loadingScreenPanel.setFadeValue(fadeScreen ? 1f : 0f);
		fadeValue = fadeScreen ? 1f : 0f;
		loadingScreenState = WbLoadingScreenState.FadeOut;
	}

	/// <summary>
	/// Show callbacks run when the screen is fully shown and hide callbacks when it is fully
	/// hidden. For example, a hide during FadeIn queues its callback for the fade out and sets
	/// fadeBack, so the screen finishes appearing and then disappears.
	/// </summary>
	public static void showLoadingScreen(bool showScreen, WbLoadingScreenCallback loadingCallback = null, bool fadeScreen = false, bool showIndicator = true, bool ignoreEmergencyCounter = false)
	{
		instance.emergencyCounter = 0;
		instance.ignoreEmergencyCounter = ignoreEmergencyCounter;
		if (getState() == WbLoadingScreenState.Off)
		{
			if (showScreen)
			{
				instance.fadeIn(loadingCallback, fadeScreen, showIndicator);
			}
			else if (loadingCallback != null)
			{
				loadingCallback();
			}
		}
		else if (getState() == WbLoadingScreenState.FadeIn)
		{
			if (showScreen)
			{
				if (loadingCallback != null)
				{
					instance.fadedInCallbacks.Add(loadingCallback);
				}
			}
			else
			{
				if (loadingCallback != null)
				{
					instance.fadedOutCallbacks.Add(loadingCallback);
				}
				instance.storedFadeScreen = fadeScreen;
				instance.storedShowIndicator = showIndicator;
				instance.fadeBack = true;
			}
		}
		else if (getState() == WbLoadingScreenState.On)
		{
			if (showScreen)
			{
				if (loadingCallback != null)
				{
					loadingCallback();
				}
			}
			else
			{
				instance.fadeOut(loadingCallback, fadeScreen);
			}
		}
		else if (getState() == WbLoadingScreenState.FadeOut)
		{
			if (showScreen)
			{
				if (loadingCallback != null)
				{
					instance.fadedInCallbacks.Add(loadingCallback);
				}
				instance.storedFadeScreen = fadeScreen;
				instance.storedShowIndicator = showIndicator;
				instance.fadeBack = true;
			}
			else
			{
				if (loadingCallback != null)
				{
					instance.fadedOutCallbacks.Add(loadingCallback);
				}
			}
		}
	}

	public static bool isActive()
	{
		return instance.isLoadingScreenActive;
	}

	public static WbLoadingScreenState getState()
	{
		return instance.loadingScreenState;
	}
}
