using UnityEngine;
using Xunit;

/// <summary>The start's jobs, through its own scene builders: the start screen, and a new profile loaded into a started game.</summary>
public class HostTests
{
	static WbUIStartScreen start()
	{
		StandIn.registerScene("StartScene", StartScene.build);
		StandIn.registerScene("01-Mobile-Terrain", TerrainScene.build);
		StandIn.loadScene("StartScene");
		Frames.run(10, 0.05f);
		return WbGUIManager.instance.startScreen;
	}

	[Fact]
	public void startShowsThreeEmptyProfileSlots()
	{
		Frames.fresh();
		WbUIStartScreen screen = start();
		Assert.True(screen.profileSelectionGroup.activeInHierarchy);
		foreach (WbUILabel label in new WbUILabel[] { screen.labelProfile0, screen.labelProfile1, screen.labelProfile2 })
			Assert.Equal("New profile", label.GetComponent<UILabel>().text);
	}

	[Fact]
	public void newProfileLoadsIntoStartedGameAndStaysAfterQuit()
	{
		Frames.fresh();
		WbUIStartScreen screen = start();
		screen.buttonProfile0.SendMessage("OnClick");
		screen.inputProfileName.text = "Bob";
		screen.buttonAcceptInput.SendMessage("OnClick");
		screen.buttonProfile0.SendMessage("OnClick");
		Frames.run(100, 0.05f);

		WbGUIManager gui = WbGUIManager.instance;
		Assert.True(WbAdministration.gameStarted);
		Assert.Equal(WbUtility.getMoneyString(WbPlayerManager.getPlayerMoney()), gui.playerInfoBox.moneyLabel.GetComponent<UILabel>().text);

		// The HUD's button opens the tablet on its home screen; the tablet's button closes it again.
		gui.buttonShowTablet.SendMessage("OnClick");
		Frames.run(2, 0.05f);
		Assert.True(WbUITabletController.getScreen(WbScreenType.Home).gameObject.activeInHierarchy);
		Assert.False(gui.hudPanel.gameObject.activeInHierarchy);
		gui.tabletController.tabletButton.SendMessage("OnClick");
		Frames.run(2, 0.05f);
		Assert.True(gui.hudPanel.gameObject.activeInHierarchy);
		Assert.False(WbAdministration.gamePaused);

		StandIn.quit();
		Frames.restart();
		Assert.Equal("Bob", start().labelProfile0.GetComponent<UILabel>().text);
	}
}
