using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh player for each test: objects, statics of the stand-in and a temporary persistent-data folder;
/// the start's scene builders, and the player's clicks and keys.</summary>
public static class Frames
{
	/// <summary>Forgets every object and points the persistent-data folder and the home folder (where the desktop player saves) at new temporary ones;
	/// the machine has no language of its own, so the game speaks English.</summary>
	public static void fresh()
	{
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		string root = Path.Combine(Path.GetTempPath(), "wbtest-" + Guid.NewGuid().ToString("N"));
		// The desktop player saves beside the Documents folder, which .NET finds only where it exists.
		Directory.CreateDirectory(Path.Combine(root, "home", "Documents"));
		Environment.SetEnvironmentVariable("HOME", Path.Combine(root, "home"));
		StandIn.persistentDataPath = Path.Combine(root, "persistent");
		restart();
	}

	/// <summary>A new start of the player on the same machine: the game's static lists start empty as in a new process.</summary>
	public static void restart()
	{
		StandIn.reset();
		WbConstructionSite.clearData();
		WbEventManager.clearData();
	}

	/// <summary>Steps n frames of dt seconds.</summary>
	public static void run(int n = 1, float dt = 0.02f)
	{
		for (int i = 0; i < n; i++) StandIn.step(dt);
	}

	/// <summary>The player starts the program as the start does: a new process, where the game has not started yet; the start screen shows.</summary>
	public static WbUIStartScreen start()
	{
		WbAdministration.gameStarted = false;
		StandIn.registerScene("StartScene", StartScene.build);
		StandIn.registerScene("01-Mobile-Terrain", TerrainScene.build);
		StandIn.registerScene("01-Mobile-TerrainPhone", TerrainScene.build);
		StandIn.loadScene("StartScene");
		run(10, 0.05f);
		return WbGUIManager.instance.startScreen;
	}

	/// <summary>The player quits and starts again; the game's static lists start empty in the new process.</summary>
	public static WbUIStartScreen startAgain()
	{
		StandIn.quit();
		restart();
		return start();
	}

	/// <summary>A new player makes profile 0 on the start screen and plays it until the game has started, on the desktop player or the given platform.</summary>
	public static void play(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		fresh();
		StandIn.platform = platform;
		create(start(), "Bob");
		choose();
		greeted();
	}

	/// <summary>A new player's greeting played through: Hape's words and results, then the tablet tutorial (tablet opened, which its next step closes, its note and results closed); new tutorials declined.</summary>
	public static void greeted()
	{
		answered();
		foreach (string name in new[] { "buttonTablet", "buttonCloseWindow", "closeButton", "wbButtonDecline" }) click(name);
		until(() => !WbLoadingScreen.isActive());
	}

	/// <summary>Hape's words answered and his results closed, a new tutorial declined: the tablet tutorial asks for the tablet.</summary>
	public static void answered()
	{
		foreach (string name in new[] { "buttonNextDialogue", "buttonNextDialogue", "wbButtonDecline", "closeButton" }) click(name);
		until(() => UnityEngine.Object.FindObjectsOfType(typeof(WbUIExplanationWindow)).Length > 0);
	}

	/// <summary>Frames stepped until the check holds, ten seconds at most.</summary>
	public static void until(Func<bool> check)
	{
		for (int i = 0; i < 200 && !check(); i++) run(1, 0.05f);
	}

	/// <summary>Profile 0 made on the start screen: its button clicked, a name typed and accepted.</summary>
	public static void create(WbUIStartScreen screen, string name)
	{
		click(screen.buttonProfile0.gameObject);
		screen.inputProfileName.text = name;
		click(screen.buttonAcceptInput.gameObject);
	}

	/// <summary>Profile 0 chosen on the start screen: it loads, the camera flies in, then the game runs or a dialogue waits for the player.</summary>
	public static void choose()
	{
		click(WbGUIManager.instance.startScreen.buttonProfile0.gameObject);
		for (int i = 0; i < 200 && (!WbAdministration.gameStarted || WbAdministration.gamePaused && !WbDialogueManager.getDialogueWindowOpen()); i++) run(1, 0.05f);
		run(1, 0.05f);
	}

	public static void click(GameObject go) { go.SendMessage("OnClick"); }

	/// <summary>The active object of that name clicked as the start clicks it, once it shows.</summary>
	public static void click(string name)
	{
		for (int i = 0; i < 200; i++, run(1, 0.05f))
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
				if (go.name == name && (go.collider == null || go.collider.enabled)) { click(go); run(2, 0.05f); return; }
	}

	public static void hold(KeyCode key, int frames)
	{
		Input.setKey(key, true);
		run(frames, 0.05f);
		Input.setKey(key, false);
		run(1, 0.05f);
	}

	/// <summary>The tablet opened with the HUD's button on its home screen, and one of its buttons clicked if given.</summary>
	public static void tablet(Func<WbHomeScreen, WbUIButton> button = null)
	{
		click(WbGUIManager.instance.buttonShowTablet.gameObject);
		run(2, 0.05f);
		if (button == null) return;
		click(button((WbHomeScreen)WbUITabletController.getScreen(WbScreenType.Home)).getListenerGO());
		run(2, 0.05f);
	}

	/// <summary>The tablet closed with its own button.</summary>
	public static void closeTablet()
	{
		click(WbGUIManager.instance.tabletController.tabletButton.gameObject);
		run(2, 0.05f);
	}

	/// <summary>The vehicle picked in the quick selection (key V) and switched to.</summary>
	public static WbVehicle pick(string vehicleId)
	{
		hold(KeyCode.V, 1);
		foreach (WbUIVehicleQuickVisualization entry in UnityEngine.Object.FindObjectsOfType(typeof(WbUIVehicleQuickVisualization)))
			if (entry.vehicleSprite.spriteName == vehicleId) click(entry.switchVehicleButton.gameObject);
		run(20, 0.05f);
		return WbVehicleManager.instance.currentVehicle;
	}

	/// <summary>The vehicle picked in the quick selection and put in its work mode (key E).</summary>
	public static WbVehicle work(string vehicleId)
	{
		pick(vehicleId);
		hold(KeyCode.E, 1);
		return WbVehicleManager.instance.currentVehicle;
	}

	/// <summary>The first object of that type, or null.</summary>
	public static T find<T>() where T : UnityEngine.Object
	{
		UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(typeof(T));
		return found.Length > 0 ? (T)found[0] : null;
	}

	/// <summary>The open start window of a task closed with its button.</summary>
	public static void closeStartWindow()
	{
		foreach (WbUIMissionStartWindow window in UnityEngine.Object.FindObjectsOfType(typeof(WbUIMissionStartWindow))) click(window.buttonCloseWindow.gameObject);
		run(40, 0.05f);
	}

	/// <summary>The vehicle bought and a tutorial for it started from its data, as the tutorial screen starts it; the vehicle entered and its task's start window closed.</summary>
	public static WbMission tutorial(string id, string vehicleId)
	{
		WbVehicleManager.purchaseVehicle(vehicleId);
		WbMissionGenerator.instance.startMission(WbMissionGenerator.instance.tutorialData[id]);
		run(40, 0.05f);
		pick(vehicleId);
		run(40, 0.05f);
		closeStartWindow();
		return WbMissionGenerator.instance.currentMission;
	}

	/// <summary>The tablet's contract list opened (Missions, then Contracts) and the offer's card clicked: its details show.</summary>
	public static WbContractDetailsScreen openContract(WbGeneratedMission offer)
	{
		tablet(home => home.wbButtonMissions);
		click(((WbMissionOverviewScreen)WbUITabletController.getScreen(WbScreenType.MissionOverview)).wbButtonContracts.getListenerGO());
		run(2, 0.05f);
		// The cards lie in the offers' order.
		Transform cards = ((WbContractSelectionScreen)WbUITabletController.getScreen(WbScreenType.ContractSelection)).selectionGridAnchor.transform;
		click(cards.GetChild(WbMissionGenerator.instance.getGeneratedMissions().IndexOf(offer)).GetComponent<WbUIContractInfo>().buttonContractDetails.gameObject);
		run(2, 0.05f);
		return (WbContractDetailsScreen)WbUITabletController.getScreen(WbScreenType.ContractDetails);
	}

	/// <summary>The offer accepted on its card and its first task's start window closed: the contract runs.</summary>
	public static WbMission accept(WbGeneratedMission offer)
	{
		click(openContract(offer).buttonAcceptContract.gameObject);
		run(20, 0.05f);
		closeStartWindow();
		return offer.mission;
	}
}

/// <summary>A test class in which an error the frame loop logs (an exception in a script) fails the test.</summary>
public abstract class ErrorsFail : IDisposable
{
	readonly Action<string> log = Debug.output;

	protected ErrorsFail() { Debug.output = line => { Assert.False(line.StartsWith("Error"), line); log(line); }; }

	public void Dispose()
	{
		Debug.output = log;
		WbAdministration.gameStarted = WbAdministration.gamePaused = false;
		StandIn.platform = RuntimePlatform.WindowsPlayer;
	}
}
