using UnityEngine;
using System.Collections;
using System;

public class WbAdministration : MonoBehaviour {

	public static WbAdministration instance;

    /* Version number of the project */
	public float versionNumber  =1;
	//Testing
    public bool fakeMobile;
    public bool fakePhone;
    public bool fakeDebug;
    public bool fakeChinese;
    public bool showCameraMovement = true;
    public bool focusPause;
    public bool fullVersion;
    public bool testShaderKeywords;
    public bool inAppPurchases;

    /* Scene names for the main scene and for the tutorial scene */
	public string terrainScene = "01-Mobile-Terrain";
    public string terrainScenePhone = "01-Mobile-TerrainPhone";
    public string startScene = "StartScene";

    /* The scene loader for asynchronous scene loading */
	public AsyncOperation levelLoader;

    private bool initialized = false;
    private bool focusPaused = false;

    /* Variables showing application states */
	public static bool isFullversion;
	public static bool gamePaused;
    public static bool sceneLoaded;
    public static bool profileLoaded;
	public static bool gameStarted;
	public static float deltaTime;
	private static float lastTimestamp;

	public void Awake()
	{
		DontDestroyOnLoad(this);
		instance = this;
		gamePaused = false;
		sceneLoaded = false;
		profileLoaded =false;
		gameStarted = false;
		deltaTime = 0.0f;
		// Copies the inspector flag into the static flag that other code reads.
		isFullversion = fullVersion;
		lastTimestamp = Time.realtimeSinceStartup;

        // System settings must exist before the fake flags below override the platform.
        WbSystemSettings.initSystemSettings();

		// For testing!
        if (fakePhone)
        {
            // Faking a phone implies faking mobile and an Android platform.
            fakeMobile = true;
            WbSystemSettings.wbPlatform.isPhone = true;
            WbSystemSettings.wbPlatform.platformDetail = WbPlatformDetail.Android;
        }

        if (fakeMobile)
        {
            WbSystemSettings.wbPlatform.isMobile = true;
        }

        if (fakeDebug)
        {
            WbSystemSettings.isDebug = true; ;
        }

        // The game starts paused with the clock at 0, and startGame or the camera animation
        // unpauses it.
        setGamePaused(true, true);
	}

	public void Start()
	{
        // Remove the activity indicator message
		WbActivityIndicator.RemoveMessage();

        /* Initializes the text manager. if an error occurs, it
         * shows a notification */
        WbTextManager.loadTexts();

        // Initializes the profile data
        WbProfileManager.loadProfiles();

        Handheld.StopActivityIndicator();

        WbGUIManager.showStartScreen();

        initialized = true;
        // Scene loading begins only after texts and profiles are loaded and the start screen is
        // shown.
        loadScene();
	}

	public void Update()
	{        
		// Measured in real time so that play time still advances correctly while timeScale is 0
		// during pauses.
		deltaTime = (Time.realtimeSinceStartup - lastTimestamp);
		lastTimestamp = Time.realtimeSinceStartup;

		if (gameStarted && !gamePaused) 
		{
			WbPlayerManager.increasePlayTime(deltaTime);
		}
	}

    /* Save profile data on application quit */
    public void OnApplicationQuit()
    {
        // No save happens during a loading screen, so a half-loaded state is never written.
        if (initialized && !WbLoadingScreen.isActive())
        {
            WbProfileManager.saveProfile();
        }
        Time.timeScale = 1;
    }

    /* Pause game and save progress if the app is not focused */
    public void OnApplicationFocus(bool focus)
    {
        if (focusPause && initialized)
        {
            // Only a pause caused by losing focus is undone on refocus, so a pause the user chose
            // stays in place.
            if (focus && focusPaused)
            {
                focusPaused = false;
                setGamePaused(false, true);
            }
            else if (!focus && !gamePaused)
            {
                focusPaused = true;
                setGamePaused(true, true);
            }
        }
    }

    /* Save progress if the app is minimized */
    public void OnApplicationPause(bool pause)
    {
        if (initialized && pause && !WbLoadingScreen.isActive())
        {
            WbProfileManager.saveProfile();
        }
    }

    /* Loads the terrain scene */
	public void loadScene()
	{
		WbActivityIndicator.StartActivityIndicator(false);

        Application.backgroundLoadingPriority = ThreadPriority.High;

        if (WbSystemSettings.wbPlatform.isPhone)
        {
            levelLoader = Application.LoadLevelAsync(terrainScenePhone);
        }
        else
        {
            levelLoader = Application.LoadLevelAsync(terrainScene);
        }
        
        StartCoroutine(loadLevelCheck(levelLoader));
	}

    /* Check if the scene is loadad */
	public IEnumerator loadLevelCheck(AsyncOperation async)
	{
		while (!async.isDone)
		{
			yield return null;
		}

		sceneLoaded = true;
	}

    /* Exit the game */
    public void exitGame()
	{
		Application.Quit();            
	}

    /* Destroys the adminsitration and reloads the start scene */
    public void restartGame()
    {
        WbConstructionSite.clearData();
        WbEventManager.clearData();

        Destroy(this.gameObject);

        Application.LoadLevel(startScene);
    }
    
    public static void loadProfileData(int profileSlot)
    {
        WbProfileManager.loadProfileData(profileSlot);

        WbPlayerManager.instance.init();
        WbVehicleManager.instance.init();
        WbLocationManager.instance.init();
        WbMapManager.instance.initMapDistricts();
        WbReviewReminder.instance.init();

        // Flurry starts unless this preference is set to something other than 1. The default is
        // enabled.
        int firstLaunch = PlayerPrefs.GetInt("cs2014_flurryEnabled", 1);

        if (firstLaunch == 1)
        {
            WbFlurryManager.instance.init();
        }

        // Achievements are initialized last, after the player data that they read.
        WbAchievementManager.instance.init();

        profileLoaded = true;
    }

    /* Activate the camera animation */
	public static void startGame()
	{
        // Activate the building sie to be build again
        WbConstructionSite.batchAllSites();

		WbGUIManager.instance.initHUD ();
        WbMissionGenerator.instance.init();
        WbShopManager.init();

        if (WbVehicleManager.instance.currentVehicle != null)
        {
            WbVehicleManager.instance.currentVehicle.enableVehicle();
        }


        // On phones, or with the camera movement off, the game unpauses immediately. Otherwise the
        // camera animation is responsible for unpausing.
        if (!WbSystemSettings.wbPlatform.isPhone && instance.showCameraMovement)
        {
            WbCameraMovement camMov = instance.gameObject.AddComponent<WbCameraMovement>();

            // For the movement of the camera
            camMov.startPosition = new Vector3(0f, 64f, -72f);
            camMov.startRotation = new Vector3(0.1f, 0.1f, 0.1f);
            camMov.startBezier = new Vector3(0f, 74f, -55f);
            camMov.speed = 0.2f;

            // Start the camera animation
            camMov.startAnimation();
        }
        else
        {
            setGamePaused(false);

            /* send game started event */
            WbEventManager.fireEvent("gameStarted", new WbEventParameter());
        }

        Handheld.StopActivityIndicator();

        gameStarted = true;
	}

    /* Pauses the game, the time, and the audio */
	public static void setGamePaused (bool isPause,bool pauseAudio=true)
	{
		gamePaused = isPause;

		if (pauseAudio)
			WbAudioManager.pauseAudio(isPause);

		if (isPause)
		{
			// A time scale of 0 freezes scaled time, and Update still counts play time only while
			// not paused.
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = 1f;
		}
	}

    /* Deletes the profile and destroys all data */
    public static void resetProfile()
    {
        WbProfileManager.deleteProfile(WbProfileManager.getCurrentProfile());

        instance.restartGame();
    }

    /* Save profile data and destroys all data  */
    public static void exitToTitle()
    {
        WbProfileManager.saveProfile();

        instance.restartGame();
    }

}
