using UnityEngine;
using Xunit;
using static Frames;

/// <summary>Keys reaching the game's inputs, and keys rebound on the input screen.</summary>
public class InputTests
{
	[Fact]
	public void keyBoundToVehicleSelectionIsSeenDownOnce()
	{
		play();
		// Held for two frames, V is seen down once: the quick selection opens (seen down again, it would close).
		hold(KeyCode.V, 2);
		Assert.True(WbGUIManager.instance.vehicleQuickSelection.vehicleMenu.activeSelf);
	}

	[Fact]
	public void keyReboundOnTheInputScreenSurvivesARestart()
	{
		play();
		// On the tablet's options, showTablet's key box clicked, then T pressed.
		tablet(home => home.wbButtonOptions);
		foreach (WbUIInputVisualization row in Object.FindObjectsOfType(typeof(WbUIInputVisualization)))
			if (row.descriptionLabel.GetComponent<UILabel>().text == "showTablet") click(row.keyCheckbox.gameObject);
		Input.setKey(KeyCode.T, true);
		run();
		Input.setKey(KeyCode.T, false);
		Assert.Equal("T", WbInputManager.getKeyName("showTablet"));

		startAgain();
		Assert.Equal("T", WbInputManager.getKeyName("showTablet"));
	}

	[Fact]
	public void miniExcavatorDrivesByTheKeyReboundOnItsOwnAccelerateRow()
	{
		play();
		// On the tablet's options, the second vehicle's (the mini excavator's) accelerate row clicked, then K pressed.
		tablet(home => home.wbButtonOptions);
		int n = 0;
		foreach (WbUIInputVisualization row in Object.FindObjectsOfType(typeof(WbUIInputVisualization)))
			if (row.descriptionLabel.GetComponent<UILabel>().text == "accelerate" && n++ == 1) click(row.keyCheckbox.gameObject);
		hold(KeyCode.K, 1);
		closeTablet();
		WbVehicle excavator = pick("miniExcavator_IOS");
		hold(KeyCode.K, 60);
		Assert.True(excavator.getVehicleSpeed() > 0f);
	}
}
