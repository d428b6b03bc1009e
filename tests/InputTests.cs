using UnityEngine;
using Xunit;
using static Frames;

/// <summary>Keys reaching the game's inputs, keys rebound on the input screen, and the HUD's touch controls.</summary>
public class InputTests : ErrorsFail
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
		run();
		// A vehicle's group is headed by the vehicle's name.
		Assert.Contains(Object.FindObjectsOfType(typeof(WbUIInputGroupVisualization)), g => ((WbUIInputGroupVisualization)g).groupLabel.GetComponent<UILabel>().text == "Mini Excavator");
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

	[Fact]
	public void miniExcavatorOnAndroidRaisesItsArmByItsStickShowsItsEuroGroupWithTheOptionAndIsResetByItsButton()
	{
		play(RuntimePlatform.Android);
		WbRotationLimitComponent arm = work("miniExcavator_IOS").GetComponentsInChildren<WbRotationLimitComponent>()[0];
		// The mode's stick dragged up raises the arm.
		Program.drag(find<WbUIThumbstick>().gameObject, 20, new Vector2(0f, 100f));
		Assert.True(arm.rotationState > 0.5f);
		// With the euro controls on, the euro group's stick has the arm on left/right.
		tablet(home => home.wbButtonOptions);
		click(find<WbOptionsScreen>().excavatorEuroControls.gameObject);
		closeTablet();
		Assert.Equal("miniExcavatorArmUp", ((WbUIThumbstick)Assert.Single(Object.FindObjectsOfType(typeof(WbUIThumbstick)))).inputLeft);
		// The reset button lowers the arm again.
		Program.click("buttonResetVehicle");
		run(40, 0.05f);
		Assert.Equal(0f, arm.rotationState);
	}

	[Fact]
	public void hudDraggedOnAndroidTurnsTheOrbitCameraAndPinchedZoomsIt()
	{
		play(RuntimePlatform.Android);
		WbCamera view = WbCameraManager.instance.activeCamera;
		GameObject hud = WbGUIManager.instance.hudPanel.gameObject;
		float far = Vector3.Distance(view.transform.position, view.target.position);
		// A finger drawn 100 pixels across the HUD turns the camera round the truck by 20 degrees.
		Program.drag(hud, 20, new Vector2(100f, 0f));
		run(100, 0.05f);
		Assert.Equal(20f, view.transform.eulerAngles.y, 0);
		// Two fingers spread 50 pixels apart bring it 5 m closer.
		Program.drag(hud, 20, new Vector2(-25f, 0f), new Vector2(25f, 0f));
		run(100, 0.05f);
		Assert.Equal(far - 5f, Vector3.Distance(view.transform.position, view.target.position), 1);
	}

	[Fact]
	public void forkliftsSpecialFunctionButtonTakesThePallet()
	{
		play();
		tutorial("tutorial02b-Forklift", "forklift_IOS");
		WbVehicle forklift = WbVehicleManager.instance.currentVehicle;
		// Entering, the forks hold nothing, which the button lets go; set under the task's pallet, the button takes it.
		Program.click("buttonSpecialVehicleFunction");
		GameObject pallet = find<WbCargoObject>().gameObject;
		Transform forks = forklift.GetComponentInChildren<WbParentComponent>().transform;
		forklift.setVehicle(pallet.transform.position - forklift.transform.rotation * new Vector3(0f, 0f, forks.localPosition.z), forklift.transform.rotation);
		run(2);
		Program.click("buttonSpecialVehicleFunction");
		run(2);
		Assert.Same(forks, pallet.transform.parent);
	}
}
