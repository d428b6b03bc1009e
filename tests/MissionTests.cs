using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;
using static Frames;

/// <summary>Missions read from the mission XML: loading, start condition, conditions, sub-missions and payout; a contract taken and aborted on the tablet, and its overview after a tutorial.</summary>
public class MissionTests
{
	[Fact]
	public void everyMissionFileLoadsWithItsTypeAndPriorityNames()
	{
		// The game's start loads them; the first tutorial greets the new player.
		fresh();
		create(start(), "Bob");
		choose();
		WbMissionGenerator generator = WbMissionGenerator.instance;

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
		// The start and game scenes loaded, no mission data read yet: the mission is the only one.
		fresh();
		start();
		WbMissionGenerator generator = WbMissionGenerator.instance;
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
		run(3);
		// The explained button ends the explanation, and with it the condition, when it is clicked.
		Assert.Equal(WbMissionConditionState.Triggerd, mission.subMissions[0].conditions[0].state);
		WbConditionGUIHelper.getButton("buttonTablet").SendMessage("OnClick");
		run(3);

		Assert.Equal(WbMissionConditionState.Done, mission.subMissions[0].conditions[0].state);
		Assert.Equal(WbMissionState.Done, mission.subMissions[0].state);
		Assert.Equal(WbMissionState.Done, mission.state);
		Assert.Null(generator.currentMission);
		// 1000 profit with every sub-mission done pays the hero bonus of 1.5, as money and as points.
		Assert.Equal(money + 1500, WbPlayerManager.getPlayerMoney());
		Assert.Equal(2000 + 1500, WbPlayerManager.getPlayerPoints());
	}

	[Fact]
	public void contractAcceptedOnTheTabletRunsOnASiteOfItsTypeAndAbortedEndsThereAndRenewsTheOffers()
	{
		play();
		WbMissionGenerator generator = WbMissionGenerator.instance;
		// The short offer is a construction contract open to a new player.
		WbGeneratedMission offer = generator.getGeneratedMissions().Find(g => g.missionType == WbGeneratedMissionType.ShortMission);
		int money = WbPlayerManager.getPlayerMoney();

		// The tablet closes on the offer's mission with its chosen tasks; the first one's start window closed, the site is under construction.
		WbMission mission = accept(offer);
		Assert.Same(mission, generator.currentMission);
		Assert.Same(offer, mission.generatedMission);
		Assert.False(WbGUIManager.instance.isTabletActive());
		for (int i = 0; i < mission.subMissions.Count; i++)
			Assert.Equal(offer.submissionIndicies.Contains(i), mission.subMissions[i].state != WbMissionState.NotChoosen);
		WbConstructionSite site = mission.connectedSite;
		Assert.Equal(offer.missionData.siteType, site.type);
		Assert.Equal(WbSiteState.Construction, site.state);

		// Aborted from the running contract's card and confirmed, once the tablet has closed.
		WbContractDetailsScreen details = openContract(offer);
		Assert.True(details.buttonAbortContract.gameObject.activeSelf);
		click(details.buttonAbortContract.gameObject);
		click(find<WbUIConfirmWindow>().wbButtonAccept.getListenerGO());
		run(40, 0.05f);
		Assert.Equal(WbMissionState.Aborted, mission.state);
		Assert.Null(generator.currentMission);
		Assert.DoesNotContain(offer, generator.getGeneratedMissions());
		// A construction contract leaves its site finished even when aborted; with no work done it pays nothing.
		Assert.Equal(WbSiteState.Final, site.state);
		Assert.Equal(money, WbPlayerManager.getPlayerMoney());

		// The results window closed, the mission and its offer are gone and the offers are drawn anew.
		click(find<WbUIMissionResultsWindow>().closeButton.gameObject);
		run(40, 0.05f);
		Assert.True(mission == null && offer == null);
		Assert.Contains(generator.getGeneratedMissions(), g => g.missionType == WbGeneratedMissionType.ShortMission);
	}

	[Fact]
	public void overviewOfAContractAfterATutorialShowsItsTasksAndNoReward()
	{
		play();
		tutorial("tutorial01a-Deposittipper", "depositTipper_IOS");
		// The tutorial's overview shows its reward; from there its card on the tutorial screen aborts it.
		tablet(home => home.wbButtonMissions);
		WbMissionOverviewScreen overview = (WbMissionOverviewScreen)WbUITabletController.getScreen(WbScreenType.MissionOverview);
		Assert.True(overview.labelMissionReward.gameObject.activeSelf);
		click(overview.wbButtonActiveMission.getListenerGO());
		run(2, 0.05f);
		click("buttonAbortTutorial");
		click(find<WbUIConfirmWindow>().wbButtonAccept.getListenerGO());
		run(40, 0.05f);
		click(find<WbUIMissionResultsWindow>().closeButton.gameObject);
		run(40, 0.05f);

		accept(WbMissionGenerator.instance.getGeneratedMissions().Find(g => g.missionType == WbGeneratedMissionType.ShortMission));
		tablet(home => home.wbButtonMissions);
		Assert.True(overview.labelMissionTasksText.gameObject.activeSelf);
		Assert.False(overview.labelMissionReward.gameObject.activeSelf);
	}
}
