using UnityEngine;
using Xunit;

/// <summary>Keys reaching the game's inputs, and a key rebound on the input screen.</summary>
public class InputTests
{
	/// <summary>Counts the frames in which the game sees showTablet go down, as the GUI manager's Update asks.</summary>
	class TabletKeyReader : MonoBehaviour
	{
		public int downs;
		void Update() { if (WbInputManager.getInputDown("showTablet")) downs++; }
	}

	/// <summary>The start scene's administration (its Awake only), loading screen and input manager with the showTablet binding.</summary>
	static GameObject scene()
	{
		GameObject go = new GameObject("Administration");
		go.SetActive(false);
		go.AddComponent<WbAdministration>().enabled = false;
		go.AddComponent<WbLoadingScreen>();
		go.AddComponent<WbInputManager>().inputGroups = new[] { new WbInputGroup { groupNameId = "general", inputDefinitions = new[] {
			new WbInputDefinition { inputDescriptionId = "showTablet", defaultKeyCodeName = "Tab", defaultAltKeyCodeName = string.Empty } } } };
		go.SetActive(true);
		return go;
	}

	[Fact]
	public void keyBoundToShowTabletIsSeenDownOnce()
	{
		Frames.fresh();
		TabletKeyReader reader = scene().AddComponent<TabletKeyReader>();
		WbAdministration.setGamePaused(false);

		Input.setKey(KeyCode.Tab, true);
		Frames.run(2);
		Input.setKey(KeyCode.Tab, false);
		Frames.run(2);
		Assert.Equal(1, reader.downs);
	}

	[Fact]
	public void keyReboundOnTheInputScreenSurvivesARestart()
	{
		Frames.fresh();
		scene();
		WbTextManager.loadTexts();
		// The input screen as the paused game's tablet shows it, with its row templates.
		GameObject go = new GameObject("InputScreen");
		go.SetActive(false);
		WbInputScreen screen = go.AddComponent<WbInputScreen>();
		screen.inputAnchor = go.transform;
		GameObject groupRow = StandIn.prefab("inputGroupVisualization");
		screen.inputGroupVisualization = groupRow.AddComponent<WbUIInputGroupVisualization>();
		screen.inputGroupVisualization.groupLabel = label(groupRow);
		GameObject row = StandIn.prefab("inputVisualization");
		WbUIInputVisualization visual = screen.inputVisualization = row.AddComponent<WbUIInputVisualization>();
		visual.descriptionLabel = label(row); visual.keyLabel = label(row); visual.altKeyLabel = label(row);
		visual.keyCheckbox = new GameObject("keyCheckbox").AddComponent<UICheckbox>();
		visual.keyCheckbox.transform.parent = row.transform;
		visual.altKeyCheckbox = new GameObject("altKeyCheckbox").AddComponent<UICheckbox>();
		visual.altKeyCheckbox.transform.parent = row.transform;
		go.SetActive(true);

		// The row's key box clicked, then T pressed.
		go.GetComponentInChildren<WbUIInputVisualization>().keyCheckbox.SendMessage("OnClick");
		Input.setKey(KeyCode.T, true);
		Frames.run();
		Input.setKey(KeyCode.T, false);
		Assert.Equal("T", WbInputManager.getKeyName("showTablet"));

		StandIn.quit();
		Frames.restart();
		scene();
		Assert.Equal("T", WbInputManager.getKeyName("showTablet"));
	}

	static WbUILabel label(GameObject parent)
	{
		GameObject go = new GameObject("label");
		go.transform.parent = parent.transform;
		go.AddComponent<UILabel>();
		return go.AddComponent<WbUILabel>();
	}
}
