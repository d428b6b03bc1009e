using System;
using System.Reflection;
using UnityEngine;
using Xunit;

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

	/// <summary>A start of the player up to the start screen: the game's statics as a new process has them,
	/// the administration's Awake (not its Start, which loads the terrain scene) and what that Start loads: texts and profiles.</summary>
	static WbAdministration boot(bool fullVersion = false)
	{
		WbShopManager.instance = null;
		GameObject go = new GameObject("Administration");
		go.SetActive(false);
		WbAdministration admin = go.AddComponent<WbAdministration>();
		admin.enabled = false;
		admin.fullVersion = fullVersion;
		go.AddComponent<WbLoadingScreen>();
		go.SetActive(true);
		WbTextManager.loadTexts();
		WbProfileManager.loadProfiles();
		return admin;
	}

	static GameObject child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>A part on a child object, with what it needs beside it: a label's text widget, a button's collider (which takes the clicks), a draggable panel's panel.</summary>
	static Component part(GameObject parent, Type t, string name = null)
	{
		GameObject go = child(parent, name ?? t.Name);
		if (typeof(WbUILabel).IsAssignableFrom(t)) go.AddComponent<UILabel>();
		if (typeof(UIButton).IsAssignableFrom(t)) go.AddComponent<BoxCollider>();
		if (typeof(UIDraggablePanel).IsAssignableFrom(t)) go.AddComponent<UIPanel>();
		return go.AddComponent(t);
	}

	static T part<T>(GameObject parent) where T : Component { return (T)part(parent, typeof(T)); }

	/// <summary>Wires a game component's empty inspector fields with parts named after them, the game's own parts in turn, as the scene holds them; screens are the tablet's, not a part's.</summary>
	static T wire<T>(T c, int depth = 0) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			if ((f.GetValue(c) as UnityEngine.Object) != null || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), true) || typeof(WbScreen).IsAssignableFrom(t)) continue;
			if (t == typeof(GameObject)) f.SetValue(c, child(c.gameObject, f.Name));
			else if (t == typeof(Transform)) f.SetValue(c, child(c.gameObject, f.Name).transform);
			else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
			{
				Component p = part(c.gameObject, t, f.Name);
				f.SetValue(c, p);
				if (t.Name.StartsWith("Wb") && depth < 3) wire(p, depth + 1);
			}
		}
		return c;
	}

	static void click(GameObject go) { go.SendMessage("OnClick"); }

	/// <summary>The terrain scene's parts for the builder map: player and map managers, the HUD's money box, the dialogues,
	/// district 00 with a construction site, and the tablet's builder map screen, not yet open.</summary>
	static WbBuilderMissionMapScreen builderMap()
	{
		GameObject scene = new GameObject("Scene");
		scene.SetActive(false);
		scene.AddComponent<WbPlayerManager>().restorableObjectId = "playerManager";
		scene.AddComponent<WbMapManager>();
		scene.AddComponent<WbMissionGenerator>();
		WbGUIManager gui = scene.AddComponent<WbGUIManager>();
		gui.startScreen = part<WbUIStartScreen>(scene);
		gui.hudPanel = part<UIPanel>(scene);
		gui.tabletPanel = part<UIPanel>(scene);
		gui.playerInfoBox = wire(part<WbUIPlayerInfoBox>(scene));
		WbDialogueManager dialogues = scene.AddComponent<WbDialogueManager>();
		dialogues.queueParent = scene.transform;
		dialogues.confirmWindow = wire(StandIn.prefab("confirmWindow").AddComponent<WbUIConfirmWindow>());
		dialogues.messageWindow = wire(StandIn.prefab("messageWindow").AddComponent<WbUIMessageWindow>());

		part<WbConstructionSite>(scene).restorableObjectId = "site01";
		WbMapDistrict district = part<WbMapDistrict>(scene);
		district.restorableObjectId = "mapDistrict00";
		district.unlockCost = 100000;
		district.constructionSiteIDs.Add("site01");

		WbBuilderMissionMapScreen map = part<WbBuilderMissionMapScreen>(scene);
		map.gameObject.SetActive(false);
		map.constructionSiteInfoPrefab = wire(StandIn.prefab("constructionSiteInfo").AddComponent<WbUIConstructionSiteInfo>());
		wire(map);
		wire(part<WbUIMapDistrictButton>(map.gameObject));
		wire(part<WbUIMapDistrictInfo>(map.gameObject));
		scene.SetActive(true);
		return map;
	}

	/// <summary>What choosing profile 0 on the start screen and starting the game do for these jobs (WbAdministration.loadProfileData, startGame).</summary>
	static void play()
	{
		WbProfileManager.loadProfileData(0);
		WbPlayerManager.instance.init();
		WbMapManager.instance.initMapDistricts();
		WbAdministration.setGamePaused(false);
		WbAdministration.gameStarted = true;
	}

	[Fact]
	public void districtUnlockedWithItsCostStaysUnlockedAfterSaveAndReload()
	{
		Frames.fresh();
		boot();
		WbBuilderMissionMapScreen map = builderMap();
		Frames.run();
		WbProfileManager.setProfile(0, WbProfileManager.createProfile(0, "Tester"));
		play();
		map.gameObject.SetActive(true);

		click(map.GetComponentInChildren<WbUIMapDistrictButton>().wbButtonSelectDistrict.getListenerGO());
		click(map.wbButtonUnlockDistrict.getListenerGO());
		click(((WbUIConfirmWindow)UnityEngine.Object.FindObjectOfType(typeof(WbUIConfirmWindow))).wbButtonAccept.getListenerGO());
		Assert.Equal(4900000, WbPlayerManager.getPlayerMoney());

		// A new start of the player on the same machine.
		Frames.restart();
		boot();
		builderMap();
		Frames.run();
		play();
		Assert.True(WbMapManager.isDistrictUnlocked("mapDistrict00"));
		Assert.Equal(4900000, WbPlayerManager.getPlayerMoney());
	}

	[Fact]
	public void resolutionChosenOnTheSettingsScreenIsAppliedAndKept()
	{
		Frames.fresh();
		boot();
		new GameObject("QualityManager").AddComponent<WbQualityManager>();
		Frames.run();
		GameObject tablet = new GameObject("Tablet");
		tablet.SetActive(false);
		WbSettingsScreen settings = wire(part<WbSettingsScreen>(tablet));
		Transform thumb = settings.resolutionSlider.thumb = child(settings.resolutionSlider.gameObject, "thumb").transform;
		tablet.SetActive(true);

		// The thumb dragged to the first resolution, 1024 x 768, and released.
		thumb.SendMessage("OnPress", true);
		settings.resolutionSlider.sliderValue = 0f;
		Frames.run();
		thumb.SendMessage("OnPress", false);
		Assert.Equal(1024, Screen.width);
		Assert.Equal(768, Screen.height);

		// The player quits; the next start opens at the desktop's resolution and applies the kept one.
		StandIn.quit();
		Screen.SetResolution(1280, 720, false);
		Frames.restart();
		boot();
		new GameObject("QualityManager").AddComponent<WbQualityManager>();
		Frames.run();
		Assert.Equal(1024, Screen.width);
		Assert.Equal(768, Screen.height);
	}

	[Fact]
	public void coinPurchaseTheStoreRefusesLeavesMoneyAndFreesTheCoinButtons()
	{
		Frames.fresh();
		StandIn.platform = RuntimePlatform.Android;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		boot(true).inAppPurchases = true;
		GameObject scene = new GameObject("Scene");
		scene.SetActive(false);
		scene.AddComponent<WbPlayerManager>();
		WbShopScreen shop = wire(part<WbShopScreen>(scene));
		scene.AddComponent<WbShopManager>().shopscreen = shop;
		scene.SetActive(true);
		WbShopManager.init();

		click(shop.buttonBuyCoins01.gameObject);
		Assert.True(WbShopManager.isPurchaseWaiting());
		Frames.run();
		Assert.Equal(5000000, WbPlayerManager.getPlayerMoney());
		Assert.False(WbPlayerManager.getUnfinishedPurchase());
		Assert.False(WbShopManager.isPurchaseWaiting());

		// The coin buttons take a new purchase.
		click(shop.buttonBuyCoins02.gameObject);
		Assert.True(WbShopManager.isPurchaseWaiting());
	}
}
