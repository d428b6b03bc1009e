using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does the engine player's part. It registers the scene builders, loads the splash
/// scene (which hands on to the start scene) and runs the frame loop, taking typed lines from standard input as the input device:
/// click NAME [N], slide NAME VALUE [SECONDS], drag NAME DX DY [SECONDS], pinch NAME PIXELS [SECONDS], type TEXT, key KEYCODE, hold KEYCODE SECONDS, axis NAME VALUE,
/// tilt X Y Z, pause on|off, wait SECONDS, screen, quit; the editor's mouse X Y, press [NAME], release [NAME],
/// send NAME METHOD [ARG], set NAME FIELD VALUE, delete NAME, inspect NAME. A repeated name is told
/// apart by its number: NAME#N (as screen prints it).
/// Arguments: --persistent-data FOLDER, --platform NAME (a RuntimePlatform, default the desktop player),
/// --data FOLDER (the game's Assets/), --scene NAME (the scene to start from, default the splash scene).
/// </summary>
public static class Program
{
	const float frameTime = 0.05f;
	const int framesAfterCommand = 10;
	const string usage = "? click NAME [N] | slide NAME VALUE [SECONDS] | drag NAME DX DY [SECONDS] | pinch NAME PIXELS [SECONDS] | type TEXT | key KEYCODE | hold KEYCODE SECONDS | axis NAME VALUE | tilt X Y Z | pause on|off | wait SECONDS | screen | quit | mouse X Y | press [NAME] | release [NAME] | send NAME METHOD [ARG] | set NAME FIELD VALUE | delete NAME | inspect NAME";

	public static int Main(string[] args)
	{
		string scene = "Splash";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--scene") { scene = args[i + 1]; continue; }
			if (args[i] == "--data") { StandIn.dataPath = args[i + 1]; continue; }
			if (args[i] == "--persistent-data") StandIn.persistentDataPath = args[i + 1];
			else if (args[i] == "--platform") StandIn.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1], true);
			else { Console.Error.WriteLine("unknown argument " + args[i]); return 2; }
		}

		// The desktop player's machine has a Documents folder; the game keeps its saved games beside it.
		Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
		StandIn.registerScene("Splash", SplashScene.build);
		StandIn.registerScene("00-Mobile-Start", StartScene.build);
		StandIn.registerScene("StartScene", StartScene.build);
		StandIn.registerScene("01-Mobile-Terrain", TerrainScene.build);
		StandIn.registerScene("01-Mobile-TerrainPhone", TerrainScene.build);
		StandIn.registerScene("VehicleEditor", EditorScenes.buildVehicleEditor);
		StandIn.registerScene("RoadEditor", EditorScenes.buildRoadEditor);
		// The player starts with the splash scene, whose scene changer loads the start scene.
		StandIn.loadScene(scene);
		while (!StandIn.quitRequested && UnityEngine.Object.FindObjectsOfType(typeof(WbSceneChanger)).Length > 0) StandIn.step(frameTime);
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
			case "slide":
				string[] slide = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				drag(slide[0], number(slide[1]), slide.Length > 2 ? seconds(slide[2]) : 1);
				break;
			case "drag":
			case "pinch":
				string[] pull = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				GameObject dragged = find(pull[0]);
				int last = name == "drag" ? 3 : 2, time = pull.Length > last ? seconds(pull[last]) : 1;
				if (dragged == null) Console.WriteLine("no active object to " + name + ": " + pull[0]);
				else if (name == "drag") drag(dragged, time, new Vector2(number(pull[1]), number(pull[2])));
				else drag(dragged, time, new Vector2(-number(pull[1]) * 0.5f, 0f), new Vector2(number(pull[1]) * 0.5f, 0f));
				break;
			case "type": type(rest); break;
			case "key": Input.setKey(keyCode(rest), true); frames(1); Input.setKey(keyCode(rest), false); break;
			case "hold":
				string[] hold = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Input.setKey(keyCode(hold[0]), true);
				frames(seconds(hold[1]));
				Input.setKey(keyCode(hold[0]), false);
				break;
			case "axis":
				string[] axis = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Input.setAxis(axis[0], number(axis[1]));
				break;
			case "tilt":
				string[] tilt = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Input.acceleration = new Vector3(number(tilt[0]), number(tilt[1]), number(tilt[2]));
				break;
			case "pause": StandIn.pause(rest == "on" ? true : rest == "off" ? false : throw new ArgumentException(rest)); break;
			case "wait": frames(seconds(rest)); break;
			case "screen": screen(); break;
			case "quit": StandIn.quitRequested = true; break;
			case "mouse": case "press": case "release": case "send": case "set": case "delete": case "inspect": editor(name, rest); break;
			default: Console.WriteLine(usage); break;
		}
	}

	static void frames(int n)
	{
		for (int i = 0; i < n && !StandIn.quitRequested; i++) StandIn.step(frameTime);
	}

	static int seconds(string text)
	{
		return (int)Math.Ceiling(number(text) / frameTime);
	}

	static float number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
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

	/// <summary>The Nth active object of a name, given as NAME, NAME N or NAME#N (default the first); null when there is none.</summary>
	static GameObject find(string reference)
	{
		int at = reference.LastIndexOfAny(new[] { ' ', '#' }), n;
		if (at < 0 || !int.TryParse(reference.Substring(at + 1), out n)) { at = reference.Length; n = 1; }
		string name = reference.Substring(0, at).Trim();
		List<GameObject> named = active().FindAll(o => o.name == name);
		return n >= 1 && n <= named.Count ? named[n - 1] : null;
	}

	/// <summary>A touch on the named active object: press, held for a frame, release, click. A disabled button's collider takes no touch.</summary>
	public static void click(string reference)
	{
		GameObject go = find(reference);
		if (go == null || go.collider != null && !go.collider.enabled) { Console.WriteLine("no active object to click: " + reference); return; }
		go.SendMessage("OnPress", true);
		frames(1);
		go.SendMessage("OnPress", false);
		go.SendMessage("OnClick");
	}

	/// <summary>A drag on the named slider (or the slider under the named object): pressed on its thumb where it has one, moved to the value, held for the frames, released.</summary>
	static void drag(string reference, float value, int held)
	{
		GameObject go = find(reference);
		UISlider slider = go == null ? null : go.GetComponentInChildren<UISlider>();
		if (slider == null) { Console.WriteLine("no active slider: " + reference); return; }
		GameObject pressed = slider.thumb != null ? slider.thumb.gameObject : slider.gameObject;
		pressed.SendMessage("OnPress", true);
		slider.sliderValue = value;
		frames(held);
		pressed.SendMessage("OnPress", false);
	}

	/// <summary>
	/// Fingers dragged on the object as the kit sends them: each pressed where the object is (the
	/// kit's touches from the first, at its screen point, two fingers of a pinch a hundred pixels
	/// apart side by side; the last hit at its position), moved by its pixels in even steps over the
	/// frames (OnDrag with each frame's move), released. A pinch's fingers move apart or together.
	/// </summary>
	public static void drag(GameObject go, int held, params Vector2[] moves)
	{
		Vector3 at = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
		UICamera.lastHit.point = go.transform.position;
		for (int f = 0; f < moves.Length; f++)
		{
			UICamera.MouseOrTouch touch = UICamera.currentTouch = UICamera.GetTouch(f);
			touch.pos = new Vector2(at.x + (moves.Length > 1 ? 100f * f - 50f : 0f), at.y);
			touch.delta = Vector2.zero;
			touch.pressed = go;
			go.SendMessage("OnPress", true);
		}
		for (int i = 0; i < held; i++)
		{
			for (int f = 0; f < moves.Length; f++)
			{
				UICamera.MouseOrTouch touch = UICamera.currentTouch = UICamera.GetTouch(f);
				touch.delta = moves[f] * (1f / held);
				touch.dragStarted = true;
				touch.pos += touch.delta;
				go.SendMessage("OnDrag", touch.delta);
			}
			frames(1);
		}
		for (int f = 0; f < moves.Length; f++)
		{
			UICamera.MouseOrTouch touch = UICamera.currentTouch = UICamera.GetTouch(f);
			go.SendMessage("OnPress", false);
			touch.pressed = null;
			touch.dragStarted = false;
		}
	}

	/// <summary>
	/// The editor's input. mouse X Y: the pointer moves there, its move (a tenth of the pixels, as
	/// the engine's mouse axes) arriving as the MouseX/MouseY axes for a frame. press/release: the
	/// left button goes down/up on the named active object (OnMouseDown/OnMouseUp), or on nothing.
	/// send: a message to the named object, as the inspector's buttons send (a vector as x/y/z).
	/// set: a field of the named object's component, as typed into the inspector. delete: the
	/// named object removed, as in the editor's hierarchy. inspect: its transform.
	/// </summary>
	static void editor(string name, string rest)
	{
		string[] words = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		GameObject go = words.Length > 0 ? find(words[0]) : null;
		if (name == "mouse")
		{
			Vector3 to = new Vector3(number(words[0]), number(words[1]), 0f);
			Input.setAxis("MouseX", (to.x - Input.mousePosition.x) * 0.1f);
			Input.setAxis("MouseY", (to.y - Input.mousePosition.y) * 0.1f);
			Input.mousePosition = to;
			frames(1);
			Input.setAxis("MouseX", 0f);
			Input.setAxis("MouseY", 0f);
			return;
		}
		if (words.Length > 0 && go == null) { Console.WriteLine("no active object: " + words[0]); return; }
		if (name == "press") { Input.setKey(KeyCode.Mouse0, true); if (go != null) go.SendMessage("OnMouseDown"); }
		else if (name == "release") { Input.setKey(KeyCode.Mouse0, false); if (go != null) go.SendMessage("OnMouseUp"); }
		else if (name == "send") go.SendMessage(words[1], words.Length < 3 ? null : argument(words[2]));
		else if (name == "set")
		{
			foreach (MonoBehaviour c in go.GetComponentsInChildren<MonoBehaviour>())
			{
				System.Reflection.FieldInfo field = c.GetType().GetField(words[1]);
				if (field != null && c.gameObject == go) field.SetValue(c, field.FieldType == typeof(Vector3) ? argument(words[2]) : Convert.ChangeType(argument(words[2]), field.FieldType, CultureInfo.InvariantCulture));
			}
		}
		else if (name == "delete") UnityEngine.Object.DestroyImmediate(go);
		else if (name == "inspect") Console.WriteLine("  " + go.name + ": position " + go.transform.position + " local " + go.transform.localPosition + " rotation " + go.transform.eulerAngles);
	}

	/// <summary>A message's argument: x/y/z a vector, else a number, else the text.</summary>
	static object argument(string text)
	{
		string[] parts = text.Split('/');
		if (parts.Length == 3) return new Vector3(number(parts[0]), number(parts[1]), number(parts[2]));
		float value;
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : text;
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

	/// <summary>The renderer's stand-in: the active labels' text, the active sliders' values and the active buttons' and checkboxes' names; a repeated name is numbered (NAME#N).</summary>
	static void screen()
	{
		List<GameObject> all = active();
		Dictionary<string, int> count = new Dictionary<string, int>(), seen = new Dictionary<string, int>();
		foreach (GameObject go in all) count[go.name] = count.GetValueOrDefault(go.name) + 1;
		List<string> buttons = new List<string>();
		foreach (GameObject go in all)
		{
			seen[go.name] = seen.GetValueOrDefault(go.name) + 1;
			string name = count[go.name] > 1 ? go.name + "#" + seen[go.name] : go.name;
			UILabel label = go.GetComponent<UILabel>();
			UISysFontLabel sysLabel = go.GetComponent<UISysFontLabel>();
			UISlider slider = go.GetComponent<UISlider>();
			if (label != null && label.enabled && label.text != string.Empty) Console.WriteLine("  " + name + ": " + label.text);
			else if (sysLabel != null && sysLabel.Text != string.Empty) Console.WriteLine("  " + name + ": " + sysLabel.Text);
			if (slider != null && slider.enabled) Console.WriteLine("  " + name + ": slider " + slider.sliderValue.ToString("0.##", CultureInfo.InvariantCulture));
			UIButton button = go.GetComponent<UIButton>();
			if (button != null) buttons.Add(go.collider != null && go.collider.enabled ? name : "(" + name + ")");
			else if (go.GetComponent<UICheckbox>() != null) buttons.Add(name);
		}
		Console.WriteLine("  buttons: " + string.Join(" ", buttons));
	}
}
