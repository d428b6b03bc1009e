using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does the engine player's part. It registers the scene builders, loads the start
/// scene and runs the frame loop, taking typed lines from standard input as the input device:
/// click NAME, type TEXT, key KEYCODE, hold KEYCODE SECONDS, wait SECONDS, screen, quit.
/// Arguments: --persistent-data FOLDER, --platform NAME (a RuntimePlatform, default the desktop player).
/// </summary>
public static class Program
{
	const float frameTime = 0.05f;
	const int framesAfterCommand = 10;
	const string usage = "? click NAME | type TEXT | key KEYCODE | hold KEYCODE SECONDS | wait SECONDS | screen | quit";

	public static int Main(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--persistent-data") StandIn.persistentDataPath = args[i + 1];
			else if (args[i] == "--platform") StandIn.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true);
			else { Console.Error.WriteLine("unknown argument " + args[i]); return 2; }
		}

		// The desktop player's machine has a Documents folder; the game keeps its saved games beside it.
		Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
		StandIn.registerScene("StartScene", StartScene.build);
		StandIn.registerScene("01-Mobile-Terrain", TerrainScene.build);
		StandIn.registerScene("01-Mobile-TerrainPhone", TerrainScene.build);
		StandIn.loadScene("StartScene");
		frames(framesAfterCommand);

		string line;
		while (!StandIn.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try
			{
				command(words[0], words.Length > 1 ? words[1].Trim() : string.Empty);
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine(usage);
			}
			if (!StandIn.quitRequested) frames(framesAfterCommand);
		}
		StandIn.quit();
		return 0;
	}

	static void command(string name, string rest)
	{
		switch (name)
		{
			case "click": click(rest); break;
			case "type": type(rest); break;
			case "key": Input.setKey(keyCode(rest), true); frames(1); Input.setKey(keyCode(rest), false); break;
			case "hold":
				string[] hold = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Input.setKey(keyCode(hold[0]), true);
				frames(seconds(hold[1]));
				Input.setKey(keyCode(hold[0]), false);
				break;
			case "wait": frames(seconds(rest)); break;
			case "screen": screen(); break;
			case "quit": StandIn.quitRequested = true; break;
			default: Console.WriteLine(usage); break;
		}
	}

	static void frames(int n)
	{
		for (int i = 0; i < n && !StandIn.quitRequested; i++) StandIn.step(frameTime);
	}

	static int seconds(string text)
	{
		return (int)Math.Ceiling(float.Parse(text, CultureInfo.InvariantCulture) / frameTime);
	}

	static KeyCode keyCode(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	static List<GameObject> active()
	{
		List<GameObject> found = new List<GameObject>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject))) found.Add((GameObject)o);
		return found;
	}

	/// <summary>A touch on the named active object: press, held for a frame, release, click. A disabled button's collider takes no touch.</summary>
	static void click(string name)
	{
		GameObject go = active().Find(o => o.name == name && (o.collider == null || o.collider.enabled));
		if (go == null) { Console.WriteLine("no active object to click: " + name); return; }
		go.SendMessage("OnPress", true);
		frames(1);
		go.SendMessage("OnPress", false);
		go.SendMessage("OnClick");
	}

	/// <summary>Types into the selected input field.</summary>
	static void type(string text)
	{
		foreach (GameObject go in active())
		{
			UIInput input = go.GetComponent<UIInput>();
			if (input != null && input.enabled && input.selected) { input.text += text; return; }
		}
		Console.WriteLine("no input field is selected");
	}

	/// <summary>The renderer's stand-in: the active labels' text and the active buttons' names.</summary>
	static void screen()
	{
		List<string> buttons = new List<string>();
		foreach (GameObject go in active())
		{
			UILabel label = go.GetComponent<UILabel>();
			UISysFontLabel sysLabel = go.GetComponent<UISysFontLabel>();
			if (label != null && label.enabled && label.text != string.Empty) Console.WriteLine("  " + go.name + ": " + label.text);
			else if (sysLabel != null && sysLabel.Text != string.Empty) Console.WriteLine("  " + go.name + ": " + sysLabel.Text);
			UIButton button = go.GetComponent<UIButton>();
			if (button != null) buttons.Add(button.isEnabled ? go.name : "(" + go.name + ")");
		}
		Console.WriteLine("  buttons: " + string.Join(" ", buttons));
	}
}
