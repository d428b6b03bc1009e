using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Frames;

/// <summary>Jobs of the started game, through the start's scene builders and the player's keys and clicks: digging,
/// traffic taking turns at the crossing and stopping before a vehicle, sound at the options' volume, an achievement earned and kept, a mixer loaded in the concrete loader's bay, the rating window after the play time and a success.</summary>
public class JobTests : ErrorsFail
{
	[Fact]
	public void excavatorArmLoweredIntoTheGroundDigsAndFillsTheBucket()
	{
		play();
		WbVehicle excavator = work("miniExcavator_IOS");
		Assert.Equal("miniExcavator", excavator.getCurrentComponentGroupName());
		// The arm raised (W) out of the digging ground in front, then lowered (S) into it.
		hold(KeyCode.W, 25);
		float before = excavator.getFillState();
		hold(KeyCode.S, 25);

		WbDiggingTerrainParent ground = find<WbDiggingTerrainParent>();
		float dug = 0f;
		foreach (WbDiggingVertex v in ground.vertices)
		{
			// The border stays; inside, the ground sinks no deeper than its target of -2.
			if (v.isOnBorder) Assert.Equal(0f, v.worldPosition.y);
			else Assert.InRange(v.worldPosition.y, -2f, 0f);
			dug -= v.worldPosition.y;
		}
		Assert.True(excavator.getFillState() > before + 0.3f);
		// The bucket holds what the ground lost, 0.4 (loadSlowDown) a unit of height; the HUD's gauge and the tile's mesh show it.
		Assert.Equal(0.4f * dug, excavator.getFillState(), 3);
		Assert.Equal(Mathf.Lerp(0.11f, 1f, excavator.getFillState()), WbGUIManager.instance.vehicleInfoBox.sliderFillState.sliderValue, 3);
		Assert.Equal(ground.vertices.Min(v => v.worldPosition.y), ground.children[0].GetComponent<MeshFilter>().mesh.vertices.Min(p => p.y), 3);
	}

	[Fact]
	public void carsSpawnOnceTheGameHasStartedDriveAlongTheRoadsAndLeaveWhereTheyEnd()
	{
		play();
		// Cars come soon after the start and speed up to their top speed of 4.
		WbCarController car = null;
		until(() => (car = WbCarSpawner.instance.spawnedCars.Select(c => c.GetComponent<WbCarController>()).FirstOrDefault(c => c != null && c.currentSpeed >= c.maxSpeed)) != null);
		WbRoadNetwork.Edge edge = car.currentEdge;
		float progress = car.edgeProgress, along = Vector3.Distance(edge.originPos, car.transform.position);

		// A second at its top speed: 4 further along its edge, on the road between the edge's ends.
		run(20, 0.05f);
		Assert.Same(edge, car.currentEdge);
		Assert.Equal(progress + 4f, car.edgeProgress, 2);
		Vector3 at = car.transform.position;
		Assert.Equal(edge.length, Vector3.Distance(edge.originPos, at) + Vector3.Distance(at, edge.targetPos), 2);
		Assert.True(Vector3.Distance(edge.originPos, at) > along + 3f);

		// It drives its road and leaves at its end; new cars keep coming.
		run(900, 0.1f);
		Assert.True(car == null);
		Assert.True(WbCarSpawner.instance.spawnedCars.Count > 2);
	}

	[Fact]
	public void carsOfTheRoadsThatCrossTakeTurnsAtTheCrossingAndNoneWaitsForGood()
	{
		play();
		// Five minutes of traffic: a car on an edge of the crossing never meets one on an edge it crosses, and a car
		// stopped for its turn or behind the car ahead drives on within a minute and a half.
		HashSet<int> across = new HashSet<int>();
		Dictionary<GameObject, int> stopped = new Dictionary<GameObject, int>();
		for (int i = 0; i < 3000; i++)
		{
			run(1, 0.1f);
			List<WbCarController> cars = WbCarSpawner.instance.spawnedCars.Select(c => c.GetComponent<WbCarController>()).Where(c => c != null && c.currentEdge != null).ToList();
			foreach (WbCarController car in cars)
			{
				if (car.currentEdge.onCrossing == 1) across.Add(car.currentEdge.id);
				Assert.DoesNotContain(cars, other => car.currentEdge.CrossingEdgeIDList.Contains(other.currentEdge.id));
				stopped[car.gameObject] = car.currentSpeed == 0f ? stopped.GetValueOrDefault(car.gameObject) + 1 : 0;
				Assert.True(stopped[car.gameObject] < 900);
			}
		}
		// Cars of all three roads went across.
		Assert.Equal(3, across.Count);
	}

	[Fact]
	public void carStopsBeforeAVehicleStandingOnItsLane()
	{
		play();
		// The truck set on the westbound road; a car coming from the east stops short of its body and waits there.
		WbVehicle truck = WbVehicleManager.instance.currentVehicle;
		truck.setVehicle(new Vector3(-70f, 0f, -320f), Quaternion.identity);
		Func<WbCarController> stopped = () => WbCarSpawner.instance.spawnedCars.Select(c => c.GetComponent<WbCarController>()).FirstOrDefault(c => c != null && c.transform.position.x > -70f && c.transform.position.x < -60f && Mathf.Abs(c.transform.position.z + 320f) < 1f && c.currentSpeed < 0.01f);
		for (int i = 0; i < 2400 && stopped() == null; i++) run(1, 0.05f);
		WbCarController car = stopped();
		run(40, 0.05f);
		Assert.True(car.currentSpeed < 0.01f && car.transform.position.x > truck.collider.bounds.max.x + 1f);
	}

	[Fact]
	public void soundPlaysAtTheVolumeSetInTheOptionsWhichTheNextStartKeeps()
	{
		play();
		tablet(home => home.wbButtonOptions);
		find<WbOptionsScreen>().soundVolumeSlider.sliderValue = 0.5f;
		closeTablet();

		// The mini excavator's arm sounds its hydraulics at half volume while its key is held; let go, the sound is gone.
		work("miniExcavator_IOS");
		Input.setKey(KeyCode.W, true);
		run(3, 0.05f);
		AudioSource hydraulic = Array.Find(WbAudioManager.instance.GetComponentsInChildren<AudioSource>(), a => a.name == "miniExcavatorHydraulic");
		Assert.True(hydraulic.isPlaying);
		Assert.Equal(0.5f, hydraulic.volume);
		Input.setKey(KeyCode.W, false);
		run(2, 0.05f);
		Assert.True(hydraulic == null);

		startAgain();
		Assert.Equal(0.5f, WbGUIManager.getSoundVolume());
	}

	[Fact]
	public void buyingAVehicleCompletesItsAchievementWhichPaysOnceAndIsKept()
	{
		play();
		int money = WbPlayerManager.getPlayerMoney(), points = WbPlayerManager.getPlayerPoints();
		// The forklift (40 000) bought on the tablet's vehicle pages, and the purchase confirmed.
		tablet(home => home.wbButtonVehicles);
		foreach (WbUIVehicleVisualization entry in UnityEngine.Object.FindObjectsOfType(typeof(WbUIVehicleVisualization)))
			if (entry.spriteVehicle.spriteName == "forklift_IOS") click(entry.wbButtonSelectVehicle.getListenerGO());
		run(2, 0.05f);
		click(find<WbVehicleDetailsScreen>().buttonBuyVehicle.gameObject);
		run(2, 0.05f);
		click(find<WbUIConfirmWindow>().wbButtonAccept.getListenerGO());
		run(2, 0.05f);

		// "First vehicle" is done: its 10 points and its reward of 10 000 (earning points of its own) are paid and its window shows.
		Assert.True(WbAchievementManager.instance.achievements[0].completed);
		Assert.Equal(money - 40000 + 10000, WbPlayerManager.getPlayerMoney());
		Assert.Equal(points + 10 + 10000, WbPlayerManager.getPlayerPoints());
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(WbUIAchievementWindow)));

		// Started again, the profile plays on.
		startAgain();
		choose();
		Assert.True(WbAchievementManager.instance.achievements[0].completed);
		Assert.Equal(money - 30000, WbPlayerManager.getPlayerMoney());
	}

	[Fact]
	public void speedTrapFinesAPassAboveItsLimitOnly()
	{
		play();
		int money = WbPlayerManager.getPlayerMoney();
		// The little flatbed through the trap 40 ahead in short bursts, below 30 km/h: no fine.
		for (int i = 0; i < 5; i++) { hold(KeyCode.UpArrow, 10); run(20, 0.05f); }
		Assert.True(WbVehicleManager.instance.currentVehicle.transform.position.z > 45f);
		Assert.Equal(money, WbPlayerManager.getPlayerMoney());

		// The dumper two lanes beside it at full speed: fined 50.
		hold(KeyCode.Space, 40);
		pick("depositTipper_IOS");
		hold(KeyCode.UpArrow, 100);
		Assert.Equal(money - 50, WbPlayerManager.getPlayerMoney());
	}

	[Fact]
	public void drivenToTheMaterialsTraderTheOrbitCameraFollowsAndTheAchievementIsMet()
	{
		play();
		WbVehicle truck = WbVehicleManager.instance.currentVehicle;
		Transform view = WbCameraManager.instance.activeCamera.transform;
		WbAchievement trader = WbAchievementManager.instance.achievements.Find(a => a.id == "reach-materialsTrader");
		int money = WbPlayerManager.getPlayerMoney();
		// Off, a turn to the right, then on towards the trader south-east.
		hold(KeyCode.UpArrow, 20);
		hold(KeyCode.RightArrow, 30);
		hold(KeyCode.UpArrow, 60);
		// The orbit view looks the way the truck drives, from close behind it.
		Assert.InRange(view.eulerAngles.y, truck.transform.eulerAngles.y - 2f, truck.transform.eulerAngles.y + 2f);
		Assert.InRange(Vector3.Distance(view.position, truck.transform.position), 5f, 15f);
		Assert.False(trader.completed);
		hold(KeyCode.UpArrow, 450);
		Assert.True(trader.completed);
		Assert.Equal(money + 5000, WbPlayerManager.getPlayerMoney());
	}

	[Fact]
	public void soundsAndMusicPlayPauseWithTheTabletAndTheMusicMovesOnToTheNextClip()
	{
		play();
		AudioSource music = WbMusicPlayer.instance.GetComponent<AudioSource>();
		AudioSource engine = WbVehicleManager.instance.currentVehicle.GetComponent<WbVehicleSound>().engineAudio;
		WbAudioManager.registerAmbientSound(Vector3.zero, 30f);
		AudioSource ambient = Array.Find(WbAudioManager.instance.GetComponentsInChildren<AudioSource>(), a => a.clip.name == "constructionSiteAmbient");
		WbPlayerManager.addPlayerMoney(100);
		run(1, 0.05f);
		Assert.True(Array.Exists(WbAudioManager.instance.GetComponentsInChildren<AudioSource>(), a => a.clip.name == "cash" && a.isPlaying));
		Assert.True(music.isPlaying && engine.isPlaying && ambient.isPlaying);

		// The tablet pauses the game and its sounds; closed, they play on.
		tablet();
		Assert.False(engine.isPlaying || ambient.isPlaying);
		closeTablet();
		Assert.True(engine.isPlaying && ambient.isPlaying);

		// A second before a clip ends the next one of the library starts.
		AudioClip[] library = WbMusicPlayer.instance.mobileMusicLibrary.library;
		AudioClip clip = music.clip;
		for (int i = 0; i < 60 && music.clip == clip; i++) run(1, 0.05f);
		Assert.Same(library[(Array.IndexOf(library, clip) + 1) % library.Length], music.clip);
		run(1, 0.05f);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void cockpitViewSitsInTheCabAndTheTutorialsCameraFlightMoves()
	{
		play();
		WbCamera view = WbCameraManager.instance.activeCamera;
		hold(KeyCode.C, 1);
		Assert.Equal(WbCameraType.StaticCamera, view.cameraType);
		Assert.Equal(view.target.position, view.transform.position);

		// The first tutorial's flight, from 0/30/-40 to 40/20/0 at speed 0.5: under way after half a second, then on to its end.
		WbActionCameraMovement flight = new GameObject("flight").AddComponent<WbActionCameraMovement>();
		flight.startPosition = new Vector3(0f, 30f, -40f);
		flight.endPosition = new Vector3(40f, 20f, 0f);
		flight.startBezier = new Vector3(20f, 30f, -40f);
		flight.endBezier = new Vector3(40f, 25f, -20f);
		flight.speed = 0.5f;
		flight.initAction();
		for (int i = 0; i < 10; i++) { flight.doAction(); run(1, 0.05f); }
		Assert.True(Vector3.Distance(flight.startPosition, view.transform.position) > 10f);
		for (int i = 0; i < 100 && !flight.doAction(); i++) run(1, 0.05f);
		Assert.True(Vector3.Distance(flight.endPosition, view.transform.position) < 5f);
	}

	[Fact]
	public void mixerDrivenSlowlyIntoTheBayIsSetUnderTheLoaderAndFilledAndTheLoaderStopsWhenItLeaves()
	{
		play();
		// The mixer, bought behind the purchase gate, set north of the concrete loader's bay, facing it.
		WbVehicleManager.purchaseVehicle("concreteMixer_IOS");
		WbVehicle mixer = pick("concreteMixer_IOS");
		WbConcreteLoader loader = find<WbConcreteLoader>();
		mixer.setVehicle(new Vector3(40f, 0f, -12f), Quaternion.Euler(0f, 180f, 0f));
		// Rolling in after a run-up it is told to slow down; braked (Space), the loading screen comes and the loader turns on.
		hold(KeyCode.UpArrow, 12);
		until(() => find<WbUIMessageWindow>() != null);
		Assert.Equal("slowDownToLoadVehicle", find<WbUIMessageWindow>().infoTextData.text);
		Assert.False(loader.enabled);
		hold(KeyCode.Space, 10);
		Assert.True(WbLoadingScreen.isActive() && loader.enabled);
		// Behind the screen it is set with its fill trigger under the loader, which fills it in 10 seconds.
		run(220, 0.05f);
		Vector3 fill = mixer.GetComponentInChildren<WbVehicleFillTrigger>().transform.position;
		Assert.Equal(loader.transform.position.x, fill.x, 2);
		Assert.Equal(loader.transform.position.z, fill.z, 2);
		Assert.Equal(1f, mixer.getFillState());
		Assert.Equal("vehicleFilled", find<WbUIMessageWindow>().infoTextData.text);
		// Driven out of the bay, the loader is off again.
		hold(KeyCode.UpArrow, 30);
		Assert.False(loader.enabled);
	}

	[Fact]
	public void ratingWindowAsksAfterThePlayTimeOnceASuccessFollows()
	{
		play();
		// The reminder waits a minute of play here instead of its hour.
		WbReviewReminder.instance.showReminderAfter = 60;
		run(1300, 0.05f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(WbUIRatingWindow)));

		// A mission finished successfully, as WbMission reports it; ten seconds of play later the window asks.
		WbEventManager.fireEvent("missionFinishedSucessfully", new WbEventParameter());
		run(260, 0.05f);
		WbUIRatingWindow window = (WbUIRatingWindow)Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(WbUIRatingWindow)));
		Assert.True(WbAdministration.gamePaused);

		// "Later" closes it; a success asks again only after another minute of play.
		click(window.buttonRateLater.gameObject);
		WbEventManager.fireEvent("missionFinishedSucessfully", new WbEventParameter());
		run(1300, 0.05f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(WbUIRatingWindow)));
		WbEventManager.fireEvent("missionFinishedSucessfully", new WbEventParameter());
		run(260, 0.05f);
		window = (WbUIRatingWindow)Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(WbUIRatingWindow)));

		// "Never" closes it for good.
		click(window.buttonRateNever.gameObject);
		run(2, 0.05f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(WbUIRatingWindow)));
		Assert.False(WbAdministration.gamePaused);
		Assert.True(WbReviewReminder.instance.noReminder);
	}
}
