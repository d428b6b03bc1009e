using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the game scene ("01-Mobile-Terrain", also loaded as "01-Mobile-TerrainPhone"): the
/// managers the administration inits once a profile is chosen, the vehicle and trailer templates,
/// places with their map markers, construction sites, map districts, road network and traffic,
/// camera and the digging terrain, wired as the inspector wires them. Art is left blank.
/// </summary>
public static partial class TerrainScene
{
	public static void build()
	{
		GameObject ground = new GameObject("Ground");
		ground.tag = "Street";
		box(ground, new Vector3(0f, -0.5f, 0f), new Vector3(2000f, 1f, 2000f), false);
		// The maps take their scale from the terrain: 1500 units square round the origin.
		GameObject terrain = new GameObject("Terrain");
		terrain.transform.position = new Vector3(-750f, 0f, -750f);
		terrain.AddComponent<Terrain>().terrainData = new TerrainData { size = new Vector3(1500f, 100f, 1500f) };

		WbPlayerManager player = new GameObject("PlayerManager").AddComponent<WbPlayerManager>();
		player.restorableObjectId = "playerManager";
		player.playerLevelNames = new string[] { "playerLevel0", "playerLevel1", "playerLevel2", "playerLevel3", "playerLevel4" };

		// The first template unlocked from the start becomes a new profile's current vehicle: the little flatbed truck,
		// so that each vehicle tutorial's "get into" step (dumper, mini excavator, then the flatbed) is met by a switch.
		WbVehicleManager vehicleManager = new GameObject("VehicleManager").AddComponent<WbVehicleManager>();
		vehicleManager.restorableObjectId = "vehicleManager";
		(string id, WbVehicleType type, int price, string mode)[] fleet = {
			("littleFlatbedTruck_IOS", WbVehicleType.Truck, 0, null), ("miniExcavator_IOS", WbVehicleType.TrackDrive, 0, "miniExcavator"),
			("depositTipper_IOS", WbVehicleType.Truck, 0, "depositTipper"), ("forklift_IOS", WbVehicleType.Forklift, 40000, null),
			("lowLoaderTruck_IOS", WbVehicleType.Truck, 90000, null), ("plattmaker_IOS", WbVehicleType.Roller, 60000, null),
			("halfpipeTruck_IOS", WbVehicleType.Truck, 110000, "halfpipeTruck"), ("frontLoader_IOS", WbVehicleType.Truck, 130000, "frontLoader"),
			("concretePump_IOS", WbVehicleType.Truck, 180000, "concretePump"), ("concreteMixer_IOS", WbVehicleType.Truck, 150000, "concreteMixer"),
			("truckCrane_IOS", WbVehicleType.Truck, 250000, "truckCrane"), ("towerCrane_IOS", WbVehicleType.Static, 300000, "towerCrane"),
			("flatbedTruck_IOS", WbVehicleType.Truck, 120000, null), ("excavator_IOS", WbVehicleType.TrackDrive, 200000, "excavator"),
			("containerTruck_IOS", WbVehicleType.Truck, 160000, null) };
		vehicleManager.vehicles = new WbVehicle[fleet.Length];
		// The vehicles free of charge are unlocked from the start; each template parks in its own lane.
		for (int i = 0; i < fleet.Length; i++) vehicleManager.vehicles[i] = vehicle(fleet[i].id, fleet[i].type, fleet[i].price, fleet[i].mode, new Vector3(-70f + 10f * i, 0f, 0f));
		vehicleManager.trailers = new WbTrailer[] { trailer("lowLoaderTrailer_IOS", 50000, new Vector3(0f, 0f, 30f)) };
		// The HUD's touch controls for the templates' modes.
		StartScene.vehicleControls(vehicleManager.vehicles);

		// A location and the map marker of the same id: vehicles are jumped to the marker's spots.
		GameObject locations = new GameObject("LocationManager");
		WbMapManager map = new GameObject("MapManager").AddComponent<WbMapManager>();
		map.mapMarkerPrefab = StandIn.prefab("MapMarker").AddComponent<WbMapMarker>();
		place("homebase", WbMapMarkerType.Homebase, new Vector3(0f, 0f, -12f), true, locations.transform, map.transform);
		WbLocation trader = place("materialsTrader", WbMapMarkerType.MaterialsTrader, new Vector3(244f, 3.3f, -136f), false, locations.transform, map.transform);
		locations.AddComponent<WbLocationManager>();

		// Construction sites with the types the mission files ask for, three to a map district.
		WbSiteType[] siteTypes = { WbSiteType.ResidentialBuilding, WbSiteType.BigResidentialBuilding, WbSiteType.IndustryLittle, WbSiteType.IndustryBig, WbSiteType.TownHall, WbSiteType.WindGenerator, WbSiteType.SportsField, WbSiteType.School, WbSiteType.SwimmingPool };
		Transform sites = new GameObject("ConstructionSites").transform;
		for (int i = 0; i < siteTypes.Length; i++)
		{
			GameObject site = child("site0" + (i + 1), sites, new Vector3(100f + 80f * (i % 3), 0f, 100f + 80f * (i / 3)));
			box(site, new Vector3(0f, 2.5f, 0f), new Vector3(30f, 5f, 30f), false);
			WbConstructionSite constructionSite = site.AddComponent<WbConstructionSite>();
			constructionSite.restorableObjectId = site.name;
			constructionSite.type = siteTypes[i];
			constructionSite.mapMarkerObject = child("MapMarker", site.transform, new Vector3(0f, 0f, -20f));
			spots(constructionSite.mapMarkerObject.transform, 5, true);
			constructionSite.mapMarkerObject.SetActive(false);
		}
		for (int d = 0; d < 3; d++)
		{
			WbMapDistrict district = child("mapDistrict0" + d, map.transform, Vector3.zero).AddComponent<WbMapDistrict>();
			district.restorableObjectId = district.name;
			district.districtName = district.name;
			district.isUnlocked = d == 0;
			district.unlockCost = 100000 * d;
			for (int s = 1; s <= 3; s++) district.constructionSiteIDs.Add("site0" + (3 * d + s));
		}

		WbMissionGenerator missions = new GameObject("MissionGenerator").AddComponent<WbMissionGenerator>();
		missions.restorableObjectId = "missionGenerator";
		for (int c = 1; c <= 10; c++) missions.submissionCategoryDifficulty.Add(new WbSubmissionCategoryDifficulty { submissionCategory = (WbSubmissionCategory)c, difficulty = 1 + c / 3 });
		for (int level = 0; level <= 4; level++)
		{
			WbPlayerLevelMissions levelMissions = new WbPlayerLevelMissions { level = level, GeneratedMissionSettings = new List<WbGeneratedMissionSettings>() };
			levelMissions.GeneratedMissionSettings.Add(offer(WbGeneratedMissionType.ShortMission, WbGeneratedMissionAvailability.Available, 1, 2 + level / 2));
			levelMissions.GeneratedMissionSettings.Add(offer(WbGeneratedMissionType.MediumMission, WbGeneratedMissionAvailability.Available, 2, 3 + level / 2));
			levelMissions.GeneratedMissionSettings.Add(offer(WbGeneratedMissionType.LongMission, WbGeneratedMissionAvailability.Locked, 3, 5));
			levelMissions.GeneratedMissionSettings.Add(offer(WbGeneratedMissionType.EventMission, WbGeneratedMissionAvailability.Available, 1, 1));
			levelMissions.GeneratedMissionSettings.Add(offer(WbGeneratedMissionType.HeroMission, WbGeneratedMissionAvailability.Available, 1, 1));
			levelMissions.GeneratedMissionSettings.Add(offer(WbGeneratedMissionType.HeroMission, WbGeneratedMissionAvailability.Locked, 1, 1));
			missions.playerLevelMissions.Add(levelMissions);
		}

		// Achievements are ordered by the number their object names start with.
		GameObject achievements = new GameObject("AchievementManager");
		achievement(achievements, "001-firstVehicle", "vehiclesBought", 1f, 0f, 10, 10000);
		achievement(achievements, "002-vehicleJump", "vehicleJump", 10f, 0f, 10, 0);
		achievement(achievements, "003-tutorials", "tutorial-finished", 16f, 0f, 50, 10000);
		achievement(achievements, "004-moneyEarned", "money-earned", 0f, 1000000f, 50, 0);
		achievement(achievements, "005-overallKm", "overall-km", 0f, 100f, 50, 0);
		achievement(achievements, "006-playedTime", "playedTime", 0f, 36000f, 100, 0);
		WbAchievementManager achievementManager = achievements.AddComponent<WbAchievementManager>();

		new GameObject("FlurryManager").AddComponent<WbFlurryManager>();
		new GameObject("ReviewReminder").AddComponent<WbReviewReminder>().restorableObjectId = "reviewReminder";
		// The shop screen is the start scene's tablet screen.
		new GameObject("ShopManager").AddComponent<WbShopManager>().shopscreen = WbGUIManager.instance.tabletController.GetComponentsInChildren<WbShopScreen>(true)[0];

		GameObject cameraObject = new GameObject("MainCamera");
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		WbCameraManager cameraManager = new GameObject("CameraManager").AddComponent<WbCameraManager>();
		cameraManager.activeCamera = cameraObject.AddComponent<WbCamera>();
		cameraManager.cutsceneTarget = child("CutsceneTarget", cameraManager.transform, Vector3.zero).AddComponent<WbCameraTarget>();
		cameraManager.cutsceneTarget.cameraType = WbCameraType.CutsceneCamera;

		WbRoadNetwork network = roadNetwork();
		GameObject car = StandIn.prefab("NpcCar01");
		car.AddComponent<Rigidbody>().isKinematic = true;
		WbNpcCarComponent npc = car.AddComponent<WbNpcCarComponent>();
		// The model faces its +x, which WbCarSpawner's -90 degree turn points along the road.
		npc.coll = box(car, new Vector3(0f, 0.75f, 0f), new Vector3(4f, 1.5f, 1.8f), false);
		npc.trig = box(car, new Vector3(2.5f, 0.75f, 0f), new Vector3(3f, 1.5f, 1.8f), true);
		WbCarSpawner spawner = new GameObject("CarSpawner").AddComponent<WbCarSpawner>();
		spawner.network = network;
		spawner.cars = new List<GameObject> { car };

		// One deformable ground tile in reach of the parked mini excavator's bucket: a flat 6 x 6
		// grid a unit apart (inner vertices have eight neighbours, the outer ring is its border),
		// to be dug 2 deep.
		diggingGround("DiggingTerrain", new Vector3(-62.5f, 0f, 1f), "diggingTerrain01", 6, -2f);
		places();

		sounds(player, achievementManager, vehicleManager.vehicles);
		cameraManager.activeCamera.cutSceneAnimation = linear();
		locationAchievement(achievements, trader);
		speedTrap(new Vector3(-60f, 0f, 40f));
	}

	/// <summary>
	/// The sound art, blank clips: cash, level-up and achievement jingles, each vehicle's engine
	/// and the excavator buckets' unloading.
	/// </summary>
	static void sounds(WbPlayerManager player, WbAchievementManager achievements, WbVehicle[] vehicles)
	{
		player.cashSound = StartScene.clip("cash");
		player.levelUpSound = StartScene.clip("levelUp");
		achievements.achievedSound = StartScene.clip("achieved");
		foreach (WbVehicle v in vehicles)
		{
			v.GetComponent<WbVehicleSound>().engineAudio.clip = StartScene.clip(v.vehicleID + "Engine");
			foreach (WbDiggingComponent3 bucket in v.GetComponentsInChildren<WbDiggingComponent3>(true)) bucket.unloadSound = StartScene.clip("unload");
		}
	}

	/// <summary>
	/// An achievement met when a vehicle reaches the given location.
	/// </summary>
	static void locationAchievement(GameObject manager, WbLocation location)
	{
		WbAchievement a = achievement(manager, "007-" + location.locationName, "reach-" + location.locationName, 0f, 0f, 10, 5000);
		WbAchConditionVehicleTrigger condition = child("ConditionReach", a.transform, Vector3.zero).AddComponent<WbAchConditionVehicleTrigger>();
		condition.location = location;
		a.conditions.Add(condition);
	}

	/// <summary>
	/// A speed trap across the lanes ahead of the three vehicles free from the start, fining above
	/// 30 km/h.
	/// </summary>
	static void speedTrap(Vector3 at)
	{
		GameObject trap = child("SpeedTrap", null, at);
		box(trap, new Vector3(0f, 1.5f, 0f), new Vector3(32f, 3f, 4f), true);
		trap.AddComponent<WbSpeedTrap>().maxSpeed = 30;
	}

	/// <summary>
	/// A vehicle template: body, trigger, four wheels (eight on tracks), camera targets and the
	/// driving components in the "drive" group; a work mode adds an arm with its hydraulic ram and
	/// sound, and on the excavators a digging bucket.
	/// </summary>
	internal static WbVehicle vehicle(string id, WbVehicleType type, int price, string mode, Vector3 start)
	{
		GameObject go = body(id, new Vector3(0f, 1.5f, 0f), new Vector3(2.5f, 2f, 6f), 8000f);

		WbVehicle v = go.AddComponent<WbVehicle>();
		v.vehicleID = id;
		v.vehicleType = type;
		v.unlockedFromStart = price == 0;
		v.vehicleData = data(id, price);
		v.startPosition = start;

		WbVehicleControl control = go.AddComponent<WbVehicleControl>();
		control.functionGroup = WbVehicle.DEFAULT_VEHICLE_MODE;
		control.alwaysUpdate = true;
		control.vehicleTrigger = vehicleTrigger(go, new Vector3(0f, 1.5f, 0f), new Vector3(3f, 3f, 7f));

		WbVehicleVisuals visuals = go.AddComponent<WbVehicleVisuals>();
		visuals.functionGroup = WbVehicle.DEFAULT_VEHICLE_MODE;
		visuals.alwaysUpdate = true;
		visuals.targetLayer = visuals.shadowplaneTargetLayer = 1 | 1 << LayerMask.NameToLayer("StaticSceneObjects") | 1 << LayerMask.NameToLayer("DiggingTerrain");
		Transform[] pivots = new Transform[4];
		WbVehicleWheel[] wheels = new WbVehicleWheel[4];
		string[] corners = { "FL", "FR", "RL", "RR" };
		for (int i = 0; i < 4; i++)
		{
			Vector3 at = new Vector3(i % 2 == 0 ? -1.2f : 1.2f, 0.5f, i < 2 ? 2f : -2f);
			wheels[i] = wheel(go, "Wheel" + corners[i], at);
			pivots[i] = child("Pivot" + corners[i], go.transform, at).transform;
		}
		control.wheelFL = wheels[0]; control.wheelFR = wheels[1]; control.wheelRL = wheels[2]; control.wheelRR = wheels[3];
		visuals.pivotFL = visuals.meshFL = pivots[0]; visuals.pivotFR = visuals.meshFR = pivots[1];
		visuals.pivotRL = visuals.meshRL = pivots[2]; visuals.pivotRR = visuals.meshRR = pivots[3];
		control.antiRollFront = antiRollBar(go, wheels[0].GetComponent<WheelCollider>(), wheels[1].GetComponent<WheelCollider>());
		control.antiRollRear = antiRollBar(go, wheels[2].GetComponent<WheelCollider>(), wheels[3].GetComponent<WheelCollider>());
		if (type == WbVehicleType.TrackDrive)
		{
			// Tracked machines crawl: above 12 km/h either way their drive drops to a tenth.
			control.maxSpeedForward = control.maxSpeedBackward = 12f;
			control.trackWheelMFL = wheel(go, "WheelMFL", new Vector3(-1.2f, 0.5f, 0.7f));
			control.trackWheelMFR = wheel(go, "WheelMFR", new Vector3(1.2f, 0.5f, 0.7f));
			control.trackWheelMRL = wheel(go, "WheelMRL", new Vector3(-1.2f, 0.5f, -0.7f));
			control.trackWheelMRR = wheel(go, "WheelMRR", new Vector3(1.2f, 0.5f, -0.7f));
			visuals.trackDriveLeftRenderer = child("TrackL", go.transform, new Vector3(-1.2f, 0.5f, 0f)).AddComponent<MeshRenderer>();
			visuals.trackDriveRightRenderer = child("TrackR", go.transform, new Vector3(1.2f, 0.5f, 0f)).AddComponent<MeshRenderer>();
			visuals.trackDriveLeftRenderer.sharedMaterial = visuals.trackDriveRightRenderer.sharedMaterial = new Material((Shader)null);
		}
		else if (type == WbVehicleType.Forklift)
		{
			visuals.steeringPivotL = child("SteeringPivotL", go.transform, new Vector3(-1.2f, 0.5f, -2f)).transform;
			visuals.steeringPivotR = child("SteeringPivotR", go.transform, new Vector3(1.2f, 0.5f, -2f)).transform;
		}
		else if (type == WbVehicleType.Roller)
		{
			visuals.confJoint = go.AddComponent<ConfigurableJoint>();
		}

		WbVehicleInput input = go.AddComponent<WbVehicleInput>();
		input.functionGroup = WbVehicle.DEFAULT_VEHICLE_MODE;
		WbVehicleSound sound = go.AddComponent<WbVehicleSound>();
		sound.functionGroup = WbVehicle.DEFAULT_VEHICLE_MODE;
		sound.engineAudio = go.AddComponent<AudioSource>();

		// An orbit view for each mode and a cockpit view for driving.
		foreach (string cameraMode in mode == null ? new string[] { WbVehicle.DEFAULT_VEHICLE_MODE } : new string[] { WbVehicle.DEFAULT_VEHICLE_MODE, mode })
		{
			WbCameraTarget orbit = child("CameraTarget-" + cameraMode, go.transform, new Vector3(0f, 2f, 0f)).AddComponent<WbCameraTarget>();
			orbit.vehicleMode = cameraMode;
			orbit.defaultTargetForVehicleMode = true;
			orbit.cameraName = "cameraOrbit";
		}
		WbCameraTarget cockpit = child("CameraCockpit", go.transform, new Vector3(0f, 2.5f, 1f)).AddComponent<WbCameraTarget>();
		cockpit.cameraType = WbCameraType.StaticCamera;
		cockpit.vehicleMode = WbVehicle.DEFAULT_VEHICLE_MODE;
		cockpit.cameraName = "cameraCockpit";

		// The excavators and the front loader work with an arm; the other kinds' parts are in VehicleParts.
		if (mode != null && (type == WbVehicleType.TrackDrive || mode == "frontLoader"))
		{
			GameObject arm = child("Arm", go.transform, new Vector3(0f, 2.5f, 1.5f));
			rotationLimit(arm, mode, "ArmUp", "W", "ArmDown", "S", new Vector3(-60f, 0f, 0f));
			GameObject ram = child("Ram", go.transform, new Vector3(0f, 1.5f, 1f));
			child("RamSegment", ram.transform, Vector3.zero);
			WbHydraulicComponent hydraulic = ram.AddComponent<WbHydraulicComponent>();
			hydraulic.functionGroup = mode;
			hydraulic.target = arm.transform;
			WbSoundComponent hydraulicSound = arm.AddComponent<WbSoundComponent>();
			hydraulicSound.mainAudioClip = new AudioClip { name = mode + "Hydraulic", length = 2f };
			hydraulicSound.audioLoop = true;
			// The excavators' bucket hangs under the arm with its teeth turned back to the cab:
			// lowering the arm into the ground digs.
			{
				WbDiggingComponent3 bucket = child("Bucket", arm.transform, new Vector3(0f, -3.5f, 2f)).AddComponent<WbDiggingComponent3>();
				bucket.functionGroup = mode;
				bucket.LocalFrontOfShovelOffset = new Vector3(0f, -0.94f, -0.34f);
				bucket.loadLeftRight = bucket.loadFrontBack = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1.5f, -1f));
				bucket.particles = child("DiggingParticles", bucket.transform, Vector3.zero).AddComponent<ParticleSystem>();
			}
		}
		parts(go, v, mode);
		return v;
	}

	/// <summary>
	/// A trailer template: body, trigger, three axles and its control with anti-roll bars.
	/// </summary>
	static WbTrailer trailer(string id, int price, Vector3 start)
	{
		GameObject go = body(id, new Vector3(0f, 1f, 0f), new Vector3(2.5f, 1f, 8f), 4000f);
		WbTrailer t = go.AddComponent<WbTrailer>();
		t.vehicleID = id;
		t.trailerType = WbTrailerType.LowLoader;
		t.vehicleData = data(id, price);
		t.startPosition = start;
		WbTrailerControl control = go.AddComponent<WbTrailerControl>();
		control.functionGroup = WbVehicle.DEFAULT_VEHICLE_MODE;
		WheelCollider[] wheels = new WheelCollider[6];
		for (int i = 0; i < 6; i++) wheels[i] = wheel(go, "Wheel" + (i % 2 == 0 ? "L0" : "R0") + (i / 2 + 1), new Vector3(i % 2 == 0 ? -1.2f : 1.2f, 0.5f, -1.5f * (i / 2))).GetComponent<WheelCollider>();
		control.wheelColL01 = wheels[0]; control.wheelColR01 = wheels[1]; control.wheelColL02 = wheels[2];
		control.wheelColR02 = wheels[3]; control.wheelColL03 = wheels[4]; control.wheelColR03 = wheels[5];
		control.antiRollFront = antiRollBar(go, wheels[0], wheels[1]);
		control.antiRollRear = antiRollBar(go, wheels[4], wheels[5]);
		control.vehicleTrigger = vehicleTrigger(go, new Vector3(0f, 1f, 0f), new Vector3(3f, 2f, 9f));
		trailerParts(go, t);
		return t;
	}

	/// <summary>
	/// The road network with the game's default graph, set before the network wakes: its object
	/// starts inactive.
	/// </summary>
	internal static WbRoadNetwork roadNetwork()
	{
		GameObject roads = new GameObject("RoadNetwork");
		roads.SetActive(false);
		WbRoadNetwork network = roads.AddComponent<WbRoadNetwork>();
		network.graphDefinition = Resources.Load("DefaultRoadNetwork") as TextAsset;
		roads.SetActive(true);
		return network;
	}

	/// <summary>
	/// A template's prefab on the vehicle layer, with its solid box and mass.
	/// </summary>
	static GameObject body(string id, Vector3 center, Vector3 size, float mass)
	{
		GameObject go = StandIn.prefab(id);
		go.layer = LayerMask.NameToLayer("Vehicle");
		box(go, center, size, false);
		go.AddComponent<Rigidbody>().mass = mass;
		return go;
	}

	static WbVehicleData data(string id, int price)
	{
		return new WbVehicleData { vehicleName = id, vehicleNameTech = id + "Tech", vehicleInfo = id + "Info", vehicleRenderingSmall = id, vehicleRenderingBig = id, vehiclePrice = price };
	}

	/// <summary>
	/// The trigger box round a template that finds what it drives into, on the trigger layer.
	/// </summary>
	static BoxCollider vehicleTrigger(GameObject go, Vector3 center, Vector3 size)
	{
		GameObject trigger = child("VehicleTrigger", go.transform, Vector3.zero);
		trigger.layer = LayerMask.NameToLayer("VehicleTrigger");
		return box(trigger, center, size, true);
	}

	static WbVehicleWheel wheel(GameObject vehicle, string name, Vector3 at)
	{
		WbVehicleWheel w = child(name, vehicle.transform, at).AddComponent<WbVehicleWheel>();
		w.GetComponent<WheelCollider>().suspensionDistance = 0.2f;
		return w;
	}

	static WbVehicleAntiRollBar antiRollBar(GameObject vehicle, WheelCollider left, WheelCollider right)
	{
		WbVehicleAntiRollBar bar = vehicle.AddComponent<WbVehicleAntiRollBar>();
		bar.functionGroup = WbVehicle.DEFAULT_VEHICLE_MODE;
		bar.wheelL = left;
		bar.wheelR = right;
		return bar;
	}

	/// <summary>
	/// A named place: the location that tracks the vehicles on it (returned) and the jumpable map
	/// marker with its parking spots.
	/// </summary>
	static WbLocation place(string id, WbMapMarkerType type, Vector3 at, bool freeOfCharge, Transform locations, Transform map)
	{
		GameObject location = child(id, locations, at);
		// The box reaches down to the flat ground from a place set higher up.
		box(location, new Vector3(0f, 2f - at.y / 2f, 0f), new Vector3(160f, 4f + at.y, 36f), true);
		WbLocation l = location.AddComponent<WbLocation>();
		l.locationName = id;
		WbMapMarker marker = child(id, map, at).AddComponent<WbMapMarker>();
		marker.markerId = id;
		marker.markerType = type;
		marker.markerName = "marker" + char.ToUpper(id[0]) + id.Substring(1);
		marker.markerText = marker.markerName + "Text";
		marker.isJumpable = true;
		marker.freeOfCharge = freeOfCharge;
		spots(marker.transform, 5, true);
		return l;
	}

	/// <summary>
	/// Parking spots side by side under a marker; the last one is for trailers when asked.
	/// </summary>
	static void spots(Transform marker, int count, bool trailerSpot)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject spot = child("JumpArea" + i, marker, new Vector3(-20f + 10f * i, 0f, 0f));
			box(spot, new Vector3(0f, 1.5f, 0f), new Vector3(4f, 3f, 8f), true);
			spot.AddComponent<WbTriggerArea>().trailerArea = trailerSpot && i == count - 1;
		}
	}

	static WbGeneratedMissionSettings offer(WbGeneratedMissionType type, WbGeneratedMissionAvailability availability, int minSubmissions, int maxSubmissions)
	{
		return new WbGeneratedMissionSettings { generatedMissionType = type, missionAvailability = availability, minSubmissionCount = minSubmissions, maxSubmissionCount = maxSubmissions, maxRepetition = 2, maxDifficultySum = 4 * maxSubmissions };
	}

	static WbAchievement achievement(GameObject manager, string name, string id, float quantity, float value, int points, int reward)
	{
		WbAchievement a = child(name, manager.transform, Vector3.zero).AddComponent<WbAchievement>();
		a.id = a.restorableObjectId = a.achievementName = id;
		a.title = "achievement-" + id;
		a.unachievedDescription = a.achievedDescription = a.title + "-text";
		a.targetQuantity = quantity;
		a.targetValue = value;
		a.points = points;
		a.reward = reward;
		return a;
	}

	/// <summary>
	/// A flat square grid of n x n vertices, spacing apart, as the digging terrain's default plane.
	/// </summary>
	static Mesh grid(int n, float spacing)
	{
		Vector3[] vertices = new Vector3[n * n];
		List<int> triangles = new List<int>();
		for (int z = 0; z < n; z++)
			for (int x = 0; x < n; x++)
			{
				vertices[z * n + x] = new Vector3(x * spacing, 0f, z * spacing);
				if (x > 0 && z > 0) triangles.AddRange(new int[] { (z - 1) * n + x - 1, z * n + x - 1, z * n + x, (z - 1) * n + x - 1, z * n + x, (z - 1) * n + x });
			}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateNormals();
		return mesh;
	}

	/// <summary>
	/// Digging ground at a place: one tile of n x n vertices a unit apart on the digging layer, its
	/// target the given depth down, under the parent that takes each child for a tile.
	/// </summary>
	static WbDiggingTerrainParent diggingGround(string name, Vector3 at, string id, int n, float depth)
	{
		GameObject ground = new GameObject(name);
		ground.transform.position = at;
		GameObject tile = child(name + "Tile", ground.transform, Vector3.zero);
		tile.layer = LayerMask.NameToLayer("DiggingTerrain");
		tile.AddComponent<MeshFilter>();
		tile.AddComponent<MeshCollider>();
		WbDiggingTerrain terrain = tile.AddComponent<WbDiggingTerrain>();
		terrain.restorableObjectId = id;
		terrain.currentPosition = new float[n * n];
		terrain.setTargetPosition(new float[n * n]);
		for (int i = 0; i < n * n; i++) terrain.setSpecificTargetPosition(i, depth);
		WbDiggingTerrainParent parent = ground.AddComponent<WbDiggingTerrainParent>();
		parent.defaultPlane = grid(n, 1f);
		return parent;
	}

	internal static GameObject child(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	static BoxCollider box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.center = center;
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}
}
