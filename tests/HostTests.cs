using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;
using static Frames;

/// <summary>The start's jobs, through its own scene builders: the start screen, a new profile loaded into a started game, the save when the player leaves, the machine's language,
/// the tablet's screens.</summary>
public class HostTests
{
	[Fact]
	public void startShowsThreeEmptyProfileSlots()
	{
		fresh();
		WbUIStartScreen screen = start();
		Assert.True(screen.profileSelectionGroup.activeInHierarchy);
		foreach (WbUILabel label in new WbUILabel[] { screen.labelProfile0, screen.labelProfile1, screen.labelProfile2 })
			Assert.Equal("New profile", label.GetComponent<UILabel>().text);
		click(screen.buttonProfile0.gameObject);
		run(1, 0.05f);
		Assert.Equal("Enter your name", screen.labelEnterProfileName.GetComponent<UILabel>().text);
	}

	[Fact]
	public void newProfileLoadsIntoStartedGameAndStaysAfterQuit()
	{
		play();
		WbGUIManager gui = WbGUIManager.instance;
		Assert.True(WbAdministration.gameStarted);
		Assert.Equal(WbUtility.getMoneyString(WbPlayerManager.getPlayerMoney()), gui.playerInfoBox.moneyLabel.GetComponent<UILabel>().text);

		// The HUD's button opens the tablet on its home screen; the tablet's button closes it again.
		tablet();
		Assert.True(WbUITabletController.getScreen(WbScreenType.Home).gameObject.activeInHierarchy);
		Assert.False(gui.hudPanel.gameObject.activeInHierarchy);
		closeTablet();
		Assert.True(gui.hudPanel.gameObject.activeInHierarchy);
		Assert.False(WbAdministration.gamePaused);

		Assert.Equal("Bob", startAgain().labelProfile0.GetComponent<UILabel>().text);
	}

	[Fact]
	public void leavingTheGameSavesTheProfileWhichTheNextStartLoads()
	{
		play();
		WbPlayerManager.setPlayerMoney(1234);
		StandIn.pause(true);
		// The player's process ends while the game is away, without a quit.
		restart();
		start();
		choose();
		Assert.Equal(1234, WbPlayerManager.getPlayerMoney());
		// The shipped build's file is encrypted, no XML to read.
		Assert.DoesNotContain("playerManager", File.ReadAllText(Assert.Single(Directory.GetFiles(WbSystemSettings.getSavegamePath()))));
	}

	[Fact]
	public void iPhoneStartsOnTheRepositorysAssetsAndShowsItsTexts()
	{
		fresh();
		// The iOS player reads its texts from its data folder's Raw folder.
		StandIn.platform = RuntimePlatform.IPhonePlayer;
		try { Assert.Equal("New profile", start().labelProfile0.GetComponent<UILabel>().text); }
		finally { StandIn.platform = RuntimePlatform.WindowsPlayer; }
	}

	[Fact]
	public void startSpeaksTheMachinesLanguage()
	{
		fresh();
		// A German machine: the player's next start reads its language.
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		restart();
		Assert.Equal("Neues Profil", start().labelProfile0.GetComponent<UILabel>().text);
	}

	[Fact]
	public void tabletScreensLeadBackAndShowWindowsAndCountsOnlyWhenAsked()
	{
		fresh();
		create(start(), "Bob");
		choose();

		// Missions, then Contracts; each screen's back button leads one step back towards home.
		tablet(home => home.wbButtonMissions);
		WbMissionOverviewScreen missions = (WbMissionOverviewScreen)WbUITabletController.getScreen(WbScreenType.MissionOverview);
		// The builder menu's count is hidden with its group.
		Assert.False(missions.wbButtonBuilderMenu.indicatorLabel.gameObject.activeInHierarchy);
		click(missions.wbButtonContracts.getListenerGO());
		run(2, 0.05f);
		click(WbUITabletController.getScreen(WbScreenType.ContractSelection).GetComponentInChildren<WbUIButtonActivate>().gameObject);
		run(2, 0.05f);
		Assert.True(missions.gameObject.activeInHierarchy);
		click(missions.GetComponentInChildren<WbUIButtonActivate>().gameObject);
		run(2, 0.05f);
		Assert.True(WbUITabletController.getScreen(WbScreenType.Home).gameObject.activeInHierarchy);

		// The map's info window shows once a marker is chosen, with that marker's texts.
		click(((WbHomeScreen)WbUITabletController.getScreen(WbScreenType.Home)).wbButtonMap.getListenerGO());
		run(2, 0.05f);
		WbMapScreen map = (WbMapScreen)WbUITabletController.getScreen(WbScreenType.Map);
		Assert.False(map.markerInfoWindow.gameObject.activeInHierarchy);
		click(map.GetComponentsInChildren<WbUIMarkerButton>()[0].button.gameObject);
		run(2, 0.05f);
		Assert.True(map.markerInfoWindow.gameObject.activeInHierarchy);
		Assert.Equal("Homebase", map.markerInfoWindow.infoName.GetComponent<UILabel>().text);
	}
}
