using System;
using UnityEngine;
using Xunit;

/// <summary>A truck template (drive mode: control, input, engine sound, four wheels, camera; arm mode: a hydraulic
/// arm) that WbVehicleManager instantiates and enables as the game start does, driven by keys.</summary>
public class VehicleTests : IDisposable
{
	readonly Action<string> log = Debug.output;

	/// <summary>An error the frame loop logs (an exception in a script) fails the test.</summary>
	public VehicleTests() { Debug.output = line => { Assert.False(line.StartsWith("Error"), line); log(line); }; }

	public void Dispose()
	{
		Debug.output = log;
		WbAdministration.gameStarted = WbAdministration.gamePaused = false;
	}

	static T part<T>(GameObject parent) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	static WbUILabel label(GameObject parent) { return part<UILabel>(parent).gameObject.AddComponent<WbUILabel>(); }

	static WbVehicleWheel wheel(GameObject body, float x, float z)
	{
		WbVehicleWheel w = part<WbVehicleWheel>(body);
		w.transform.localPosition = new Vector3(x, 0.5f, z);
		return w;
	}

	/// <summary>The managers the vehicle reports to, wired as a scene wires them, and the started truck on the ground.</summary>
	static WbVehicle startTruck()
	{
		Frames.fresh();
		BoxCollider street = new GameObject("Street").AddComponent<BoxCollider>();
		street.size = new Vector3(100, 1, 100);
		street.transform.position = new Vector3(0, -0.5f, 0);

		GameObject t = StandIn.prefab("Truck");
		t.AddComponent<Rigidbody>();
		WbVehicle truck = t.AddComponent<WbVehicle>();
		truck.vehicleID = "truck";
		truck.unlockedFromStart = true;
		WbVehicleControl control = t.AddComponent<WbVehicleControl>();
		control.functionGroup = t.AddComponent<WbVehicleInput>().functionGroup = "drive";
		WbVehicleSound sound = t.AddComponent<WbVehicleSound>();
		sound.functionGroup = "drive";
		sound.alwaysUpdate = true;
		sound.engineAudio = t.AddComponent<AudioSource>();
		control.wheelFL = wheel(t, -1, 1.5f); control.wheelFR = wheel(t, 1, 1.5f);
		control.wheelRL = wheel(t, -1, -1.5f); control.wheelRR = wheel(t, 1, -1.5f);
		part<WbCameraTarget>(t).defaultTargetForVehicleMode = true;
		WbRotationLimitComponent arm = part<WbRotationLimitComponent>(t);
		arm.functionGroup = "arm";
		arm.buttonLeftName = "armUp"; arm.buttonLeftDefaultKey = "W";
		arm.buttonRightName = "armDown"; arm.buttonRightDefaultKey = "S";
		arm.endRotation = new Vector3(-60, 0, 0);
		arm.rotationCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));

		GameObject scene = new GameObject("Scene");
		scene.SetActive(false);
		WbInputDefinition modeKey = new WbInputDefinition { inputDescriptionId = "switchVehicleMode", defaultKeyCodeName = "M" };
		scene.AddComponent<WbInputManager>().inputGroups = new[] { new WbInputGroup { groupNameId = "game", inputDefinitions = new[] { modeKey } } };
		scene.AddComponent<WbLoadingScreen>();
		scene.AddComponent<WbAudioManager>();
		scene.AddComponent<WbAdministration>().enabled = false;
		scene.AddComponent<WbPlayerManager>();
		WbGUIManager gui = scene.AddComponent<WbGUIManager>();
		gui.startScreen = part<WbUIStartScreen>(scene);
		gui.hudPanel = part<UIPanel>(scene);
		gui.tabletPanel = part<UIPanel>(scene);
		gui.labelCameraCount = label(scene);
		WbUIVehicleInfoBox box = gui.vehicleInfoBox = part<WbUIVehicleInfoBox>(scene);
		box.sliderFillState = part<UISlider>(scene);
		box.buttonVehicleMode = part<BoxCollider>(scene).gameObject.AddComponent<UIButton>();
		box.buttonSpecialVehicleFunction = part<BoxCollider>(scene).gameObject.AddComponent<UIButton>();
		box.spriteSpecialVehicleFunction = part<UISprite>(scene);
		box.labelVehicleSpeed = label(scene);
		scene.AddComponent<WbCameraManager>().activeCamera = part<Camera>(scene).gameObject.AddComponent<WbCamera>();
		WbDialogueManager dialogues = scene.AddComponent<WbDialogueManager>();
		GameObject window = StandIn.prefab("MessageWindow");
		WbUIMessageWindow message = dialogues.messageWindow = window.AddComponent<WbUIMessageWindow>();
		message.groupNormal = part<UIPanel>(window).gameObject;
		message.groupSmall = part<UIPanel>(window).gameObject;
		message.labelInfoText = label(window);
		message.buttonCloseInfoBox = part<UIPanel>(window).gameObject;
		WbVehicleManager vehicles = scene.AddComponent<WbVehicleManager>();
		vehicles.vehicles = new[] { truck };
		scene.SetActive(true);

		// What WbAdministration's Start and startGame do for the vehicle: texts, vehicles, the current one enabled, unpaused.
		WbTextManager.loadTexts();
		vehicles.init();
		vehicles.currentVehicle.enableVehicle();
		WbAdministration.setGamePaused(false);
		WbAdministration.gameStarted = true;
		Frames.run();
		return vehicles.currentVehicle;
	}

	static void press(KeyCode key)
	{
		Input.setKey(key, true);
		Frames.run();
		Input.setKey(key, false);
		Frames.run();
	}

	[Fact]
	public void steeringAndThrottleKeysSteerTheFrontWheelsAndDriveAllFour()
	{
		WbVehicle truck = startTruck();
		WheelCollider fl = truck.vehicleControl.wheelFL.getWheelCollider(), fr = truck.vehicleControl.wheelFR.getWheelCollider();
		WheelCollider rl = truck.vehicleControl.wheelRL.getWheelCollider();

		Input.setKey(KeyCode.UpArrow, true);
		Input.setKey(KeyCode.RightArrow, true);
		Frames.run(3);
		// Right lock: the inner wheel at steerMax01, the outer one by Ackermann (track 2, wheelbase 3).
		Assert.Equal(45f, fr.steerAngle, 3);
		Assert.Equal(30.96f, fl.steerAngle, 1);
		Assert.Equal(0f, rl.steerAngle);
		Assert.True(fl.motorTorque > 0 && rl.motorTorque > 0);
		Assert.Equal(0f, rl.brakeTorque);

		// Braking at a standstill engages reverse, so the brake key drives the wheels backwards.
		Input.setKey(KeyCode.UpArrow, false);
		Input.setKey(KeyCode.RightArrow, false);
		Input.setKey(KeyCode.DownArrow, true);
		Frames.run(3);
		Assert.Equal("R", truck.vehicleControl.getGear());
		Assert.True(rl.motorTorque < 0);
		Assert.Equal(0f, fr.steerAngle);
	}

	[Fact]
	public void modeKeyCyclesTheFunctionGroupsOnlyBelowTheSpeedLimit()
	{
		WbVehicle truck = startTruck();
		// Rolling at 5 m/s, above the 2.5 limit: the switch is refused with a message.
		truck.rigidbody.velocity = new Vector3(0, 0, 5);
		Frames.run();
		press(KeyCode.M);
		Assert.Equal("drive", truck.getCurrentComponentGroupName());
		WbUIMessageWindow shown = (WbUIMessageWindow)UnityEngine.Object.FindObjectOfType(typeof(WbUIMessageWindow));
		Assert.Equal("tooFastToChangeMode", shown.infoTextData.text);

		truck.rigidbody.velocity = Vector3.zero;
		Frames.run();
		press(KeyCode.M);
		Assert.Equal("arm", truck.getCurrentComponentGroupName());
		// The drive group rests in arm mode: the throttle key no longer reaches the control.
		Input.setKey(KeyCode.UpArrow, true);
		Frames.run(3);
		Assert.Equal(0f, truck.vehicleControl.getMotor());
		press(KeyCode.M);
		Assert.Equal("drive", truck.getCurrentComponentGroupName());
	}

	[Fact]
	public void armFollowsItsKeysAndStopsAtItsLimit()
	{
		WbVehicle truck = startTruck();
		WbRotationLimitComponent arm = truck.GetComponentInChildren<WbRotationLimitComponent>();
		AudioSource engine = truck.vehicleSound.engineAudio;
		float idle = engine.pitch;
		press(KeyCode.M);

		Input.setKey(KeyCode.W, true);
		Frames.run(25);
		Assert.InRange(arm.rotationState, 0.45f, 0.55f);
		Assert.Equal(arm.rotationState * 60f, Quaternion.Angle(Quaternion.identity, arm.transform.localRotation), 1);
		Assert.True(engine.pitch > idle);

		Frames.run(30);
		Assert.Equal(1f, arm.rotationState);
		Assert.Equal(60f, Quaternion.Angle(Quaternion.identity, arm.transform.localRotation), 1);
		Assert.Equal(idle, engine.pitch);

		Input.setKey(KeyCode.W, false);
		Input.setKey(KeyCode.S, true);
		Frames.run(10);
		Assert.InRange(arm.rotationState, 0.75f, 0.85f);
	}
}
