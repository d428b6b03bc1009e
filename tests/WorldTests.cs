using System;
using UnityEngine;
using Xunit;
using static Frames;

/// <summary>Menu jobs on the tablet: unlocking a map district, choosing a screen resolution, buying coins.</summary>
public class WorldTests : IDisposable
{
	public void Dispose()
	{
		WbAdministration.gameStarted = false;
		StandIn.platform = RuntimePlatform.WindowsPlayer;
		Application.internetReachability = NetworkReachability.NotReachable;
		Screen.SetResolution(1280, 720, false);
	}

	[Fact]
	public void districtUnlockedWithItsCostStaysUnlockedAfterSaveAndReload()
	{
		play();
		int money = WbPlayerManager.getPlayerMoney();
		// The builder map as a licensed builder of level 3 opens it (a state a new player is far from), with
		// district 01's button and info, wired as the start scene wires the tablet's screens.
		GameObject tablet = new GameObject("Tablet");
		tablet.SetActive(false);
		WbBuilderMissionMapScreen map = StartScene.add<WbBuilderMissionMapScreen>(tablet, "screenBuilderMissionMap");
		StartScene.add<WbUIMapDistrictButton>(map.gameObject, "mapDistrictButton01").mapDistrictId = "mapDistrict01";
		StartScene.add<WbUIMapDistrictInfo>(map.gameObject, "mapDistrictInfo01").mapDistrictId = "mapDistrict01";
		foreach (Component c in map.GetComponentsInChildren<MonoBehaviour>(true)) StartScene.fill(c);
		tablet.SetActive(true);

		click(map.GetComponentInChildren<WbUIMapDistrictButton>().wbButtonSelectDistrict.getListenerGO());
		click(map.wbButtonUnlockDistrict.getListenerGO());
		click(((WbUIConfirmWindow)UnityEngine.Object.FindObjectsOfType(typeof(WbUIConfirmWindow))[0]).wbButtonAccept.getListenerGO());
		Assert.Equal(money - 100000, WbPlayerManager.getPlayerMoney());

		// A new start of the player on the same machine, the last one not quit: the unlock was saved at once.
		restart();
		start();
		choose();
		Assert.True(WbMapManager.isDistrictUnlocked("mapDistrict01"));
		Assert.Equal(money - 100000, WbPlayerManager.getPlayerMoney());
	}

	[Fact]
	public void resolutionChosenOnTheSettingsScreenIsAppliedAndKept()
	{
		play();
		tablet(home => home.wbButtonOptions);
		WbSettingsScreen settings = (WbSettingsScreen)UnityEngine.Object.FindObjectsOfType(typeof(WbSettingsScreen))[0];
		Transform thumb = settings.resolutionSlider.thumb;

		// The thumb dragged to the first resolution, 1024 x 768, and released.
		thumb.gameObject.SendMessage("OnPress", true);
		settings.resolutionSlider.sliderValue = 0f;
		run();
		thumb.gameObject.SendMessage("OnPress", false);
		Assert.Equal(1024, Screen.width);
		Assert.Equal(768, Screen.height);

		// The player quits; the next start opens at the desktop's resolution and applies the kept one.
		StandIn.quit();
		Screen.SetResolution(1280, 720, false);
		restart();
		start();
		Assert.Equal(1024, Screen.width);
		Assert.Equal(768, Screen.height);
	}

	[Fact]
	public void coinPurchaseTheStoreRefusesLeavesMoneyAndFreesTheCoinButtons()
	{
		fresh();
		StandIn.platform = RuntimePlatform.Android;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		WbUIStartScreen screen = start();
		// The full version's build, with in-app purchases (the administration's inspector flags, read once the game starts).
		WbAdministration.isFullversion = WbAdministration.instance.inAppPurchases = true;
		create(screen, "Bob");
		choose();
		int money = WbPlayerManager.getPlayerMoney();
		tablet(home => home.wbButtonShop);
		WbShopScreen shop = (WbShopScreen)UnityEngine.Object.FindObjectsOfType(typeof(WbShopScreen))[0];

		click(shop.buttonBuyCoins01.gameObject);
		Assert.True(WbShopManager.isPurchaseWaiting());
		run();
		Assert.Equal(money, WbPlayerManager.getPlayerMoney());
		Assert.False(WbPlayerManager.getUnfinishedPurchase());
		Assert.False(WbShopManager.isPurchaseWaiting());

		// The coin buttons take a new purchase.
		click(shop.buttonBuyCoins02.gameObject);
		Assert.True(WbShopManager.isPurchaseWaiting());
	}
}
