using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

/// <summary>Missions read from the mission XML: loading, start condition, conditions, sub-missions and payout.</summary>
public class MissionTests
{
	/// <summary>A child object carrying a T, as the scene hangs the parts under their manager.</summary>
	static T add<T>(Component parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	/// <summary>The managers a mission reads, wired as the scene wires them, on one inactive object activated at the end.</summary>
	static WbMissionGenerator scene()
	{
		GameObject go = new GameObject("Managers");
		go.SetActive(false);
		WbAdministration administration = go.AddComponent<WbAdministration>();
		go.AddComponent<WbEventManager>();
		go.AddComponent<WbInputManager>().inputGroups = new WbInputGroup[0];
		go.AddComponent<WbAudioManager>();
		go.AddComponent<WbPlayerManager>();
		go.AddComponent<WbMapManager>();
		WbVehicleManager vehicles = go.AddComponent<WbVehicleManager>();
		vehicles.vehicles = new WbVehicle[0];
		vehicles.trailers = new WbTrailer[0];
		WbLoadingScreen loading = go.AddComponent<WbLoadingScreen>();
		loading.loadingScreenPanel = add<WbUILoadingScreen>(go.transform, "LoadingScreen");
		loading.loadingScreenPanel.blackBG = add<UISprite>(loading.loadingScreenPanel, "Black");
		WbGUIManager gui = go.AddComponent<WbGUIManager>();
		gui.startScreen = add<WbUIStartScreen>(go.transform, "StartScreen");
		gui.hudPanel = add<UIPanel>(go.transform, "HUD");
		gui.tabletPanel = add<UIPanel>(go.transform, "Tablet");
		gui.playerInfoBox = add<WbUIPlayerInfoBox>(gui.hudPanel, "PlayerInfo");
		gui.playerInfoBox.buttonShowMissionInfo = add<UIButton>(gui.playerInfoBox, "MissionInfo");
		gui.playerInfoBox.moneyLabel = add<UILabel>(gui.playerInfoBox, "Money").gameObject.AddComponent<WbUILabel>();
		gui.playerInfoBox.moneyChangeLabel = add<UILabel>(gui.playerInfoBox, "MoneyChange").gameObject.AddComponent<WbUILabel>();
		gui.vehicleQuickSelection = add<WbUIVehicleQuickSelection>(go.transform, "VehicleSelection");
		gui.vehicleQuickSelection.vehicleMenu = new GameObject("VehicleMenu");
		gui.vehicleQuickSelection.vehicleMenu.SetActive(false);
		gui.buttonShowTablet = add<UIButton>(gui.hudPanel, "ButtonTablet");
		gui.buttonShowTablet.gameObject.AddComponent<BoxCollider>();
		go.AddComponent<WbConditionGUIHelper>().buttons.Add(new WbConditionGUIButton { id = "buttonTablet", button = gui.buttonShowTablet.gameObject });
		WbUIExplanationWindow explanation = add<WbUIExplanationWindow>(go.transform, "Explanation");
		explanation.labelHeader = add<UILabel>(explanation, "Header").gameObject.AddComponent<WbUILabel>();
		explanation.labelText = add<UILabel>(explanation, "Text").gameObject.AddComponent<WbUILabel>();
		explanation.closeButton = add<UIButton>(explanation, "Close");
		explanation.backgroundBlur = add<UISprite>(explanation, "Blur");
		explanation.spriteHape = add<UISprite>(explanation, "Hape");
		explanation.groupWindow = new GameObject("Group");
		explanation.gameObject.SetActive(false);
		go.AddComponent<WbDialogueManager>().explanationWindow = explanation;
		WbMissionGenerator generator = go.AddComponent<WbMissionGenerator>();
		generator.playerLevelMissions.Add(new WbPlayerLevelMissions { GeneratedMissionSettings = new List<WbGeneratedMissionSettings>() });
		go.SetActive(true);
		// The administration woke (settings, paused); its start-up that loads the terrain scene is not played.
		administration.enabled = false;
		WbTextManager.loadTexts();
		WbProfileManager.loadProfiles();
		vehicles.init();
		return generator;
	}

	[Fact]
	public void everyMissionFileLoadsWithItsTypeAndPriorityNames()
	{
		Frames.fresh();
		WbMissionGenerator generator = scene();
		generator.init();

		Assert.Equal(12, generator.missionData.Count);
		Assert.Equal(24, generator.eventData.Count);
		Assert.Equal(5, generator.heroMissionData.Count);
		Assert.Equal(16, generator.tutorialData.Count);
		Assert.Equal(9, generator.builderMissionData.Count);
		Assert.Equal(WbMissionType.Construction, generator.missionData["mission11"].missionType);
		Assert.Equal(WbMissionType.Event, generator.eventData["event20-container01"].missionType);
		Assert.Equal(WbMissionType.Hero, generator.heroMissionData["mission40"].missionType);
		Assert.Equal(WbMissionType.Tutorial, generator.tutorialData["tutorial00-Start"].missionType);
		Assert.Equal(WbMissionType.Builder, generator.builderMissionData["mission11B"].missionType);
		List<WbMissionConditionData> conditions = generator.tutorialData["tutorial00b-Menu"].subMissions[0].conditions;
		Assert.Equal(WbMissionConditionPriority.Important, conditions[0].priority);
		Assert.Equal(WbMissionConditionPriority.NotImportant, conditions[1].priority);
	}

	const string heroMission = @"<?xml version=""1.0"" encoding=""utf-8""?>
<mission missionType=""Hero"" siteType=""None"">
	<startCondition>
		<parameter key=""conditionType"">ExperiencePoints</parameter>
		<parameter key=""experiencePoints"">2000</parameter>
	</startCondition>
	<subMission>
		<parameter key=""profit"">1000</parameter>
		<condition type=""WbConditionOnStart"" priority=""Important"">
			<action type=""WbActionButtonExplanation"">
				<parameter key=""id"">buttonTablet</parameter>
			</action>
			<action type=""WbActionEndMission""/>
		</condition>
		<condition type=""WbConditionTimeout"" priority=""NotImportant"">
			<parameter key=""seconds"">1000</parameter>
		</condition>
	</subMission>
</mission>";

	[Fact]
	public void missionFromXmlUnlocksWithItsStartConditionRunsAndPaysOut()
	{
		Frames.fresh();
		WbMissionGenerator generator = scene();
		WbMissionData data = (WbMissionData)new XmlSerializer(typeof(WbMissionData)).Deserialize(new StringReader(heroMission));
		data.missionId = data.missionName = "mission41";
		generator.heroMissionData.Add(data.missionId, data);
		generator.completeData.Add(data.missionId, data);
		data.init();
		WbAdministration.gameStarted = true;
		WbAdministration.setGamePaused(false);

		Assert.Empty(generator.getAvailableMissions(WbMissionType.Hero));
		WbPlayerManager.addPlayerPoints(2000);
		Assert.Same(data, Assert.Single(generator.getAvailableMissions(WbMissionType.Hero)));
		Assert.Equal(WbMissionAvailability.New, data.availability);

		int money = WbPlayerManager.getPlayerMoney();
		generator.startMission(data);
		WbMission mission = generator.currentMission;
		Frames.run(3);
		// The explained button ends the explanation, and with it the condition, when it is clicked.
		Assert.Equal(WbMissionConditionState.Triggerd, mission.subMissions[0].conditions[0].state);
		WbConditionGUIHelper.getButton("buttonTablet").SendMessage("OnClick");
		Frames.run(3);

		Assert.Equal(WbMissionConditionState.Done, mission.subMissions[0].conditions[0].state);
		Assert.Equal(WbMissionState.Done, mission.subMissions[0].state);
		Assert.Equal(WbMissionState.Done, mission.state);
		Assert.Null(generator.currentMission);
		// 1000 profit with every sub-mission done pays the hero bonus of 1.5, as money and as points.
		Assert.Equal(money + 1500, WbPlayerManager.getPlayerMoney());
		Assert.Equal(2000 + 1500, WbPlayerManager.getPlayerPoints());
	}

	[Fact]
	public void aVehicleEnteringALocationMeetsTheAchievementConditionWatchingIt()
	{
		Frames.fresh();
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<WbEventManager>();
		managers.AddComponent<WbLocationManager>();
		WbLocation location = add<WbLocation>(managers.transform, "Location");
		location.locationName = "parking";
		location.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		WbAchConditionVehicleTrigger condition = new GameObject("Achievement").AddComponent<WbAchConditionVehicleTrigger>();
		condition.location = location;
		condition.vehicleId = "truck";
		GameObject truck = new GameObject("Truck");
		truck.transform.position = new Vector3(10, 0, 0);
		truck.AddComponent<Rigidbody>();
		truck.AddComponent<BoxCollider>();
		truck.AddComponent<WbVehicle>().vehicleID = "truck";
		Frames.run(2);
		Assert.True(WbLocationManager.isLocationEmpty("parking"));
		Assert.False(condition.checkCondition());

		truck.transform.position = Vector3.zero;
		Frames.run(2);
		Assert.True(WbLocationManager.containsVehcile("truck", "parking"));
		Assert.True(condition.checkCondition());
	}
}
