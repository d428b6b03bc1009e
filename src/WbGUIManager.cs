/*
 * Runs the game's NGUI interface. The start screen, HUD and tablet panels are switched here, the
 * per-vehicle control sets are shown, and static wrappers let other systems update the info boxes,
 * the minimap, the camera widgets and the input options. Awake stores the instance the static
 * methods dereference. initHUD must then run to replace the start screen, apply default options,
 * scale for phones and attach the button listeners. Opening and closing the tablet goes through
 * showTablet, which either swaps panels at once or plays a fade. onTabletEnable restores the HUD
 * and fires a queued open or close callback once. The option fields are saved and loaded under the
 * "options_" parameter keys in onStore and onRestore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Workbench game gui manager.
/// </summary>
public class WbGUIManager : WbRestorableObject
{
	/// <summary>
	/// Phone-only scale factors that scaleForIPhone applies to the HUD, tablet and dialogue panels.
	/// </summary>
	public const float IPHONE_HUD_SCALE = 1.4f;
	public const float IPHONE_TABLET_SCALE = 1.46f;
	public const float IPHONE_DIALOGUE_SCALE = 1.3f;

	public UIButton	buttonShowTablet;
	public UIButton buttonNextCamera;
	
	public Color guiColorYellow;
	public Color guiColorGreen;
	public Color guiColorLightGreen;
	
	public UICamera				guiCamera;
	public WbUITabletController	tabletController;
	public WbUILabel			labelVersionNumber;
	public UIPanel				hudPanel;
	public UIPanel				tabletPanel;
	public UIPanel				dialoguePanel;
	public WbUIStartScreen		startScreen;
	public WbUIVehicleInfoBox	vehicleInfoBox;
	public WbUIPlayerInfoBox	playerInfoBox;
	public WbUIVehicleQuickSelection vehicleQuickSelection;
	public WbUILabel			labelCameraCount;
	public UISprite				spriteResetVehicle;
	
	public UIButton				buttonShowMinimap;
	public GameObject			buttonCloseMinimap;
	public GameObject			buttonResizeMinimap;
	public WbUIMinimap			minimap;

	public WbUIRadarTrapFlash	radarTrapFlash;

	public GameObject commonDisplay;
	public GameObject commonDrive;
	public GameObject commonCameraIcons;

	/// <summary>
	/// Each entry links a vehicleID to that vehicle's mode control objects. Lookups compare
	/// vehicleID, and every matching entry is affected.
	/// </summary>
	public WbVehicleGUI[] vehicleGUIs;

	public WbUISlider steeringSlider;
	public WbUISlider acceleratingSlider;
	public UIButton acceleratingButton;
	
	public GameObject tabletAnchor;
	public GameObject tabletBackground;
	public GameObject tabletBackgroundSimple;

	public delegate void WbTabletCloseCallback();
	public delegate void WbTabletOpenCallback();
	/// <summary>
	/// Set by closeTablet and openTablet, then called once and cleared in onTabletEnable.
	/// </summary>
	WbTabletCloseCallback tabletCloseCallback;
	WbTabletOpenCallback tabletOpenCallback;

	/// <summary>
	/// Assigned in Awake. The static methods below use it without a null check, so they need an
	/// awoken manager.
	/// </summary>
	public static WbGUIManager instance = null;
	/// <summary>
	/// Option defaults. initHUD pushes them through their setters when registerObject returns
	/// false.
	/// </summary>
	bool horizontalTilt = false;
	bool useAcceleratingSlider = false;
	bool excavatorEuroControls = false;
	bool useAccelerometer = true;
	float accelerometerSensitivity = .5f;
	bool arcadeSteering = true;
	
	/// <summary>
	/// Set in initHUD to 512 / screen width. A 1024-pixel-wide screen gives 0.5, so a 10-pixel drag
	/// resizes the minimap by 5 units.
	/// </summary>
	public float minimapDragSensitivity = 0;
	/// <summary>
	/// The panel that is logically in front, either hudPanel or tablet. showTablet updates it
	/// before any fade finishes, so isTabletActive reports the requested state.
	/// </summary>
	UIPanel activePanel;
	/// <summary>
	/// One-shot flag: the next onTabletEnable clears it and hides the loading screen.
	/// </summary>
	bool disableLoadingScreen = false;
	
	/// <summary>
	/// Shared with showMinimap and toggleMinimap. It decides whether the minimap itself or its open
	/// button is toggled.
	/// </summary>
	public static bool isMinimapActive;
	
    public void Awake()
    {
		// Until initHUD runs, only the start screen is visible.
		instance = this;
		startScreen.gameObject.SetActive(true);
		hudPanel.gameObject.SetActive(false);
		tabletPanel.gameObject.SetActive(false);
		isMinimapActive = false;
    }

	/// <summary>
	/// Processes the inputs once the game has started.
	/// </summary>
    public void Update() 
    {
		if ( WbAdministration.gameStarted ) 
			processInputs();
    }
	
	/// <summary>
	/// Inits the HUD.
	/// </summary>
	public void initHUD()
	{
		if ( WbSystemSettings.isDebug )
			labelVersionNumber.setText("v."+WbAdministration.instance.versionNumber.ToString("F2"));

        startScreen.gameObject.SetActive(false);
        // The reference is dropped before the unused-asset unload below. After this, startScreen
        // is null.
        UnityEngine.Object.Destroy(startScreen.gameObject);
        startScreen = null;
		
		Resources.UnloadUnusedAssets();

		activePanel = hudPanel;
		hudPanel.gameObject.SetActive(true);

		// Same proportional sensitivity as the field. For example, a 2048-wide screen gives 0.25.
		minimapDragSensitivity = 512.0f / Screen.currentResolution.width;
		
		// When registerObject returns false, the current field values are pushed through the
		// setters so the widgets match them. Otherwise this block is skipped.
		if ( !registerObject() )
		{
			if (WbSystemSettings.wbPlatform.isMobile)
			{
				enableAccelerometer(useAccelerometer);
				setAccelerometerSensitivity(accelerometerSensitivity);
				enableHorizontalTilt(horizontalTilt);
				enableAcceleratingSlider(useAcceleratingSlider);
				enableEuroControls(excavatorEuroControls);
			}

			enableArcadeSteering(arcadeSteering);
			setSoundVolume(1f);
		}

		// Only devices flagged as both mobile and phone get the enlarged layout.
		if ( WbSystemSettings.wbPlatform.isMobile && WbSystemSettings.wbPlatform.isPhone )
			scaleForIPhone();

		tabletController.init();
		
		// Handlers are attached with +=, so each further initHUD call would add them again.
		UIEventListener.Get(buttonShowTablet.gameObject).onClick += showTablet;

		UIEventListener.Get(buttonShowMinimap.gameObject).onClick += onShowMinimap;
		UIEventListener.Get(buttonCloseMinimap).onClick += onCloseMinimap;
		UIEventListener.Get(buttonResizeMinimap).onDrag += onMinimapDrag;
	}
	
	/// <summary>
	/// Processes the inputs.
	/// </summary>
	public void processInputs()
	{
		if ( WbInputManager.getInputDown("showTablet") )
			showTablet();
		// Vehicle selection should be available for mobile too 
		if( WbInputManager.getInputDown("showVehicleSelection") )
			showVehicleQuickSelection();
		// With tilt steering and horizontal tilt on, the view rolls with the device's sideways tilt.
		if ( WbSystemSettings.wbPlatform.isMobile && getAccelerometer() && getHorizontalTilt() )
			WbCameraManager.setCameraTilt(Input.acceleration.x);
	}
	
	/// <summary>
	/// Determines whether the tablet is active.
	/// </summary>
	public bool isTabletActive()
	{
		// Reference comparison against the tracked panel, not the panel's active state.
		return (activePanel == tabletPanel) ? true : false;
	}
	
	/// <summary>
	/// Determines whether the HUD is active.
	/// </summary>
	public bool isHUDActive()
	{
		return (activePanel == hudPanel) ? true : false;
	}
	
	/// <summary>
	/// Shows the vehicle controls.
	/// </summary>
	public void showVehicleControls(string vehicleID, string vehicleModeID, bool disablePreviousControls = true)
	{
		// A null or empty mode falls back to the default vehicle mode.
		if ( vehicleModeID == null || vehicleModeID == String.Empty )
			vehicleModeID = WbVehicle.DEFAULT_VEHICLE_MODE;

		// The default mode gets the drive reset icon; any other mode gets the function reset icon.
		if (vehicleModeID == WbVehicle.DEFAULT_VEHICLE_MODE)
		{
			spriteResetVehicle.spriteName = "HudIconsSmall01_ResetVehicleDrive";
		}
		else
		{
			spriteResetVehicle.spriteName = "HudIconsSmall01_ResetVehicleFunction";
		}
		spriteResetVehicle.MakePixelPerfect();
		// Halves the size that MakePixelPerfect just set from the sprite.
		spriteResetVehicle.transform.localScale *= .5f;
		
		// With no vehicleID, hideVehicleControls hides the modes of every vehicle entry.
		if ( disablePreviousControls )
			hideVehicleControls();

		// With euro controls on, "excavator" becomes "excavator_euro". The vehicle entry therefore
		// needs a mode with that suffixed id.
		if ( vehicleModeID == "excavator" || vehicleModeID == "miniExcavator" )
		{
			if ( getEuroControls() )
				vehicleModeID += "_euro";
		}
		
		// If no entry matches vehicleID, no controls are shown.
		foreach (WbVehicleGUI vehicleGUI in vehicleGUIs)
			if ( vehicleGUI.vehicleID.Equals(vehicleID) )
				vehicleGUI.enableMode(vehicleModeID, true);
	}
	
	/// <summary>
	/// Hides all vehicle modes of the given vehicle or all, if not given.
	/// </summary>
	public void hideVehicleControls(string vehicleID = "")
	{
		// An empty vehicleID (the default) matches every entry.
		foreach (WbVehicleGUI vehicleGUI in vehicleGUIs)
			if ( vehicleGUI.vehicleID.Equals(vehicleID) || vehicleID == String.Empty )
				vehicleGUI.disableAllModes();
	}
	
	/// <summary>
	/// Sets the vehicle icon.
	/// </summary>
	public void setVehicleIcon(string vehicleID, string vehicleModeID)
	{
		// Only empty strings are rejected here. A null vehicleModeID would reach getModeSprite.
		if ( vehicleID == String.Empty || vehicleModeID == String.Empty )
			return;
		
		string vehicleIconName = String.Empty;
		// The sprite from the last matching entry wins. An unknown mode returns empty, which
		// leaves the current icon unchanged.
		foreach (WbVehicleGUI vehicleGUI in vehicleGUIs)
			if ( vehicleGUI.vehicleID.Equals(vehicleID) )
				vehicleIconName = vehicleGUI.getModeSprite(vehicleModeID);
			
		if ( vehicleIconName != String.Empty )
			vehicleInfoBox.setVehicleModeIcon(vehicleIconName);
	}
	
	/// <summary>
	/// Shows the vehicle selection.
	/// </summary>
	public void showVehicleQuickSelection()
	{
		if ( vehicleQuickSelection != null )
			vehicleQuickSelection.showVehicleSelection();
	}
	
	/// <summary>
	/// Sets the loading-screen flag, then toggles the tablet the same way the parameterless
	/// overload does.
	/// </summary>
	public void showTablet(bool disableLoadingScreen)
	{
		this.disableLoadingScreen = true;
		showTablet();
	}
	
	/// <summary>
	/// If the tablet is open, the callback is queued for onTabletEnable and the tablet is toggled
	/// closed. Otherwise the callback runs at once. A null argument keeps any callback queued
	/// earlier.
	/// </summary>
	public void closeTablet(WbTabletCloseCallback tabletCloseCall)
	{
		if ( isTabletActive() )
		{
			if ( tabletCloseCall != null )
				tabletCloseCallback = tabletCloseCall;

			showTablet();
		}
		else if ( tabletCloseCall != null )
			tabletCloseCall();
	}
	
	/// <summary>
	/// Mirror of closeTablet: the callback is queued while the tablet is closed and opening, or run
	/// at once if the tablet is already open.
	/// </summary>
	public void openTablet(WbTabletOpenCallback tabletOpenCall)
	{
		if ( !isTabletActive() )
		{
			if ( tabletOpenCall != null )
				tabletOpenCallback = tabletOpenCall;

			showTablet();
		}
		else if ( tabletOpenCall != null )
			tabletOpenCall();
	}
	
	/// <summary>
	/// Shows the tablet.
	/// </summary>
	public void showTablet(GameObject go = null)
	{
		// The direction comes from the tablet object's real active state. Closed means open it
		// (playForward true); open means close it.
		bool playForward = (tabletPanel.gameObject.activeInHierarchy == false) ? true : false;
		if (playForward)
			activePanel = tabletPanel;
		else
			activePanel = hudPanel;
			
		vehicleQuickSelection.closeVehicleSelection();
		WbDialogueManager.clearWindowSmall();

		// On phones or during a cutscene there is no fade. The world camera is disabled while the
		// tablet is shown and the panels swap at once.
		if ( WbSystemSettings.wbPlatform.isPhone || WbCameraManager.cutsceneCameraActive )
		{
			WbCameraManager.instance.activeCamera.camera.enabled = !playForward;
			// activePanel was already updated. When closing it is the HUD, so showHUD activates
			// it. When opening it is the tablet, so showHUD does nothing and the next line hides
			// the HUD.
			showHUD(!playForward);
			hudPanel.gameObject.SetActive(!playForward);
			tabletPanel.gameObject.SetActive(playForward);
		}
		else
		{
			// The fade enables the tablet before playing forward and disables it after playing in
			// reverse. On opening, the HUD is hidden at once; onTabletEnable(false) brings it
			// back.
			playGUIAnimation(tabletPanel.animation, "Tablet_fadeIn", playForward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DisableAfterReverse, false);

			if (playForward)
				hudPanel.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Raised when the tablet is being enabled/disabled.
	/// </summary>
	/// <param name='enable'>
	/// Enable.
	/// </param>
	public void onTabletEnable(bool enable)
	{
		// Hides the loading screen at most once per showTablet(bool) call.
		if ( disableLoadingScreen )
		{
			disableLoadingScreen = false;
			WbLoadingScreen.showLoadingScreen(false);
		}

		// While a cutscene camera is active, the HUD stays hidden after the tablet closes.
		if ( enable == false && WbCameraManager.cutsceneCameraActive == false )
			hudPanel.gameObject.SetActive(true);
		
		// Only the callback for the current direction fires, and it is cleared so it runs just
		// once.
		if ( enable == false && tabletCloseCallback != null )
		{
			tabletCloseCallback();
			tabletCloseCallback = null;
		}
		else if ( enable == true && tabletOpenCallback != null )
		{
			tabletOpenCallback();
			tabletOpenCallback = null;
		}
	}
	
	/// <summary>
	/// On mobile, both touch sliders are reset. The camera roll is zeroed too if tilt steering with
	/// horizontal tilt is on.
	/// </summary>
	public void resetMobileInput()
	{
		if (WbSystemSettings.wbPlatform.isMobile)
		{
			steeringSlider.resetSlider();
			acceleratingSlider.resetSlider();

			if (getAccelerometer() && getHorizontalTilt())
				WbCameraManager.setCameraTilt(0.0f);
		}
	}
	
	public static UIPanel getActivePanel()
	{
		return instance.activePanel;
	}
	
	public static UIPanel getDialoguePanel()
	{
		return instance.dialoguePanel;
	}

	public static bool isVehicleQuickSelectionActive()
	{
		// True while the quick-selection menu object is active in the hierarchy.
		return instance.vehicleQuickSelection.vehicleMenu.activeInHierarchy;
	}
	
	public static void showVehicleModeButton(bool enable)
	{
		instance.vehicleInfoBox.enableVehicleModeButton(enable);
	}

	public static void showSpecialVehicleFunction(bool enable, WbSpecialVehicleFunction specialFunction)
	{
		instance.vehicleInfoBox.enableSpecialVehicleFunctionButton(enable, specialFunction);
		// The event fires only when a current vehicle exists, the button is being enabled, and a
		// real function (not None) is given.
		if (WbVehicleManager.getCurrentVehicle() != null && enable && specialFunction != WbSpecialVehicleFunction.None)
		{
			WbEventParameter arguments = new WbEventParameter();
			arguments.addParameter("vehicleId", WbVehicleManager.getCurrentVehicle().vehicleID);
			WbEventManager.fireEvent("setSpecialVehicleFunctionActive", arguments);
		}
	}

	public static void setSpecialVehicleFunctionActive(bool active)
	{
		instance.vehicleInfoBox.setSpecialVehicleFunctionActive(active);
	}

	public static void showFillState(bool show)
	{
		instance.vehicleInfoBox.showFillState(show);
	}
	
	public static void setFillState(float value)
	{
		instance.vehicleInfoBox.setFillState(value);
	}

	public static void enableAccelerometer(bool enable)
	{
		instance.useAccelerometer = enable;
		// Tilt steering and the on-screen steering slider are mutually exclusive.
		instance.steeringSlider.gameObject.SetActive(!enable);
	}
	
	public static bool getAccelerometer()
	{
		return instance.useAccelerometer;
	}

	public static void setAccelerometerSensitivity(float value)
	{
		// Clamped to 0..1. For example, 1.5 is stored as 1 and -0.2 as 0.
		instance.accelerometerSensitivity = Mathf.Clamp01(value);
	}

	public static float getAccelerometerSensitivity()
	{
		return instance.accelerometerSensitivity;
	}
	
	public static void enableHorizontalTilt(bool enable)
	{
		instance.horizontalTilt = enable;
		// Any change to this option zeroes the camera tilt, as long as an active camera exists.
		if (WbCameraManager.instance.activeCamera != null)
			WbCameraManager.setCameraTilt(0.0f);
	}
	
	public static bool getHorizontalTilt()
	{
		return instance.horizontalTilt;
	}
	
	public static void enableAcceleratingSlider(bool enable)
	{
		instance.useAcceleratingSlider = enable;
		// The accelerating slider and the accelerating button are mutually exclusive.
		instance.acceleratingSlider.gameObject.SetActive(enable);
		instance.acceleratingButton.gameObject.SetActive(!enable);
	}
	
	public static bool getAcceleratingSlider()
	{
		return instance.useAcceleratingSlider;
	}
	
	public static void enableArcadeSteering(bool enable)
	{
		instance.arcadeSteering = enable;
	}
	
	public static bool getArcadeSteering()
	{
		return instance.arcadeSteering;
	}
	
	public static void enableEuroControls(bool enable)
	{
		instance.excavatorEuroControls = enable;

		// Reapplies the controls for the current initialized vehicle so the euro variant switches
		// at once. showVehicleControls hides the previous controls first.
		if ( WbVehicleManager.getCurrentVehicle() != null && WbVehicleManager.getCurrentVehicle().initialized )
		{
			instance.showVehicleControls(WbVehicleManager.getCurrentVehicle().vehicleID, WbVehicleManager.getCurrentVehicle().getCurrentComponentGroupName());
		}
	}
	
	public static bool getEuroControls()
	{
		return instance.excavatorEuroControls;
	}
	
	public static void setSoundVolume(float value)
	{
		// NGUI sounds and SFX share one volume. getSoundVolume reads it back from the SFX channel
		// only.
		NGUITools.soundVolume = value;
		WbAudioManager.setVolume(value, WbAudioType.SFX);
	}
	
	public static float getSoundVolume()
	{
		return WbAudioManager.getVolume(WbAudioType.SFX);
	}

	public static void showMissionProgress(bool show, WbMissionType missionType)
	{
		instance.playerInfoBox.showMissionProgress(show, missionType);
	}
	
	public static void setMissionProgress(float value, WbMissionType missionType)
	{
		instance.playerInfoBox.setMissionProgress(value, missionType);
	}
	
	public static void setMoney()
	{
		instance.playerInfoBox.setMoney();
	}
	
	public static void addMoney(int value, bool showOnScreen = true, string info = "")
	{
		instance.playerInfoBox.addMoney(value, showOnScreen, info);
	}
	
	public static void setCameraCount(int curIndex, int maxIndex)
	{
		// For example, (2, 5) shows "2/5".
		instance.labelCameraCount.setText(curIndex+"/"+maxIndex);
	}

	public static void showCameraIcons(bool show)
	{
		instance.commonCameraIcons.SetActive(show);
	}
	
	public static void showRadarFlash()
	{
		instance.radarTrapFlash.showFlashScreen();
	}
	
	public static Color getColorYellow()
	{
		return instance.guiColorYellow;
	}
	
	public static Color getColorGreen()
	{
		return instance.guiColorGreen;
	}
	
	public static Color getColorLightGreen()
	{
		return instance.guiColorLightGreen;
	}
	
	/// <summary>
	/// Scales for I phone.
	/// </summary>
	public void scaleForIPhone()
	{
		// Makes sure the active world camera is enabled before the phone layout is applied.
		if ( !WbCameraManager.instance.activeCamera.camera.enabled )
			WbCameraManager.instance.activeCamera.camera.enabled = true;
		
		// Caps the size that onMinimapDrag can grow the minimap to on phones.
		minimap.minimapMaxSize = 304;
		hudPanel.transform.localScale = Vector3.one * IPHONE_HUD_SCALE;
		dialoguePanel.transform.localScale = Vector3.one * IPHONE_DIALOGUE_SCALE;
		tabletPanel.transform.localScale = Vector3.one * IPHONE_TABLET_SCALE;
		tabletPanel.transform.localPosition = Vector3.zero;
		
		// Centres the tablet but keeps its depth (z). The UIAnchor is removed so it cannot move
		// the tablet again.
		tabletAnchor.transform.localPosition = new Vector3(0, 0, tabletAnchor.transform.localPosition.z);
		if ( tabletAnchor.GetComponent<UIAnchor>() != null )
			UnityEngine.Object.Destroy(tabletAnchor.GetComponent<UIAnchor>());
		
		// Phones use the simple tablet background instead of the full one.
		tabletBackground.SetActive(false);
		tabletBackgroundSimple.SetActive(true);
	}
	
	public static void showHUD(bool show)
	{
		// The HUD should only be shown, if it's currently active/visible.
		if ( instance.isHUDActive() && instance.hudPanel.gameObject.activeInHierarchy != show )
			instance.hudPanel.gameObject.SetActive(show);
	}
	
	public static void showMinimap(bool show)
	{
		// Once the minimap is open, this hides or shows the minimap itself; otherwise it hides or
		// shows only its open button.
		if (isMinimapActive)
			instance.minimap.gameObject.SetActive(show);
		else
			instance.buttonShowMinimap.gameObject.SetActive(show);
	}
	
	public static void showCameraButton(bool show)
	{
		instance.buttonNextCamera.gameObject.SetActive(show);
	}
	
	public static void setMinimapIcons(List<WbMapMarkerType> activeMarkers = null)
	{
		instance.minimap.setIconPriority(activeMarkers);
	}
	
	/// <summary>
	/// Requests that match the current state do nothing, so the opened and closed events fire once
	/// per real change.
	/// </summary>
	public static void toggleMinimap(bool show)
	{
		if ( show && !isMinimapActive )
		{
			instance.buttonShowMinimap.gameObject.SetActive(false);
			instance.minimap.gameObject.SetActive(true);
			isMinimapActive = true;
			// The minimap is activated before showMinimap(true). On closing, showMinimap(false)
			// runs before the object is deactivated.
			instance.minimap.showMinimap(true);
			WbEventManager.fireEvent("minimapOpened", new WbEventParameter());
		}
		else if ( !show && isMinimapActive )
		{
			instance.minimap.showMinimap(false);
			isMinimapActive = false;
			instance.minimap.gameObject.SetActive(false);
			instance.buttonShowMinimap.gameObject.SetActive(true);	
			WbEventManager.fireEvent("minimapClosed", new WbEventParameter());
		}
	}
	
	public static void closeVehicleSelection()
	{
		instance.vehicleQuickSelection.closeVehicleSelection();
	}

	/// <summary>
	/// show = true hides the HUD (unless a cutscene is running) and, optionally, the active panel.
	/// show = false shows them again.
	/// </summary>
	public static void hidePanels(bool show, bool hideActivePanel = false)
	{	
		if ( WbCameraManager.cutsceneCameraActive == false )
			showHUD(!show);

		if ( hideActivePanel )
			instance.activePanel.gameObject.SetActive(!show);
	}
	
	public static void showStartScreen()
	{
		instance.startScreen.init();
	}
	
	/// <summary>
	/// Returns null when ani is null or ActiveAnimation.Play returns null. resetOnPlay restarts the
	/// clip from its start point.
	/// </summary>
	public static ActiveAnimation playGUIAnimation(Animation ani, string clipName, bool playForward, 
		AnimationOrTween.EnableCondition ifDisabledOnPlay, AnimationOrTween.DisableCondition disableWhenFinished, bool resetOnPlay)
	{
		if (ani != null)
		{
			AnimationOrTween.Direction playDirection = (playForward == true) ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;
			ActiveAnimation anim = ActiveAnimation.Play(ani, clipName, playDirection, ifDisabledOnPlay, disableWhenFinished);
			
			if ( anim != null )
			{
				if (resetOnPlay)
					anim.Reset();
				return anim;
			}
		}
		return null;
	}
	
	public static void openTutorialScreen()
	{
		// Opens the tablet and queues the tutorial screen. If the tablet is already open, the
		// tutorial opens at once.
		instance.openTablet(WbUITabletController.openTutorialScreen);
	}

	private void onShowMinimap(GameObject go)
	{
		toggleMinimap(true);
	}
	
	private void onCloseMinimap(GameObject go)
	{
		toggleMinimap(false);
	}
	
	public void onMinimapDrag(GameObject go, Vector2 dragDelta)
	{
		float minimapSize = minimap.minimapSize;
        BoxCollider col = buttonCloseMinimap.GetComponent<BoxCollider>();

		// Positive drags shrink the minimap. With sensitivity 0.5 and a drag of (10, 6), delta is
		// 8. A size of 200 becomes 192, the frame and the close collider shrink by 8, and the
		// minimap and resize handle move by (4, 4).
		float delta = (dragDelta.x + dragDelta.y) * minimapDragSensitivity;
		
		// A step that would leave the min..max range is dropped entirely, not clamped to the
		// bound.
		if ( minimapSize - delta >= minimap.minimapMinSize && minimapSize - delta <= minimap.minimapMaxSize )
		{
			minimap.bgFrame.localScale = minimap.bgFrame.localScale+new Vector3(-delta, -delta, 0);
			minimap.minimapSize = minimapSize - delta;
			minimap.transform.localPosition += new Vector3(delta*.5f, delta*.5f, 0);
			col.size += new Vector3(-delta, -delta, 0);
			buttonResizeMinimap.transform.localPosition += new Vector3(delta*.5f, delta*.5f, 0);
		}
	}

	override public void onRestore()
	{
		// The touch and tilt options are restored only on mobile. Arcade steering, euro controls
		// and volume are restored on every platform.
		if (WbSystemSettings.wbPlatform.isMobile)
		{
			enableAccelerometer(getParameter<bool>("options_useAccelerometer"));
			setAccelerometerSensitivity(getParameter<float>("options_accelerometerSensitivity"));
			enableHorizontalTilt(getParameter<bool>("options_horizontalTilt"));
			enableAcceleratingSlider(getParameter<bool>("options_useAcceleratingSlider"));
		}
		enableArcadeSteering(getParameter<bool>("options_arcadeSteering"));
		enableEuroControls(getParameter<bool>("options_excavatorEuroControls"));
		setSoundVolume(getParameter<float>("options_soundVolume"));
	}

	/// <summary>
	/// All seven options are stored on every platform, including the mobile-only ones.
	/// </summary>
	override public void onStore()
	{
		addParameter("options_useAccelerometer", getAccelerometer());
		addParameter("options_accelerometerSensitivity", getAccelerometerSensitivity());
		addParameter("options_horizontalTilt", getHorizontalTilt());
		addParameter("options_useAcceleratingSlider", getAcceleratingSlider());
		addParameter("options_arcadeSteering", getArcadeSteering());
		addParameter("options_excavatorEuroControls", getEuroControls());
		addParameter("options_soundVolume", getSoundVolume());
	}
}

/// <summary>
/// Serializable so the vehicleGUIs array can be filled in the inspector.
/// </summary>
[System.Serializable]
public class WbVehicleGUI
{
	public string vehicleID;
	public WbVehicleModeGUI[] vehicleModeGUIs;
	
	public void disableAllModes()
	{
		foreach ( WbVehicleModeGUI vehicleModeGUI in vehicleModeGUIs )
			vehicleModeGUI.vehicleModeGO.SetActive(false);
	}
	
	public void enableMode(string vehicleModeID, bool enable)
	{
		// Every mode entry with this id is changed. Entries whose object is null are skipped.
		foreach ( WbVehicleModeGUI vehicleModeGUI in vehicleModeGUIs )
			if ( vehicleModeGUI.vehicleModeID.Equals(vehicleModeID) && vehicleModeGUI.vehicleModeGO != null )
				vehicleModeGUI.vehicleModeGO.SetActive(enable);
	}
	
	public string getModeSprite(string vehicleModeID)
	{
		// Returns the first match's sprite name, or an empty string if no mode has this id.
		foreach ( WbVehicleModeGUI vehicleModeGUI in vehicleModeGUIs )
			if ( vehicleModeGUI.vehicleModeID.Equals(vehicleModeID) )
				return vehicleModeGUI.vehicleModeSpriteName;
		
		return String.Empty;
	}
}

/// <summary>
/// One control set: a mode id, the root object toggled for it, and its icon sprite name.
/// </summary>
[System.Serializable]
public class WbVehicleModeGUI
{
	public string vehicleModeID;
	public GameObject vehicleModeGO;
	public string vehicleModeSpriteName;
}
