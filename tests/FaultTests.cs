using UnityEngine;
using Xunit;
using static Frames;

/// <summary>Faults seen in use and mended: a new player's greeting (both its tutorials counted), the tablet tutorial's loading screen (its step ended, a reload during it), a vehicle tutorial's start window read long, the dumper tutorial's site, restarting and skipping a task (its start window read long), a later task skipped, a second contract at one site, a contract's second vehicle delivered to its site, the level bar, the touch controls and contract titles after a reload, a contract reloaded during its task's start window, a contract unlocked by a donation, the builder map's locked district, tilt steering on Android, the HUD's gauges with nothing to show, the map's markers.</summary>
public class FaultTests : ErrorsFail
{
	[Fact]
	public void newPlayerIsGreetedByTheFirstTutorialAndThenPlaysFree()
	{
		fresh();
		create(start(), "Bob");
		choose();
		Assert.Equal("tutorial00-Start", WbMissionGenerator.instance.currentMission.restorableObjectId);
		Assert.Equal("Hello Bob, I am Hape.", find<WbUIDialogueWindow>().labelDialogueText.GetComponent<UILabel>().text);

		greeted();
		Assert.Null(WbMissionGenerator.instance.currentMission);
		Assert.Contains("tutorial00b-Menu", WbPlayerManager.getTutorialsPlayed());
		Assert.False(WbAdministration.gamePaused);
		// Both tutorials count for "Top student".
		Assert.Equal(2f, WbAchievementManager.instance.achievements.Find(a => a.id == "tutorial-finished").currentquantity);
	}

	[Fact]
	public void tabletOpenedInTheTabletTutorialEndsItsStepWithoutTheLoadingScreensTimeOut()
	{
		fresh();
		create(start(), "Bob");
		choose();
		answered();
		click("buttonTablet");
		// Twelve seconds: the step ended behind the loading screen, the next one lowers it, closes the tablet and tells of it.
		run(240, 0.05f);
		Assert.False(WbLoadingScreen.isActive());
		Assert.False(WbGUIManager.instance.isTabletActive());
		Assert.Equal("Here you find contracts, vehicles and the map.", find<WbUIPopupWindow>().labelText.GetComponent<UILabel>().text);
	}

	[Fact]
	public void profileReloadedInTheTabletTutorialLowersTheLoadingScreenForTheKeysAndTheTabletWithoutTheTimeOut()
	{
		fresh();
		create(start(), "Bob");
		choose();
		answered();
		until(() => !WbLoadingScreen.isActive());
		startAgain();
		choose();
		// The restarted step lowers the loading screen; the truck drives and Tab opens the tablet, and twelve seconds pass.
		until(() => !WbLoadingScreen.isActive());
		hold(KeyCode.UpArrow, 20);
		Assert.True(WbVehicleManager.instance.currentVehicle.getVehicleSpeed() > 0f);
		hold(KeyCode.Tab, 1);
		Assert.True(WbGUIManager.instance.isTabletActive());
		run(240, 0.05f);
	}

	[Fact]
	public void dumperTutorialsStartWindowReadForTwelveSecondsKeepsTheLoadingScreenDownAndTheTutorialEndsAtTheFirstSite()
	{
		play();
		WbMissionGenerator.instance.startMission(WbMissionGenerator.instance.tutorialData["tutorial01a-Deposittipper"]);
		run(40, 0.05f);
		WbMission mission = WbMissionGenerator.instance.currentMission;
		// A new profile sits in the little flatbed; getting into the dumper ends the first step, whose end raised the loading screen.
		Assert.Equal("littleFlatbedTruck_IOS", WbVehicleManager.instance.currentVehicle.vehicleID);
		pick("depositTipper_IOS");
		run(240, 0.05f);
		Assert.NotNull(find<WbUIMissionStartWindow>());
		Assert.False(WbLoadingScreen.isActive());
		closeStartWindow();
		until(() => !WbLoadingScreen.isActive());
		WbVehicleManager.instance.currentVehicle.setVehicle(WbConstructionSite.constructionSites["site01"].transform.position, Quaternion.identity);
		run(20, 0.05f);
		Assert.Equal(WbMissionState.Done, mission.state);
	}

	/// <summary>The running contract's task row (default the first) clicked (skip or restart) and confirmed; the tablet closes and the task's start window shows.</summary>
	static void task(WbGeneratedMission offer, bool restart, int index = 0)
	{
		WbUITaskInfo row = openContract(offer).taskParent.GetComponentsInChildren<WbUITaskInfo>()[index];
		click((restart ? row.buttonRestartTask : row.buttonSkipTask).gameObject);
		click(find<WbUIConfirmWindow>().wbButtonAccept.getListenerGO());
		run(40, 0.05f);
	}

	[Fact]
	public void taskRestartedOrSkippedOpensItsStartWindowWhichClosesIntoTheTask()
	{
		play();
		WbGeneratedMission offer = WbMissionGenerator.instance.getGeneratedMissions().Find(g => g.submissionIndicies.Count == 2);
		WbMission mission = accept(offer);

		foreach (bool restart in new[] { true, false })
		{
			task(offer, restart);
			// The start window read for twelve seconds: the task's end raised the loading screen, the task lowers it; the window's close raises and lowers its own.
			run(240, 0.05f);
			closeStartWindow();
			until(() => !WbLoadingScreen.isActive());
			// The window is gone, the game runs on, and the task (the first again, or the second) is under way past its start window.
			Assert.Null(find<WbUIMissionStartWindow>());
			Assert.False(WbAdministration.gamePaused);
			WbSubMission current = mission.subMissions[mission.currentSubMissionIndex];
			Assert.Equal(restart ? WbMissionState.Active : WbMissionState.Aborted, mission.subMissions.Find(s => s.state != WbMissionState.NotChoosen).state);
			Assert.False(WbLoadingScreen.isActive());
			Assert.True(current.conditions[0].actions.Find(a => a is WbActionStartWindow).doAction());
		}
	}

	[Fact]
	public void laterTaskSkippedSticksWithoutTheLoadingScreensTimeOut()
	{
		play();
		WbMission mission = accept(WbMissionGenerator.instance.getGeneratedMissions().Find(g => g.submissionIndicies.Count == 2));
		// The second task skipped while the first runs; twelve seconds pass, then the first is skipped: the contract ends.
		task(mission.generatedMission, false, 1);
		run(240, 0.05f);
		Assert.False(WbLoadingScreen.isActive());
		task(mission.generatedMission, false);
		Assert.Equal(WbMissionState.Done, mission.state);
	}

	[Fact]
	public void secondContractAtASiteGetsTheSitesMarkerWithItsParkingSpots()
	{
		play();
		WbMissionGenerator generator = WbMissionGenerator.instance;
		WbGeneratedMission offer = generator.getGeneratedMissions().Find(g => g.missionType == WbGeneratedMissionType.ShortMission);
		WbConstructionSite site = accept(offer).connectedSite;
		offer.mission.finishMission(true);
		run(40, 0.05f);
		click(find<WbUIMissionResultsWindow>().closeButton.gameObject);
		run(40, 0.05f);

		// A contract for the only site of that type, from offers drawn anew till one is there.
		WbGeneratedMission next = null;
		for (int i = 0; i < 20 && (next = generator.getGeneratedMissions().Find(g => g.missionType == WbGeneratedMissionType.ShortMission && g.missionData.siteType == site.type)) == null; i++) generator.generateMissions(false, false);
		click(openContract(next).buttonAcceptContract.gameObject);
		run(20, 0.05f);
		WbMission second = generator.currentMission;
		Assert.Same(site, second.connectedSite);
		Assert.Equal(site.mapMarkerObject.transform.position, second.currentMarker.transform.position);
		Assert.Same(second.currentMarker, WbMapManager.instance.getMapMarker(second.restorableObjectId));
		Assert.NotNull(second.currentMarker.getJumpLocation("truck"));
	}

	[Fact]
	public void contractsSecondTasksVehicleIsDeliveredToTheSiteWhereTheFirstTasksVehicleIsParked()
	{
		play();
		WbMission mission = accept(WbMissionGenerator.instance.getGeneratedMissions().Find(g => g.submissionIndicies.Count == 2));
		// The mini excavator at the site ends the first task, whose end parks it on a spot of the site's marker.
		pick("miniExcavator_IOS").setVehicle(mission.connectedSite.transform.position, Quaternion.identity);
		until(() => find<WbUIMissionStartWindow>() != null);
		closeStartWindow();
		until(() => !WbLoadingScreen.isActive());
		// The flatbed delivered by the site's marker, as its map window's accepted jump does.
		WbVehicle flatbed = pick("littleFlatbedTruck_IOS");
		WbMapManager.instance.jumpToMarker(mission.currentMarker);
		until(() => !WbLoadingScreen.isActive());
		Assert.Equal(mission.currentMarker.transform.position.z, flatbed.transform.position.z, 1);
	}

	[Fact]
	public void levelBarOnTheHomeScreenShowsTheShareOfTheWayToTheNextLevel()
	{
		play();
		// Level 1 from 25,000 points, level 2 from 200,000: 112,500 is half way.
		WbPlayerManager.addPlayerPoints(112500 - WbPlayerManager.getPlayerPoints());
		tablet();
		Assert.Equal(1, WbPlayerManager.getPlayerLevel());
		Assert.Equal(Mathf.Lerp(0.07f, 1f, 0.5f), ((WbHomeScreen)WbUITabletController.getScreen(WbScreenType.Home)).sliderPlayerLevelProgress.sliderValue, 3);
	}

	[Fact]
	public void reloadedProfileOnTheDesktopShowsNoTouchControlsAndItsContractsTitledAsBefore()
	{
		play();
		// Hero and industry contracts have no family name.
		string titles = string.Join("|", WbMissionGenerator.instance.getGeneratedMissions().ConvertAll(g => g.getGeneratedMissionHeadline()));
		startAgain();
		choose();
		Assert.False(WbGUIManager.instance.acceleratingButton.gameObject.activeSelf);
		Assert.False(WbGUIManager.instance.steeringSlider.gameObject.activeSelf);
		Assert.Equal(titles, string.Join("|", WbMissionGenerator.instance.getGeneratedMissions().ConvertAll(g => g.getGeneratedMissionHeadline())));
		Assert.DoesNotContain(null, WbMissionGenerator.instance.usedFamilyNames);
	}

	[Fact]
	public void contractReloadedDuringItsStartWindowGoesOnWhenTheWindowReopenedFromTheMissionInfoCloses()
	{
		play();
		WbGeneratedMission offer = WbMissionGenerator.instance.getGeneratedMissions().Find(g => g.submissionIndicies.Count == 2);
		click(openContract(offer).buttonAcceptContract.gameObject);
		run(20, 0.05f);
		// Quit with the task's start window open; the next start shows it only from the mission info.
		startAgain();
		choose();
		click("buttonShowMissionInfo");
		closeStartWindow();
		until(() => !WbLoadingScreen.isActive());
		WbMission mission = WbMissionGenerator.instance.currentMission;
		Assert.True(mission.subMissions[mission.currentSubMissionIndex].conditions[0].actions.Find(a => a is WbActionStartWindow).doAction());
	}

	[Fact]
	public void lockedHeroContractUnlockedByADonationCostsItsPriceAndOpens()
	{
		play();
		// The locked hero offer: the next level's hero contract, needing only the start's vehicles.
		WbGeneratedMission offer = WbMissionGenerator.instance.getGeneratedMissions().Find(g => g.missionAvailabilty == WbGeneratedMissionAvailability.Locked && g.missionType == WbGeneratedMissionType.HeroMission);
		int money = WbPlayerManager.getPlayerMoney();
		openContract(offer);
		click("wbButtonUnlockMission");
		click(find<WbUIConfirmWindow>().wbButtonAccept.getListenerGO());
		run(2, 0.05f);
		Assert.Equal(money - offer.missionData.getUnlockCost(), WbPlayerManager.getPlayerMoney());
		// The same card, clicked again in the redrawn list, opens its details.
		Transform cards = ((WbContractSelectionScreen)WbUITabletController.getScreen(WbScreenType.ContractSelection)).selectionGridAnchor.transform;
		click(cards.GetChild(WbMissionGenerator.instance.getGeneratedMissions().IndexOf(offer)).GetComponent<WbUIContractInfo>().buttonContractDetails.gameObject);
		run(2, 0.05f);
		Assert.True(WbUITabletController.getScreen(WbScreenType.ContractDetails).gameObject.activeSelf);
	}

	[Fact]
	public void lockedDistrictOnTheBuilderMapShowsNoSiteCardsAndBackLeavesNoUnlockPanel()
	{
		play();
		tablet();
		WbUITabletController.openScreen(WbScreenType.BuilderMissionMap);
		run(2, 0.05f);
		WbBuilderMissionMapScreen map = find<WbBuilderMissionMapScreen>();
		// Old town's site cards shown, then the locked Riverside.
		foreach (string name in new[] { "buttonDistrict00", "buttonTopBarBack", "buttonDistrict02" }) click(name);
		Assert.Empty(map.GetComponentsInChildren<WbUIConstructionSiteInfo>());
		click("buttonTopBarBack");
		Assert.False(map.groupUnlockMapDistrict.activeInHierarchy);
	}

	[Fact]
	public void deviceTiltedRightOnAndroidSteersTheTruckRightAndWithHorizontalTiltRollsTheView()
	{
		play(RuntimePlatform.Android);
		WbVehicle truck = WbVehicleManager.instance.currentVehicle;
		// Tilt steering is on by default; a quarter g at the default sensitivity 0.5 is half lock.
		Input.acceleration = new Vector3(0.25f, 0f, -0.95f);
		hold(KeyCode.UpArrow, 20);
		Assert.Equal(0.5f, truck.vehicleControl.steerInput, 3);
		Assert.InRange(truck.transform.eulerAngles.y, 5f, 180f);
		Transform view = WbCameraManager.instance.activeCamera.transform;
		Assert.Equal(0f, view.eulerAngles.z, 1);
		// Horizontal tilt switched on in the options: the view rolls a quarter g to -22.5 degrees, and back level lying flat.
		tablet(home => home.wbButtonOptions);
		click("horizontalTiltCheckbox");
		closeTablet();
		run(100, 0.05f);
		Assert.Equal(337.5f, view.eulerAngles.z, 0);
		Input.acceleration = new Vector3(0f, 0f, -1f);
		run(100, 0.05f);
		Assert.InRange((view.eulerAngles.z + 180f) % 360f, 179.5f, 180.5f);
	}

	[Fact]
	public void hudShowsNoMissionProgressBarAndTheLittleFlatbedNoFillGauge()
	{
		play();
		Assert.False(WbGUIManager.instance.playerInfoBox.sliderMissionProgress.gameObject.activeSelf);
		Assert.False(WbGUIManager.instance.vehicleInfoBox.sliderFillState.gameObject.activeSelf);
		pick("miniExcavator_IOS");
		Assert.True(WbGUIManager.instance.vehicleInfoBox.sliderFillState.gameObject.activeSelf);
	}

	[Fact]
	public void mapsMarkersStandApartAndThePlayersIconsFollowADelivery()
	{
		play();
		WbUIMinimap minimap = WbGUIManager.instance.minimap;
		click("buttonShowMinimap");
		tablet(home => home.wbButtonMap);
		WbMapScreen map = (WbMapScreen)WbUITabletController.getScreen(WbScreenType.Map);
		WbUIMarkerButton homebase = null, trader = null;
		foreach (WbUIMarkerButton b in map.activeMarkerList.Values)
			if (b.mapMarker.markerType == WbMapMarkerType.Homebase) homebase = b; else trader = b;
		// The trader stands 244 m east and 124 m south of the homebase.
		Vector3 apart = trader.transform.localPosition - homebase.transform.localPosition;
		Assert.Equal(244f / -124f, apart.x / apart.y, 2);
		Assert.True(Vector3.Distance(map.spritePlayerLocation.transform.localPosition, trader.transform.localPosition) > 100f);

		// The flatbed delivered to the trader parks 20 m west of its marker: 20 units on the minimap, a unit a metre.
		click(trader.button.gameObject);
		click(map.markerInfoWindow.jumpButton.gameObject);
		click(find<WbUIConfirmWindow>().wbButtonAccept.getListenerGO());
		run(40, 0.05f);
		Assert.Equal(20f, minimap.spriteMaterialsTrader.localPosition.x - minimap.spritePlayerLocation.localPosition.x, 1);
		tablet(home => home.wbButtonMap);
		Assert.InRange(Vector3.Distance(map.spritePlayerLocation.transform.localPosition, trader.transform.localPosition), 1f, 15f);
	}
}
