/*
 * Keeps named input bindings, each with a main and an alternate slot that holds either a key or an
 * axis, and turns them into per-frame button states for game code. Definitions come from the
 * inspector groups or from addInputDefinitions, and each one registers itself by id in the static
 * inputDefinitions map when its init runs. Update sets uiValue to 1 or 0 from the bound keys and
 * axes. getInputDown and getInputUp compare uiValue with lastUIValue, and LateUpdate copies
 * uiValue into lastUIValue for each queried input, so an edge stops reporting once it has been
 * read in a frame. While the game is paused and the input screen is enabled, OnGUI captures the
 * next key or axis into the active definition and saves it through PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class WbInputManager: MonoBehaviour
{
	/// <summary>
	/// Groups set in the inspector; init registers their definitions and addInputDefinitions grows
	/// this array at run time. Key capture clears clashing bindings only within the group being
	/// edited.
	/// </summary>
	public WbInputGroup[] inputGroups;

	[HideInInspector]
	public bool initialized;

	public static WbInputManager instance;
	/// <summary>
	/// Lookup by inputDescriptionId for all static queries, filled by WbInputDefinition.init; the
	/// first definition with a given id wins and empty ids are skipped.
	/// </summary>
	public static Dictionary<string, WbInputDefinition> inputDefinitions = new Dictionary<string, WbInputDefinition>();
	/// <summary>
	/// listenToInput only acts for the definition stored here, and activeInputAlt chooses whether
	/// its main or alternate slot is being captured.
	/// </summary>
	public static WbInputDefinition activeInput = null;
	public static bool activeInputAlt = false;
	/// <summary>
	/// Definitions whose edge was read through getInputDown or getInputUp this frame; LateUpdate
	/// syncs their lastUIValue and empties the list.
	/// </summary>
	private static List<WbInputDefinition> buttonsToSwitchValues = new List<WbInputDefinition>();
	/// <summary>
	/// Base names for axis capture; listenToInput appends 1 to 4 to each, so LeftStickLeft is tried
	/// as LeftStickLeft1 to LeftStickLeft4.
	/// </summary>
	private static string[] axisNames = new string[] { "LeftStickLeft", "LeftStickRight", "LeftStickUp", "LeftStickDown", "TriggerRight", "TriggerLeft", "RightStickLeft", "RightStickRight", "RightStickUp", "RightStickDown", "DPadLeft", "DPadRight", "DPadUp", "DPadDown", "JoystickUp", "JoystickDown" };

	/// <summary>
	/// Static state is reset before init because init registers into inputDefinitions, so a new
	/// manager starts without an earlier instance's registrations.
	/// </summary>
	public void Awake()
	{
		DontDestroyOnLoad(this);
		instance = this;
		inputDefinitions = new Dictionary<string, WbInputDefinition>();
		activeInput = null;
		activeInputAlt = false;
		buttonsToSwitchValues = new List<WbInputDefinition>();
		init();
	}

	public void Update()
	{
		// A bound key held, or a bound axis past 0.55, sets the input to 1 and letting go sets it to
		// 0. axisActive remembers what keys and axes hold, so the HUD widgets' values are otherwise
		// left alone.
		foreach (WbInputDefinition definition in inputDefinitions.Values)
		{
			// An axis name is only read when its axis flag is set, because currentKeyCodeName
			// otherwise holds a key name.
			bool held = Input.GetKey(definition.getKeyCode()) || Input.GetKey(definition.getAltKeyCode())
				|| (definition.currentKeyAxis && Input.GetAxis(definition.currentKeyCodeName) > 0.55f)
				|| (definition.currentAltKeyAxis && Input.GetAxis(definition.currentAltKeyCodeName) > 0.55f);
			// Writing only on a transition keeps the previous state for edge checks: pressing
			// gives lastUIValue 0 and uiValue 1, which getInputDown reads as a press.
			if (held != definition.axisActive)
			{
				definition.axisActive = held;
				definition.lastUIValue = definition.uiValue;
				definition.uiValue = held ? 1f : 0f;
			}
		}
	}

	public void LateUpdate()
	{
		foreach (KeyValuePair<string, WbInputDefinition> definition in inputDefinitions)
		{
			// axisDown and axisAltDown are released once the bound axis reading falls below 0.55.
			if (definition.Value.currentKeyAxis || definition.Value.currentAltKeyAxis)
			{
				if (definition.Value.axisDown && Input.GetAxis(definition.Value.currentKeyCodeName) < 0.55f)
				{
					definition.Value.axisDown = false;
				}
				if (definition.Value.axisAltDown && Input.GetAxis(definition.Value.currentAltKeyCodeName) < 0.55f)
				{
					definition.Value.axisAltDown = false;
				}
			}
		}
		// Syncing lastUIValue to uiValue ends the edge, so getInputDown or getInputUp for that
		// input returns false from then on until Update sees another change.
		if (buttonsToSwitchValues.Count > 0)
		{
			foreach (WbInputDefinition definition2 in buttonsToSwitchValues)
			{
				definition2.lastUIValue = definition2.uiValue;
			}
			buttonsToSwitchValues.Clear();
		}
	}

	/// <summary>
	/// Capture runs here because listenToInput reads Event.current, which is set during GUI calls.
	/// </summary>
	public void OnGUI()
	{
		if (WbAdministration.gamePaused && (WbInputScreen.instance != null) && WbInputScreen.instance.enabled)
		{
			foreach (WbInputGroup inputGroup in inputGroups)
			{
				foreach (WbInputDefinition definition in inputGroup.inputDefinitions)
				{
					// Every listening definition is passed on, but listenToInput returns at once
					// for all but activeInput and leaves their flags as they are.
					if (definition.listenToInput || definition.listenToAltInput)
					{
						listenToInput(definition, inputGroup, definition.listenToAltInput);
					}
				}
			}
		}
	}

	/// <summary>
	/// Must run before any query, since definitions only enter inputDefinitions here; each
	/// definition's init also loads its saved bindings.
	/// </summary>
	public void init()
	{
		foreach (WbInputGroup inputGroup in inputGroups)
		{
			foreach (WbInputDefinition definition in inputGroup.inputDefinitions)
			{
				definition.init();
			}
		}
		initialized = true;
	}

	/// <summary>
	/// Tries, in order, a key event, a polled range of key codes and the axes, binds what it finds
	/// to the main or alternate slot of definition, and first removes that same binding from the
	/// rest of the group.
	/// </summary>
	public static void listenToInput(WbInputDefinition definition, WbInputGroup inputGroup, bool altKey)
	{
		if (definition != activeInput)
		{
			return;
		}
		// A call for the slot that is not being edited turns off that slot's flag and stops. For
		// example, altKey true with activeInputAlt false clears listenToAltInput and returns.
		if (altKey)
		{
			if (!activeInputAlt)
			{
				definition.listenToAltInput = false;
				return;
			}
			definition.listenToInput = false;
		}
		if (!altKey)
		{
			if (activeInputAlt)
			{
				definition.listenToInput = false;
				return;
			}
			definition.listenToAltInput = false;
		}
		bool acceptInput = true;
		// Only one definition listens at a time, so every other definition in every group stops
		// listening.
		foreach (WbInputGroup iGroup in instance.inputGroups)
		{
			foreach (WbInputDefinition iDefinition in iGroup.inputDefinitions)
			{
				if (iDefinition != definition)
				{
					iDefinition.listenToInput = false;
					iDefinition.listenToAltInput = false;
				}
			}
		}
		// Escape ends listening without changing a binding. Any other key is first removed from
		// every main and alternate slot in this group, so one key drives only one input of the
		// group.
		if (Event.current.type == EventType.KeyDown)
		{
			if (Event.current.keyCode != KeyCode.Escape)
			{
				foreach (WbInputDefinition iDefinition in inputGroup.inputDefinitions)
				{
					if (iDefinition.getKeyCode() == Event.current.keyCode)
					{
						iDefinition.setKeyCode(KeyCode.None);
					}
					if (iDefinition.getAltKeyCode() == Event.current.keyCode)
					{
						iDefinition.setAltKeyCode(KeyCode.None);
					}
				}
				if (!altKey)
				{
					definition.setKeyCode(Event.current.keyCode);
				}
				else
				{
					definition.setAltKeyCode(Event.current.keyCode);
				}
			}
			definition.listenToInput = false;
			definition.listenToAltInput = false;
			// Any key event, Escape included, ends the call before key codes and axes are checked.
			acceptInput = false;
		}
		if (!acceptInput)
		{
			return;
		}
		// Codes in this range are polled with Input.GetKey and bound like a key event. The loop
		// does not stop at a hit, so if several are held, the highest code ends up bound.
		for (int i = 350; i < 409; i++)
		{
			if ((Input.GetKey((KeyCode)i)) && (Event.current.keyCode != KeyCode.Escape))
			{
				foreach (WbInputDefinition iDefinition in inputGroup.inputDefinitions)
				{
					if ((int)iDefinition.getKeyCode() == i)
					{
						iDefinition.setKeyCode(KeyCode.None);
					}
					if ((int)iDefinition.getAltKeyCode() == i)
					{
						iDefinition.setAltKeyCode(KeyCode.None);
					}
				}
				if (!altKey)
				{
					definition.setKeyCode((KeyCode)i);
				}
				else
				{
					definition.setAltKeyCode((KeyCode)i);
				}
				definition.listenToInput = false;
				definition.listenToAltInput = false;
				acceptInput = false;
			}
		}
		if (!acceptInput)
		{
			return;
		}
		// Any reading above 0.55 is taken, and a later match overwrites an earlier one, so the
		// last name and suffix in this order wins.
		string gotAxisName = string.Empty;
		foreach (string aName in axisNames)
		{
			for (int i = 1; i <= 4; i++)
			{
				if ((Input.GetAxis(aName + i) > 0.55f) && (Event.current.keyCode != KeyCode.Escape))
				{
					gotAxisName = aName + i;
				}
			}
		}
		// A definition in the group already bound to this axis ends up bound to KeyCode.None, not
		// its default, because setKeyCode stores the name None.
		if (gotAxisName != string.Empty)
		{
			foreach (WbInputDefinition iDefinition in inputGroup.inputDefinitions)
			{
				if (iDefinition.currentKeyCodeName == gotAxisName)
				{
					iDefinition.currentKeyAxis = false;
					iDefinition.currentKeyCodeName = string.Empty;
					iDefinition.setKeyCode(KeyCode.None);
				}
				if (iDefinition.currentAltKeyCodeName == gotAxisName)
				{
					iDefinition.currentAltKeyAxis = false;
					iDefinition.currentAltKeyCodeName = string.Empty;
					iDefinition.setAltKeyCode(KeyCode.None);
				}
			}
			if (!altKey)
			{
				definition.setAxis(gotAxisName);
				definition.currentKeyAxis = true;
			}
			else
			{
				definition.setAltAxis(gotAxisName);
				definition.currentAltKeyAxis = true;
			}
			definition.listenToInput = false;
			definition.listenToAltInput = false;
			acceptInput = false;
		}
	}

	/// <summary>
	/// All button queries return false while paused, while a loading screen is active, or for an
	/// unknown id.
	/// </summary>
	public static bool getInput(string inputId)
	{
		if (!WbAdministration.gamePaused && inputDefinitions.ContainsKey(inputId) && !WbLoadingScreen.isActive() && inputDefinitions[inputId].uiValue == 1f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Exact float comparison works because Update only writes 0 or 1. Reading a press queues the
	/// definition so LateUpdate ends the edge.
	/// </summary>
	public static bool getInputDown(string inputId)
	{
		if (!WbAdministration.gamePaused && inputDefinitions.ContainsKey(inputId) && !WbLoadingScreen.isActive() && inputDefinitions[inputId].uiValue == 1f && inputDefinitions[inputId].lastUIValue == 0f)
		{
			buttonsToSwitchValues.Add(inputDefinitions[inputId]);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Mirror of getInputDown for a release: uiValue is 0 after a lastUIValue of 1.
	/// </summary>
	public static bool getInputUp(string inputId)
	{
		if (!WbAdministration.gamePaused && inputDefinitions.ContainsKey(inputId) && !WbLoadingScreen.isActive() && inputDefinitions[inputId].uiValue == 0f && inputDefinitions[inputId].lastUIValue == 1f)
		{
			buttonsToSwitchValues.Add(inputDefinitions[inputId]);
			return true;
		}
		return false;
	}

	/// <summary>
	/// While paused or loading, this returns defaultUIValue, which starts at 0.5, instead of the
	/// live value.
	/// </summary>
	public static float getAnalogInput(string inputId)
	{
		if (!WbAdministration.gamePaused && inputDefinitions.ContainsKey(inputId) && !WbLoadingScreen.isActive())
		{
			return inputDefinitions[inputId].uiValue;
		}
		return inputDefinitions[inputId].defaultUIValue;
	}

	/// <summary>
	/// Returns the default key's name while no binding is stored. An axis binding reads as None,
	/// and an unknown id gives an empty string.
	/// </summary>
	public static string getKeyName(string inputId)
	{
		if (inputDefinitions.ContainsKey(inputId))
		{
			return inputDefinitions[inputId].getKeyCode().ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// After this, getKeyCode and getAltKeyCode fall back to the defaults parsed in init.
	/// </summary>
	public static void resetToDefault()
	{
		foreach (WbInputGroup inputGroup in instance.inputGroups)
		{
			foreach (WbInputDefinition iDefinition in inputGroup.inputDefinitions)
			{
				iDefinition.resetKeyCodeToDefault();
			}
		}
	}

	/// <summary>
	/// Needs instance to exist. An empty array adds nothing. The parameter hides the static map,
	/// but def.init registers into WbInputManager.inputDefinitions by its full name.
	/// </summary>
	public static void addInputDefinitions(string groupNameId, WbInputDefinition[] inputDefinitions)
	{
		if (inputDefinitions.Length > 0)
		{
			WbInputGroup iGroup = new WbInputGroup();
			iGroup.groupNameId = groupNameId;
			iGroup.enabled = true;
			iGroup.inputDefinitions = inputDefinitions;
			foreach (WbInputDefinition def in inputDefinitions)
			{
				def.init();
			}
			// Arrays have a fixed size, so the groups are copied into a list, extended and written
			// back.
			List<WbInputGroup> inputGroupsList = new List<WbInputGroup>(instance.inputGroups);
			inputGroupsList.Add(iGroup);
			instance.inputGroups = inputGroupsList.ToArray();
		}
	}

	/// <summary>
	/// Deletes every PlayerPrefs key, not only the input bindings.
	/// </summary>
	[ContextMenu("Remove Input Manager Player Prefs")]
	public void removeSerialPlayerPrefs()
	{
		PlayerPrefs.DeleteAll();
	}
}
/// <summary>
/// One named input with a main and an alternate binding, plus the values WbInputManager uses for
/// button edges.
/// </summary>
[Serializable]
public class WbInputDefinition
{
	public string inputDescriptionId;
	public string defaultKeyCodeName;
	public string defaultAltKeyCodeName;
	[HideInInspector]
	public bool listenToInput;
	[HideInInspector]
	public bool listenToAltInput;
	/// <summary>
	/// An empty string means the default key is in use. Otherwise this holds a KeyCode name, or an
	/// axis name when currentKeyAxis is set.
	/// </summary>
	[HideInInspector]
	public string currentKeyCodeName = string.Empty;
	[HideInInspector]
	public string currentAltKeyCodeName = string.Empty;
	/// <summary>
	/// Parsed from the current names; the defaults are parsed in init from the default names.
	/// </summary>
	private KeyCode currentKeyCode;
	private KeyCode currentAltKeyCode;
	private KeyCode defaultKeyCode;
	private KeyCode defaultAltKeyCode;
	[HideInInspector]
	public bool currentKeyAxis;
	[HideInInspector]
	public bool currentAltKeyAxis;
	[HideInInspector]
	public bool axisActive;
	[HideInInspector]
	public bool axisDown;
	[HideInInspector]
	public bool axisAltDown;
	/// <summary>
	/// Returned by getAnalogInput while paused or loading.
	/// </summary>
	[HideInInspector]
	public float defaultUIValue = 0.5f;
	[HideInInspector]
	public float uiValue;
	[HideInInspector]
	public float lastUIValue;

	/// <summary>
	/// Registration is skipped for an empty or already taken id. A saved value with the axis_
	/// prefix restores an axis, so axis_DPadUp2 gives axis DPadUp2, and anything else is parsed as
	/// a key name.
	/// </summary>
	public void init()
	{
		if (inputDescriptionId != string.Empty)
		{
			if (!WbInputManager.inputDefinitions.ContainsKey(inputDescriptionId))
			{
				WbInputManager.inputDefinitions.Add(inputDescriptionId, this);
			}
		}
		defaultKeyCode = convertToKeyCode(defaultKeyCodeName);
		defaultAltKeyCode = convertToKeyCode(defaultAltKeyCodeName);
		// Restores the bindings that setKeyCode, setAltKeyCode, setAxis and setAltAxis saved.
		string saved = PlayerPrefs.GetString("input_" + inputDescriptionId, string.Empty);
		// Restoring through the setters writes the same value back to PlayerPrefs.
		if (saved.StartsWith("axis_"))
			setAxis(saved.Substring(5));
		else if (saved != string.Empty)
			setKeyCode(convertToKeyCode(saved));
		saved = PlayerPrefs.GetString("inputAlt_" + inputDescriptionId, string.Empty);
		if (saved.StartsWith("axis_"))
			setAltAxis(saved.Substring(5));
		else if (saved != string.Empty)
			setAltKeyCode(convertToKeyCode(saved));
	}

	/// <summary>
	/// Falls back to the default only while no binding is stored; a stored name that fails to parse
	/// gives KeyCode.None.
	/// </summary>
	public KeyCode getKeyCode()
	{
		if (currentKeyCodeName == string.Empty)
		{
			return defaultKeyCode;
		}
		return currentKeyCode;
	}

	public KeyCode getAltKeyCode()
	{
		if (currentAltKeyCodeName == string.Empty)
		{
			return defaultAltKeyCode;
		}
		return currentAltKeyCode;
	}

	/// <summary>
	/// The key is saved by name and then parsed back. KeyCode.None is saved as None, so the slot
	/// stays unbound instead of reverting to its default.
	/// </summary>
	public void setKeyCode(KeyCode key)
	{
		PlayerPrefs.SetString("input_" + inputDescriptionId, key.ToString());
		currentKeyCodeName = key.ToString();
		currentKeyAxis = false;
		currentKeyCode = convertToKeyCode(currentKeyCodeName);
	}

	public void setAltKeyCode(KeyCode key)
	{
		PlayerPrefs.SetString("inputAlt_" + inputDescriptionId, key.ToString());
		currentAltKeyCodeName = key.ToString();
		currentAltKeyAxis = false;
		currentAltKeyCode = convertToKeyCode(currentAltKeyCodeName);
	}

	/// <summary>
	/// Saves with the axis_ prefix that init looks for. currentKeyCode becomes None, so getKeyCode
	/// reports no key for this slot.
	/// </summary>
	public void setAxis(string axisName)
	{
		PlayerPrefs.SetString("input_" + inputDescriptionId, "axis_" + axisName);
		currentKeyCodeName = axisName;
		currentKeyAxis = true;
		currentKeyCode = KeyCode.None;
	}

	public void setAltAxis(string axisName)
	{
		PlayerPrefs.SetString("inputAlt_" + inputDescriptionId, "axis_" + axisName);
		currentAltKeyCodeName = axisName;
		currentAltKeyAxis = true;
		currentAltKeyCode = KeyCode.None;
	}

	/// <summary>
	/// Deletes both saved entries and empties both names, which makes the getters return the
	/// defaults again.
	/// </summary>
	public void resetKeyCodeToDefault()
	{
		if (PlayerPrefs.HasKey("input_" + inputDescriptionId))
		{
			PlayerPrefs.DeleteKey("input_" + inputDescriptionId);
		}
		if (PlayerPrefs.HasKey("inputAlt_" + inputDescriptionId))
		{
			PlayerPrefs.DeleteKey("inputAlt_" + inputDescriptionId);
		}
		currentKeyCodeName = string.Empty;
		currentKeyCode = KeyCode.None;
		currentKeyAxis = false;
		currentAltKeyCodeName = string.Empty;
		currentAltKeyCode = KeyCode.None;
		currentAltKeyAxis = false;
	}

	/// <summary>
	/// Parses without regard to case; an unknown or null name yields KeyCode.None.
	/// </summary>
	private KeyCode convertToKeyCode(string keyCodeName)
	{
		try
		{
			return (KeyCode)Enum.Parse(typeof(KeyCode), keyCodeName, true);
		}
		catch (Exception)
		{
			return KeyCode.None;
		}
	}
}
[Serializable]
public class WbInputGroup
{
	public string groupNameId;
	public WbInputDefinition[] inputDefinitions;
	public bool enabled = true;
}
