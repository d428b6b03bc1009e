using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class managing the tablet gui.
/// </summary>
public class WbUITabletController : MonoBehaviour
{
	/// <summary>
	/// Set by init to the instance that was last initialized.
	/// </summary>
	public static WbUITabletController instance;
	
	/// <summary>
	/// We cache all reachable tablet screens in this dictionary.
	/// </summary>
	public static Dictionary<WbScreenType, WbScreen> tabletScreens;
	
	/// <summary>
	/// Button to open the tablet via wheel menu (vehicle mode only).
	/// </summary>
	public UIButton tabletButton;

	/// <summary>
	/// Whether the class instance has been initialized.
	/// </summary>
	private bool initialized = false;
	
	#region STARTUP
	public void Awake()
	{
		// Called from both Awake and OnEnable; the initialized flag makes the second call do
		// nothing.
		init();
	}
	
	/// <summary>
	/// Opens Home-Screen.
	/// </summary>
	public void OnEnable()
	{
		init();
		openScreen(WbScreenType.Home);
		WbGUIManager.instance.onTabletEnable(true);
		
		//pause game
		WbAdministration.setGamePaused(true, true);
	}
	
	/// <summary>
	/// Signalizes all screens of the closure.
	/// </summary>
	public void OnDisable()
	{
		//signalize screens
		foreach (WbScreen screen in tabletScreens.Values)
		{
			// tabletScreens is static and filled in init, so OnDisable relies on init having run.
			screen.onTabletClose();
		}
		
		//resume game
		WbAdministration.setGamePaused(false, true);
		
		WbGUIManager.instance.onTabletEnable(false);
	}
	
	/// <summary>
	/// Checks all children for instances of <see cref="WbScreen"/> and puts them into <see cref="tabletScreens"/>.
	/// </summary>
	public void init()
	{
		if (initialized) return;
		
		instance = this;
		
		//init tablet button
		if (this.tabletButton != null)
		{
			// Phones do not get the tablet button; elsewhere, a click opens the tablet through the
			// GUI manager.
			if (WbSystemSettings.wbPlatform.isPhone)
			{
				this.tabletButton.gameObject.SetActive(false);
			}
			else
			{
				UIEventListener.Get(this.tabletButton.gameObject).onClick += WbGUIManager.instance.showTablet;
			}
		}
		
		//initialize screens dictionary
		tabletScreens = new Dictionary<WbScreenType, WbScreen>();
		
		//get all sub screens
		foreach (WbScreen screen in this.GetComponentsInChildren<WbScreen>(true))
		{
			//skip if screen is wrongly initialized or already added
			if (screen != null && !tabletScreens.ContainsKey(screen.screenType))
			{
				//skip a debug screen, if game is not in debug mode
				if (!WbSystemSettings.isDebug && screen.debugScreen) continue;
				
				//add to map
				tabletScreens.Add(screen.screenType, screen);
				
				//deactivate all screen game objects except home
				screen.gameObject.SetActive((screen.screenType == WbScreenType.Home) ? true : false);
			}
		}
		
		initialized = true;
	}
	#endregion
	
	/// <summary>
	/// Opens a specific screen. Hides all others.
	/// </summary>
	/// <param name="screenType">The <see cref="WbScreenType"/> to open.</param>
	public static void openScreen(WbScreenType screenType)
	{
		//get screen
		WbScreen newActiveScreen = null;
		
		//close all screens except wanted screen
		foreach (WbScreen screen in tabletScreens.Values)
		{
			// A type that is not registered, such as a debug screen skipped outside debug mode,
			// leaves every screen hidden.
			if (screen.screenType == screenType)
				newActiveScreen = screen;
			else
				screen.gameObject.SetActive(false);
		}
		
		//show wanted screen
		if (newActiveScreen != null)
			newActiveScreen.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Gets the specific <see cref="WbScreen"/>.
	/// </summary>
	/// <param name="screenType">The type of screen needed.</param>
	/// <returns>The <see cref="WbScreen"/> with the given <see cref="WbScreenType"/>. Returns null if there's no such screen.</returns>
	public static WbScreen getScreen(WbScreenType screenType)
	{
		foreach (WbScreen screen in tabletScreens.Values)
		{
			if (screen.screenType == screenType)
				return screen;
		}
		
		return null;
	}
	
	#region ACTION_METHODS
	/// <summary>
	/// Switches to shop screen.
	/// </summary>
	public static void openShopScreen()
	{
		openScreen(WbScreenType.Shop);
	}
	
	/// <summary>
	/// Switches to tutorial selection screen.
	/// </summary>
	public static void openTutorialScreen()
	{
		openScreen(WbScreenType.TutorialSelection);
	}
	
	/// <summary>
	/// Shows details screen for vehicle with specific ID.
	/// </summary>
	/// <param name="vehicleId">The ID of the vehicle.</param>
	public static void openVehicleDetailsScreen(string vehicleId)
	{
		//switch to screen
		openScreen(WbScreenType.VehicleDetails);
		
		// The indexer throws if the screen type is not registered, and the cast requires the
		// registered screen to be of this class.
		WbVehicleDetailsScreen detailsScreen = (WbVehicleDetailsScreen)tabletScreens[WbScreenType.VehicleDetails];
		
		//set vehicle data
		detailsScreen.setVehicleData(WbVehicleManager.getVehicle(vehicleId));
	}
	
	/// <summary>
	/// Shows mission screen in construction mode.
	/// </summary>
	public static void openBuilderMissionSelectionScreen(WbConstructionSite constructionSite = null)
	{
		//switch to screen
		openScreen(WbScreenType.BuilderMissionSelection);
		
		WbBuilderMissionSelectionScreen missionSelect = (WbBuilderMissionSelectionScreen)tabletScreens[WbScreenType.BuilderMissionSelection];
		
		//init construction site
		if (constructionSite != null)
			//init mission select with given mission data
			missionSelect.initBuilderSelection(constructionSite);
		else
			//init builder mode
			missionSelect.initBuilderSelection();
	}
	
	/// <summary>
	/// Shows mission detail screen with given mission data in construction site mode.
	/// </summary>
	/// <param name="missionData">The mission data.</param>
	/// <param name="constructionSite">The construction site the mission is going to be build on.</param>
	public static void openBuilderMissionDetailsScreen(WbMissionData missionData, WbConstructionSite constructionSite)
	{
		//switch to screen
		openScreen(WbScreenType.BuilderMissionDetails);
		
		WbBuilderMissionDetailsScreen missionDetailsScreen = (WbBuilderMissionDetailsScreen)tabletScreens[WbScreenType.BuilderMissionDetails];
		
		//init mission details with given data
		missionDetailsScreen.initBuilderMissionDetails(missionData, constructionSite);
	}
	#endregion

	/// <summary>
	/// Lets all active screens update themselves.
	/// </summary>
	public static void updateActiveScreen()
	{
		foreach (WbScreen screen in tabletScreens.Values)
		{
			// Only screens that are actually visible in the hierarchy are refreshed.
			if (screen.gameObject.activeInHierarchy)
			{
				screen.updateScreen();
			}
		}
	}
}
