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
		// The builder map as a licensed builder of level 3 opens it (a state a new player is far from), on the tablet.
		tablet();
		WbUITabletController.openScreen(WbScreenType.BuilderMissionMap);
		run(2, 0.05f);
		WbBuilderMissionMapScreen map = (WbBuilderMissionMapScreen)WbUITabletController.getScreen(WbScreenType.BuilderMissionMap);
		WbUIMapDistrictButton district = Array.Find(map.GetComponentsInChildren<WbUIMapDistrictButton>(), d => d.mapDistrictId == "mapDistrict01");
		click(district.wbButtonSelectDistrict.getListenerGO());
		run(2, 0.05f);
		Assert.Equal("Industrial park", Array.Find(map.GetComponentsInChildren<WbUIMapDistrictInfo>(), i => i.mapDistrictId == "mapDistrict01").labelDistrictName.GetComponent<UILabel>().text);

		// Short of its 100 000, the unlock offers the shop and takes nothing.
		WbPlayerManager.addPlayerMoney(90000 - WbPlayerManager.getPlayerMoney(), false, "test", false);
		click(map.wbButtonUnlockDistrict.getListenerGO());
		run(2, 0.05f);
		Assert.Equal(90000, WbPlayerManager.getPlayerMoney());
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(WbUIConfirmWindow)));

		WbPlayerManager.addPlayerMoney(100000, false, "test", false);
		int money = WbPlayerManager.getPlayerMoney();
		click(map.wbButtonUnlockDistrict.getListenerGO());
		run(2, 0.05f);
		click(find<WbUIConfirmWindow>().wbButtonAccept.getListenerGO());
		run(2, 0.05f);
		Assert.Equal(money - 100000, WbPlayerManager.getPlayerMoney());
		Assert.True(map.groupConstructionSitesFrame.activeInHierarchy);

		// A site of the district with a building on offer: its roof takes the second swatch, the walls keep white.
		WbUIConstructionSiteInfo site = Array.Find(map.GetComponentsInChildren<WbUIConstructionSiteInfo>(), i => !i.buttonShowLockedInfo.gameObject.activeSelf);
		click(site.wbButtonSelectSite.getListenerGO());
		run(2, 0.05f);
		WbBuilderMissionSelectionScreen selection = (WbBuilderMissionSelectionScreen)WbUITabletController.getScreen(WbScreenType.BuilderMissionSelection);
		click(selection.buttonOpenColorPicker);
		run(2, 0.05f);
		WbUIColorPickerElement[] swatches = selection.colorPicker.GetComponentsInChildren<WbUIColorPickerElement>();
		click(swatches[1].buttonSelectColor);
		click(selection.colorPicker.buttonAcceptColors.gameObject);
		run(2, 0.05f);
		Assert.Equal(swatches[1].spriteColor.color, selection.spriteRoofColor.color);
		Assert.Equal(Color.white, selection.spriteWallColor.color);
		Assert.False(selection.colorPicker.gameObject.activeInHierarchy);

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
		WbSettingsScreen settings = find<WbSettingsScreen>();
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
		WbShopScreen shop = find<WbShopScreen>();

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
