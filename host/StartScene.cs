using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the start scene ("StartScene"): the administration, the managers it and the GUI read
/// (audio, input, quality, loading screen, events, dialogues) and the GUI itself (start screen,
/// HUD, tablet with each screen), wired as the inspector wires them. All of it hangs under the
/// administration's object, which the administration keeps when the terrain scene loads. Art is
/// left blank.
/// </summary>
public static class StartScene
{
	/// <summary>The fields the code clones with Instantiate: they get templates, not scene objects.</summary>
	static readonly HashSet<string> prefabFields = new HashSet<string> {
		"dialogueWindow", "popupWindow", "messageWindow", "confirmWindow", "missionStartWindow", "missionResultsWindow",
		"achievementWindow", "ratingWindow", "requirementsWindow", "levelUpWindow", "prefabMissionItem",
		"taskInfoPrefab", "constructionSiteInfoPrefab", "subMissionVisualPrefab", "taskVisualizationPrefab",
		"missionVisualizationPrefab", "eventVisualizationPrefab", "spriteIndexPoint", "contractInfoPrefab",
		"inputGroupVisualization", "inputVisualization", "markerButtonPrefab", "achievementVisualizationPrefab",
		"tutorialInfoPrefab", "vehicleVisualization", "vehicleQuickVisualization" };

	/// <summary>The tablet screens by type, in the order they hang under the tablet.</summary>
	static readonly (Type type, WbScreenType screenType)[] screenTypes = {
		(typeof(WbHomeScreen), WbScreenType.Home), (typeof(WbMissionOverviewScreen), WbScreenType.MissionOverview),
		(typeof(WbTutorialSelectionScreen), WbScreenType.TutorialSelection), (typeof(WbContractSelectionScreen), WbScreenType.ContractSelection),
		(typeof(WbContractDetailsScreen), WbScreenType.ContractDetails), (typeof(WbBuilderMissionMapScreen), WbScreenType.BuilderMissionMap),
		(typeof(WbBuilderMissionSelectionScreen), WbScreenType.BuilderMissionSelection), (typeof(WbBuilderMissionDetailsScreen), WbScreenType.BuilderMissionDetails),
		(typeof(WbVehicleOverviewScreen), WbScreenType.VehicleOverview), (typeof(WbVehicleDetailsScreen), WbScreenType.VehicleDetails),
		(typeof(WbMapScreen), WbScreenType.Map), (typeof(WbProfileScreen), WbScreenType.Profile), (typeof(WbOptionsScreen), WbScreenType.Options),
		(typeof(WbSupportScreen), WbScreenType.Support), (typeof(WbShopScreen), WbScreenType.Shop),
		(typeof(WbContractOverviewScreen), WbScreenType.OldContractOverview), (typeof(WbContractDetailsScreenOld), WbScreenType.OldContractDetails),
		(typeof(WbEventOverviewScreen), WbScreenType.OldEventOverview), (typeof(WbEventDetailsScreen), WbScreenType.OldEventDetails),
		(typeof(WbBuilderMissionLicenseScreen), WbScreenType.BuilderMissionLicense) };

	static List<WbScreen> screens;

	public static void build()
	{
		// Nothing wakes before the whole scene is wired, as when the engine loads a scene.
		GameObject root = new GameObject("Administration");
		root.SetActive(false);
		root.AddComponent<WbAdministration>();
		root.AddComponent<WbEventManager>();
		// Hape's tips on the home screen: one for everybody, one once a new vehicle is affordable.
		WbHapeTipps tips = root.AddComponent<WbHapeTipps>();
		tips.tipps.Add(new WbHapeTipp { textId = "hapeTipContracts" });
		tips.tipps.Add(new WbHapeTipp { textId = "hapeTipNewVehicle", enoughtMoneyForVehicle = true });

		WbAudioManager audio = add<WbAudioManager>(root, "AudioManager");
		audio.constructionSiteAmbient = StandIn.prefab("constructionSiteAmbient");
		AudioSource ambient = audio.constructionSiteAmbient.AddComponent<AudioSource>();
		ambient.loop = true;
		ambient.clip = clip("constructionSiteAmbient");
		audio.constructionSiteAmbient.AddComponent<WbAudioSource>().source = ambient;
		// The music player plays its library once its flag is on.
		WbMusicPlayer music = add<WbMusicPlayer>(root, "MusicPlayer");
		music.musicEnabled = true;
		music.mobileMusicLibrary = music.gameObject.AddComponent<WbMobileMusicLibrary>();
		music.mobileMusicLibrary.library = new AudioClip[] { clip("music01"), clip("music02"), clip("music03") };

		WbInputManager input = add<WbInputManager>(root, "InputManager");
		input.inputGroups = new WbInputGroup[] { new WbInputGroup { groupNameId = "general", inputDefinitions = new WbInputDefinition[] {
			key("showTablet", "Tab"), key("showVehicleSelection", "V"), key("nextCamera", "C"), key("previousCamera", "X"),
			key("resetVehicle", "R"), key("switchVehicleMode", "E"), key("specialVehicleFunction", "F") } } };

		add<WbQualityManager>(root, "QualityManager");
		WbLoadingScreen loading = add<WbLoadingScreen>(root, "LoadingScreen");
		loading.loadingScreenPanel = add<WbUILoadingScreen>(loading.gameObject, "loadingScreenPanel", false);
		fill(loading.loadingScreenPanel);

		WbGUIManager gui = add<WbGUIManager>(root, "GUI");
		gui.restorableObjectId = "guiManager";
		gui.guiCamera = add<UICamera>(gui.gameObject, "guiCamera");
		gui.guiCamera.gameObject.AddComponent<Camera>();
		// It looks at the GUI from where a unit is a pixel, as the kit's UI root scales it.
		gui.guiCamera.transform.localPosition = new Vector3(0f, 0f, -Screen.height * 0.5f / Mathf.Tan(30f * Mathf.Deg2Rad));
		gui.startScreen = buildStartScreen(gui.gameObject);
		buildHUD(gui);
		buildTablet(gui);
		buildDialogues(gui);

		// The rest of what the GUI manager holds is the HUD's.
		fill(gui, gui.hudPanel.gameObject);
		// The camera icons show only while the HUD is pressed to turn the camera (WbCamera.lockOrbitCamera).
		gui.commonCameraIcons.SetActive(false);
		// The mission progress bar shows only while a task's step counts the pieces set.
		gui.playerInfoBox.sliderMissionProgress.gameObject.SetActive(false);
		WbConditionGUIHelper helper = gui.gameObject.AddComponent<WbConditionGUIHelper>();
		helper.buttons.Add(new WbConditionGUIButton { id = "buttonTablet", button = gui.buttonShowTablet.gameObject });
		helper.buttons.Add(new WbConditionGUIButton { id = "buttonMinimap", button = gui.buttonShowMinimap.gameObject });
		helper.screens.Add(new WbConditionGUIScreen { id = "screenHome", screen = screens[0].gameObject });
		// The HUD's buttons feed the inputs their keys feed.
		gui.buttonNextCamera.gameObject.AddComponent<WbUIInputDefinition>().inputID = "nextCamera";
		gui.vehicleInfoBox.buttonVehicleMode.gameObject.AddComponent<WbUIInputDefinition>().inputID = "switchVehicleMode";
		gui.vehicleInfoBox.buttonSpecialVehicleFunction.gameObject.AddComponent<WbUIInputDefinition>().inputID = "specialVehicleFunction";
		gui.acceleratingButton.gameObject.AddComponent<WbUIInputDefinition>().inputID = WbVehicleInput.ACCELERATE;
		gui.spriteResetVehicle.transform.parent.gameObject.AddComponent<WbUIInputDefinition>().inputID = "resetVehicle";

		root.SetActive(true);
	}

	static WbUIStartScreen buildStartScreen(GameObject gui)
	{
		WbUIStartScreen start = add<WbUIStartScreen>(gui, "startScreen");
		GameObject go = start.gameObject;
		start.spriteLogoDE = child(go, "spriteLogoDE", false);
		start.spriteLogoEN = child(go, "spriteLogoEN", false);
		start.anchorGooglePlus = child(go, "anchorGooglePlus", false);
		start.buttonGooglePlus = add<UIButton>(start.anchorGooglePlus, "buttonGooglePlus");

		start.profileSelectionGroup = child(go, "profileSelectionGroup");
		start.buttonProfile0 = add<UIButton>(start.profileSelectionGroup, "buttonProfile0");
		start.labelProfile0 = add<WbUILabel>(start.buttonProfile0.gameObject, "labelProfile0");
		start.buttonProfile1 = add<UIButton>(start.profileSelectionGroup, "buttonProfile1");
		start.labelProfile1 = add<WbUILabel>(start.buttonProfile1.gameObject, "labelProfile1");
		start.buttonProfile2 = add<UIButton>(start.profileSelectionGroup, "buttonProfile2");
		start.labelProfile2 = add<WbUILabel>(start.buttonProfile2.gameObject, "labelProfile2");
		start.buttonDeleteProfile0 = add<UIButton>(start.profileSelectionGroup, "buttonDeleteProfile0");
		start.buttonDeleteProfile1 = add<UIButton>(start.profileSelectionGroup, "buttonDeleteProfile1");
		start.buttonDeleteProfile2 = add<UIButton>(start.profileSelectionGroup, "buttonDeleteProfile2");

		start.profileInputGroup = child(go, "profileInputGroup", false);
		start.labelEnterProfileName = add<WbUILabel>(start.profileInputGroup, "labelEnterProfileName");
		start.labelEnterProfileName.textId = "enterProfileName";
		start.inputProfileName = add<UIInput>(start.profileInputGroup, "inputProfileName");
		start.inputProfileName.label = add<UILabel>(start.inputProfileName.gameObject, "labelProfileName");
		start.buttonAcceptInput = add<UIButton>(start.profileInputGroup, "buttonAcceptInput");
		start.buttonCancelInput = add<UIButton>(start.profileInputGroup, "buttonCancelInput");

		start.aniCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		fill(start);
		return start;
	}

	static void buildHUD(WbGUIManager gui)
	{
		gui.hudPanel = add<UIPanel>(gui.gameObject, "hudPanel");
		GameObject hud = gui.hudPanel.gameObject;
		gui.buttonShowTablet = add<UIButton>(hud, "buttonTablet");
		gui.minimap = add<WbUIMinimap>(hud, "minimap", false);
		gui.buttonCloseMinimap = add<UIButton>(gui.minimap.gameObject, "buttonCloseMinimap").gameObject;
		gui.buttonResizeMinimap = add<UIButton>(gui.minimap.gameObject, "buttonResizeMinimap").gameObject;
		gui.radarTrapFlash = add<WbUIRadarTrapFlash>(hud, "radarTrapFlash", false);
		gui.vehicleQuickSelection = add<WbUIVehicleQuickSelection>(hud, "vehicleQuickSelection");
		gui.vehicleQuickSelection.vehicleMenu = child(gui.vehicleQuickSelection.gameObject, "vehicleMenu", false);
		gui.vehicleQuickSelection.vehicleButtonsParent = gui.vehicleQuickSelection.vehicleMenu.transform;

		// The touch controls are for phones and tablets; the code switches them on there.
		gui.steeringSlider = add<WbUISlider>(hud, "steeringSlider", false);
		gui.steeringSlider.inputLeftOrDown = WbVehicleInput.STEER_LEFT;
		gui.steeringSlider.inputRightOrUp = WbVehicleInput.STEER_RIGHT;
		gui.acceleratingSlider = add<WbUISlider>(hud, "acceleratingSlider", false);
		gui.acceleratingSlider.inputLeftOrDown = WbVehicleInput.BRAKE;
		gui.acceleratingSlider.inputRightOrUp = WbVehicleInput.ACCELERATE;
		gui.acceleratingButton = add<UIButton>(hud, "acceleratingButton", false);
		// The reset button holds the icon that showVehicleControls sets for drive or function.
		gui.spriteResetVehicle = add<UISprite>(add<UIButton>(hud, "buttonResetVehicle").gameObject, "spriteResetVehicle");
		fill(gui.minimap);
		// The kit sizes a widget by its scale: the minimap's picture of the 1500 m terrain, a unit a metre.
		gui.minimap.spriteMap.transform.localScale = new Vector3(1500f, 1500f, 1f);
		fill(gui.radarTrapFlash);
		fill(gui.vehicleQuickSelection);
		fill(gui.steeringSlider);
		fill(gui.acceleratingSlider);
	}

	/// <summary>
	/// The touch controls of each vehicle's modes, called by the game scene's builder once its
	/// templates exist: a hidden group under the HUD for each mode (its functionGroup), which
	/// showVehicleControls shows, with the inputs of the mode's parts (a part's button names, of
	/// which its Awake makes its input definitions: a pair as W/S or A/D, or a single key) on sticks
	/// of two pairs, a slider for a pair left over and a button for each single input. The
	/// excavators' modes have a "_euro" group too.
	/// </summary>
	public static void vehicleControls(WbVehicle[] vehicles)
	{
		List<WbVehicleGUI> guis = new List<WbVehicleGUI>();
		foreach (WbVehicle v in vehicles)
		{
			Dictionary<string, List<string[]>> modes = new Dictionary<string, List<string[]>>();
			foreach (WbVehicleComponent c in v.GetComponentsInChildren<WbVehicleComponent>(true))
			{
				List<string> ids = new List<string>();
				foreach (FieldInfo f in c.GetType().GetFields())
					if (f.Name.StartsWith("button") && f.Name.EndsWith("Name") && (string)f.GetValue(c) != string.Empty) ids.Add((string)f.GetValue(c));
				if (!modes.ContainsKey(c.functionGroup)) modes[c.functionGroup] = new List<string[]>();
				if (ids.Count > 0) modes[c.functionGroup].Add(ids.ToArray());
			}
			List<WbVehicleModeGUI> entries = new List<WbVehicleModeGUI>();
			foreach (KeyValuePair<string, List<string[]>> mode in modes)
			{
				entries.Add(modeControls(v.vehicleID, mode.Key, mode.Value, false));
				if (mode.Key == "excavator" || mode.Key == "miniExcavator") entries.Add(modeControls(v.vehicleID, mode.Key, mode.Value, true));
			}
			guis.Add(new WbVehicleGUI { vehicleID = v.vehicleID, vehicleModeGUIs = entries.ToArray() });
		}
		WbGUIManager.instance.vehicleGUIs = guis.ToArray();
	}

	/// <summary>
	/// A mode's group of controls, each named after its inputs: a stick takes a pair on left/right
	/// and the next on up/down (the euro layout the other way round), a slider its pair's first
	/// input up and the second down.
	/// </summary>
	static WbVehicleModeGUI modeControls(string vehicleID, string mode, List<string[]> inputs, bool euro)
	{
		if (euro) mode += "_euro";
		GameObject group = child(WbGUIManager.instance.hudPanel.gameObject, vehicleID + "-" + mode, false);
		List<string[]> pairs = inputs.FindAll(i => i.Length == 2);
		int p = 0;
		for (; p + 1 < pairs.Count; p += 2)
		{
			string[] leftRight = pairs[euro ? p + 1 : p], upDown = pairs[euro ? p : p + 1];
			// Its button lists it among the HUD's buttons.
			WbUIThumbstick stick = add<UIButton>(group, string.Join("-", leftRight[0], leftRight[1], upDown[0], upDown[1])).gameObject.AddComponent<WbUIThumbstick>();
			stick.inputLeft = leftRight[0];
			stick.inputRight = leftRight[1];
			stick.inputUp = upDown[0];
			stick.inputDown = upDown[1];
			fill(stick);
			// Its icons show while it is pressed, or always on a phone.
			stick.iconGroup.SetActive(false);
		}
		if (p < pairs.Count)
		{
			WbUISlider slider = add<WbUISlider>(group, "slider");
			slider.inputRightOrUp = pairs[p][0];
			slider.inputLeftOrDown = pairs[p][1];
			fill(slider);
			slider.slider.name = string.Join("-", pairs[p]);
		}
		foreach (string[] single in inputs.FindAll(i => i.Length == 1))
			add<UIButton>(group, single[0]).gameObject.AddComponent<WbUIInputDefinition>().inputID = single[0];
		return new WbVehicleModeGUI { vehicleModeID = mode, vehicleModeGO = group, vehicleModeSpriteName = "HudIconsSmall01_VehicleMode_" + mode };
	}

	static void buildTablet(WbGUIManager gui)
	{
		gui.tabletPanel = add<UIPanel>(gui.gameObject, "tabletPanel");
		gui.tabletPanel.gameObject.AddComponent<Animation>();
		gui.tabletAnchor = child(gui.tabletPanel.gameObject, "tabletAnchor");
		gui.tabletAnchor.AddComponent<UIAnchor>();
		gui.tabletBackground = child(gui.tabletAnchor, "tabletBackground");
		gui.tabletBackgroundSimple = child(gui.tabletAnchor, "tabletBackgroundSimple", false);
		gui.tabletController = add<WbUITabletController>(gui.tabletAnchor, "tablet");
		gui.tabletController.tabletButton = add<UIButton>(gui.tabletController.gameObject, "buttonTabletHome");

		screens = new List<WbScreen>();
		foreach ((Type type, WbScreenType screenType) s in screenTypes)
			screens.Add(screen(gui.tabletController.gameObject, s.type, s.screenType));
		// The graphics and key settings are parts of the options screen.
		GameObject options = find<WbOptionsScreen>().gameObject;
		screens.Add(screen(options, typeof(WbSettingsScreen), WbScreenType.Options));
		screens.Add(screen(options, typeof(WbInputScreen), WbScreenType.Options));
		foreach (WbScreen s in screens) fill(s);
		// The active mission's button and labels show only with their group; a contract card has five task rows.
		WbMissionOverviewScreen overview = find<WbMissionOverviewScreen>();
		under(overview.groupActiveMission, overview.wbButtonActiveMission, overview.labelMissionHeadlineText, overview.labelMissionCategoryText,
			overview.labelMissionTasks, overview.labelMissionTasksText, overview.labelMissionReward, overview.labelMissionRewardText);
		// So do the other parts the code shows and hides by group.
		WbVehicleDetailsScreen details = find<WbVehicleDetailsScreen>();
		under(details.optionParent01, details.buttonBuyFullversion);
		under(details.optionParent02, details.buttonBuyCoins);
		under(details.optionParent03, details.buttonBuyVehicle);
		under(details.optionParent04, details.labelSwitchToVehicle, details.buttonSwitchToVehicle, details.labelResetToHomebase, details.buttonResetToHomebase);
		WbShopScreen shop = find<WbShopScreen>();
		under(shop.optionBuyFullversion, shop.buttonBuyFullversion);
		under(shop.optionBuyCoins, shop.buttonBuyCoins01, shop.buttonBuyCoins02, shop.buttonBuyCoins03, shop.buttonBuyCoins04, shop.buttonBuyCoins05,
			shop.wbLabelCoins01, shop.wbLabelCoins02, shop.wbLabelCoins03, shop.wbLabelCoins04, shop.wbLabelCoins05);
		WbSupportScreen support = find<WbSupportScreen>();
		under(support.groupDebug, support.buttonUnlockAllAchievements, support.buttonGetRich, support.buttonCrashGame, support.buttonSetPlayerLevel0,
			support.buttonSetPlayerLevel1, support.buttonSetPlayerLevel2, support.buttonSetPlayerLevel3, support.buttonSetPlayerLevel4);
		WbBuilderMissionLicenseScreen license = find<WbBuilderMissionLicenseScreen>();
		under(license.groupLevelRequirement, license.labelLevelRequirement, license.labelLevelRequirementIndex);
		WbBuilderMissionMapScreen builderMap = find<WbBuilderMissionMapScreen>();
		under(builderMap.groupUnlockMapDistrict, builderMap.wbButtonUnlockDistrict, builderMap.labelConstructionSiteCountText, builderMap.labelDistrictCostText, builderMap.labelPlayerBalanceText);
		under(builderMap.groupDistrictInfo, builderMap.groupUnlockMapDistrict.transform, builderMap.groupConstructionSitesFrame.transform);
		under(builderMap.groupConstructionSitesFrame, builderMap.dragPanelConstructionSites, builderMap.subPanelConstructionSites, builderMap.gridAnchorConstructionSites, builderMap.springPanelConstructionSites);
		WbUIContractInfo card = find<WbContractSelectionScreen>().contractInfoPrefab;
		card.taskGroups = new GameObject[5];
		card.taskLabels = new WbUILabel[5];
		for (int i = 0; i < 5; i++)
		{
			card.taskGroups[i] = child(card.tasksParent.gameObject, "taskGroup" + i);
			card.taskLabels[i] = add<WbUILabel>(card.taskGroups[i], "labelTask");
		}
		// A task row shows an open task without skip and restart until its sub-mission's state switches them; an offer's row stays so.
		foreach (WbUITaskInfo row in new[] { find<WbContractDetailsScreen>().taskInfoPrefab, find<WbBuilderMissionDetailsScreen>().taskInfoPrefab })
		{
			row.buttonSkipTask.gameObject.SetActive(false);
			row.buttonRestartTask.gameObject.SetActive(false);
			row.spriteTaskComplete.SetActive(false);
		}
		WbMapScreen mapScreen = find<WbMapScreen>();
		mapScreen.markerInfoWindow.gameObject.SetActive(false);
		// The map's picture of the terrain on the tablet, half a unit a metre.
		mapScreen.mapSprite.transform.localScale = new Vector3(750f, 750f, 1f);
		backButtons();
		districts(builderMap);
		colorPicker(find<WbBuilderMissionSelectionScreen>().colorPicker);
	}

	/// <summary>
	/// A back button on each screen that has none of its own: the screen it was opened from, else home.
	/// </summary>
	static void backButtons()
	{
		Dictionary<WbScreenType, WbScreenType> backTo = new Dictionary<WbScreenType, WbScreenType> {
			{ WbScreenType.TutorialSelection, WbScreenType.MissionOverview }, { WbScreenType.ContractSelection, WbScreenType.MissionOverview },
			{ WbScreenType.BuilderMissionLicense, WbScreenType.MissionOverview }, { WbScreenType.ContractDetails, WbScreenType.ContractSelection },
			{ WbScreenType.BuilderMissionSelection, WbScreenType.BuilderMissionMap }, { WbScreenType.VehicleDetails, WbScreenType.VehicleOverview } };
		foreach ((Type type, WbScreenType screenType) s in screenTypes)
		{
			WbScreen screen = screens.Find(x => x.GetType() == s.type);
			if (s.screenType == WbScreenType.Home || screen.GetType().GetField("buttonTopBarBack") != null) continue;
			WbScreenType target;
			add<UIButton>(screen.gameObject, "buttonBack").gameObject.AddComponent<WbUIButtonActivate>().screenToOpen = backTo.TryGetValue(s.screenType, out target) ? target : WbScreenType.Home;
		}
	}

	/// <summary>
	/// A select button and an info panel with a row per site for each of the game scene's three map
	/// districts (mapDistrict00 to 02, sites site01 to site09).
	/// </summary>
	static void districts(WbBuilderMissionMapScreen map)
	{
		for (int d = 0; d < 3; d++)
		{
			WbUIMapDistrictButton button = add<WbUIMapDistrictButton>(map.groupDistrictButtons, "mapDistrictButton0" + d);
			button.mapDistrictId = "mapDistrict0" + d;
			fill(button);
			button.wbButtonSelectDistrict.name = "buttonDistrict0" + d;
			WbUIMapDistrictInfo info = add<WbUIMapDistrictInfo>(map.groupDistrictInfo, "mapDistrictInfo0" + d);
			info.mapDistrictId = button.mapDistrictId;
			fill(info);
			info.districtSiteIndicators = new List<WbUIMapDistrictInfoItem>();
			for (int s = 1; s <= 3; s++)
				info.districtSiteIndicators.Add(new WbUIMapDistrictInfoItem { siteId = "site0" + (3 * d + s), spriteSiteIndicator = add<UISprite>(info.gameObject, "spriteSite0" + (3 * d + s)) });
		}
	}

	/// <summary>
	/// Colour swatches for the roof and the walls, white first: the colour a site starts with and the
	/// picker's first choice.
	/// </summary>
	static void colorPicker(WbUIColorPicker picker)
	{
		Color[] colors = { Color.white, new Color(0.7f, 0.2f, 0.15f), new Color(0.5f, 0.5f, 0.5f), new Color(0.95f, 0.85f, 0.55f) };
		picker.selectedColorRoof = picker.selectedColorWalls = colors[0];
		foreach (WbColorPickerElementType type in new WbColorPickerElementType[] { WbColorPickerElementType.Roof, WbColorPickerElementType.Walls })
			for (int i = 0; i < colors.Length; i++)
			{
				WbUIColorPickerElement element = add<WbUIColorPickerElement>(picker.gameObject, "color" + type + i);
				element.elementType = type;
				element.spriteColor = add<UISprite>(element.gameObject, "spriteColor");
				element.spriteColor.color = colors[i];
				element.buttonSelectColor = add<UIButton>(element.gameObject, "buttonColor" + type + i).gameObject;
				element.selectionBorder = child(element.gameObject, "selectionBorder");
			}
	}

	/// <summary>A blank clip a few seconds long: the placeholder for the sound art.</summary>
	public static AudioClip clip(string name)
	{
		return new AudioClip { name = name, length = 3f };
	}

	/// <summary>The tablet's screen of the type.</summary>
	static T find<T>() where T : WbScreen
	{
		return (T)screens.Find(s => s is T);
	}

	static WbScreen screen(GameObject parent, Type type, WbScreenType screenType)
	{
		WbScreen s = (WbScreen)add(child(parent, "screen" + type.Name.Substring(2).Replace("Screen", string.Empty)), type);
		s.screenType = screenType;
		return s;
	}

	static void buildDialogues(WbGUIManager gui)
	{
		gui.dialoguePanel = add<UIPanel>(gui.gameObject, "dialoguePanel");
		WbDialogueManager dialogues = add<WbDialogueManager>(gui.dialoguePanel.gameObject, "DialogueManager");
		dialogues.queueParent = child(gui.dialoguePanel.gameObject, "windows").transform;
		dialogues.explanationWindow = add<WbUIExplanationWindow>(gui.dialoguePanel.gameObject, "explanationWindow", false);
		fill(dialogues.explanationWindow);
		fill(dialogues);
		// The windows' parts the code shows and hides by group hang under their groups.
		WbUIRequirementsWindow requirements = dialogues.requirementsWindow;
		under(requirements.groupVehicle, requirements.wbButtonVehicle01, requirements.wbButtonVehicle02, requirements.wbButtonVehicle03, requirements.labelMoreVehicles);
		under(requirements.groupLevel, requirements.labelRequiredLevelName, requirements.labelRequiredLevelIndex, requirements.groupUnlockMission.transform);
		under(requirements.groupUnlockMission, requirements.wbButtonUnlockMission);
		WbUIMessageWindow message = dialogues.messageWindow;
		under(message.groupNormal, message.labelInfoText, message.buttonCloseInfoBox.transform);
		under(message.groupSmall, message.labelInfoTextSmall, message.buttonCloseInfoBoxSmall.transform);
		WbUIMissionStartWindowItem item = dialogues.missionStartWindow.prefabMissionItem;
		under(item.missionActionA, item.spriteMissionActionA);
		under(item.missionActionB, item.spriteMissionActionB);
		under(dialogues.explanationWindow.groupWindow, dialogues.explanationWindow.labelHeader, dialogues.explanationWindow.labelText, dialogues.explanationWindow.spriteHape);
	}

	static WbInputDefinition key(string id, string keyName)
	{
		return new WbInputDefinition { inputDescriptionId = id, defaultKeyCodeName = keyName, defaultAltKeyCodeName = string.Empty };
	}

	static void under(GameObject group, params Component[] parts)
	{
		foreach (Component part in parts) part.transform.parent = group.transform;
	}

	static GameObject child(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		if (!active) go.SetActive(false);
		return go;
	}

	public static T add<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		return (T)add(child(parent, name, active), typeof(T));
	}

	/// <summary>Adds a part with what it needs: a label's text widget, a button's collider (which takes the clicks), a draggable panel's panel, a slider's thumb with its collider.</summary>
	static Component add(GameObject go, Type type)
	{
		if (typeof(WbUILabel).IsAssignableFrom(type) && go.GetComponent<UILabel>() == null) go.AddComponent<UILabel>();
		if (typeof(UIButton).IsAssignableFrom(type) && go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
		if (typeof(UIDraggablePanel).IsAssignableFrom(type) && go.GetComponent<UIPanel>() == null) go.AddComponent<UIPanel>();
		Component c = go.GetComponent(type);
		if (c == null) c = go.AddComponent(type);
		if (c is UISlider slider) slider.thumb = child(go, "thumb").AddComponent<BoxCollider>().transform;
		return c;
	}

	/// <summary>
	/// Wires a game component's empty inspector fields of object types, as the scene holds them:
	/// a child named after the field with the field's type (a template where the code clones it;
	/// a button's own UIButton on its object; a sprite's transform), screens to the tablet's
	/// screens. The game's parts made so are wired in turn. New children hang under the given
	/// object, else the component's.
	/// </summary>
	public static void fill(Component c, GameObject under = null, int depth = 0)
	{
		if (under == null) under = c.gameObject;
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			if (!typeof(UnityEngine.Object).IsAssignableFrom(t) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), true) || (UnityEngine.Object)f.GetValue(c) != null) continue;
			if (typeof(WbScreen).IsAssignableFrom(t)) { f.SetValue(c, screens.Find(s => t.IsInstanceOfType(s))); continue; }
			// Map markers are the game scene's; the GUI is handed them.
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(WbMapMarker)) continue;
			GameObject go = f.Name == "button" ? c.gameObject : prefabFields.Contains(f.Name) ? StandIn.prefab(f.Name) : child(under, f.Name);
			if (t == typeof(GameObject)) { f.SetValue(c, go); continue; }
			Component part = t == typeof(Transform) ? (f.Name.StartsWith("sprite") ? add(go, typeof(UISprite)).transform : go.transform) : add(go, t);
			f.SetValue(c, part);
			if (t.Name.StartsWith("Wb") && depth < 4) fill(part, null, depth + 1);
		}
		// A button's count shows and hides with its indicator group.
		if (c is WbUIButton b && b.indicatorGroup != null) StartScene.under(b.indicatorGroup, b.indicatorIcon, b.indicatorLabel);
	}
}
