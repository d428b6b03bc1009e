using UnityEngine;

/// <summary>
/// Turns the player's driving inputs into the vehicle control's inputs and reports the vehicle's
/// speed. The inputs come from keys and from the HUD: the steering slider feeds steerLeft and
/// steerRight, the accelerating slider (or button) accelerate and brake; with tilt steering on, on a
/// phone or tablet, the device's tilt steers too.
/// </summary>
public class WbVehicleInput : WbVehicleComponent
{
	public const string ACCELERATE = "accelerate";
	public const string BRAKE = "brake";
	public const string STEER_LEFT = "steerLeft";
	public const string STEER_RIGHT = "steerRight";
	public const string HANDBRAKE = "handbrake";

	/// <summary>
	/// Below this speed in m/s the brake pedal selects reverse, and the accelerator drive again.
	/// </summary>
	public float gearChangeSpeed = 0.5f;

	/// <summary>
	/// Forward speed in m/s, negative while reversing; measured in every mode.
	/// </summary>
	public float vehicleSpeed
	{
		get { return transform.InverseTransformDirection(rigidbody.velocity).z; }
	}
	/// <summary>
	/// Speed shown to the player, in km/h whatever the direction.
	/// </summary>
	public float vehicleDisplaySpeed
	{
		get { return Mathf.Abs(vehicleSpeed) * 3.6f; }
	}

	private WbVehicleControl vehicleControl;

	public void Awake()
	{
		inputDefinitions = new WbInputDefinition[] {
			createInputDefinition(ACCELERATE, "UpArrow"),
			createInputDefinition(BRAKE, "DownArrow"),
			createInputDefinition(STEER_LEFT, "LeftArrow"),
			createInputDefinition(STEER_RIGHT, "RightArrow"),
			createInputDefinition(HANDBRAKE, "Space")
		};
	}

	public override void initComponent()
	{
		vehicleControl = vehicle.vehicleControl;
	}

	public override void processInputs()
	{
		float accelerate = getInput(ACCELERATE);
		float brake = getInput(BRAKE);
		float steer = getInput(STEER_RIGHT) - getInput(STEER_LEFT);
		// With tilt steering on, a phone or tablet tilted sideways (right side down) steers right; at
		// the default sensitivity 0.5, half a g of sideways tilt gives full lock.
		if (WbSystemSettings.wbPlatform.isMobile && WbGUIManager.getAccelerometer())
		{
			steer = Mathf.Clamp(steer + Input.acceleration.x * WbGUIManager.getAccelerometerSensitivity() * 4.0f, -1.0f, 1.0f);
		}

		vehicleControl.steerInput = steer;

		if (vehicle.vehicleType == WbVehicleType.TrackDrive)
		{
			// Each pedal drives both tracks; steering speeds one up and slows the other, so
			// steering alone turns the machine on the spot.
			float drive = accelerate - brake;
			vehicleControl.trackDriveLeftInput = Mathf.Clamp(drive + steer, -1.0f, 1.0f);
			vehicleControl.trackDriveRightInput = Mathf.Clamp(drive - steer, -1.0f, 1.0f);
			return;
		}

		// Automatic gear: braking to (nearly) a standstill engages reverse, accelerating from it
		// engages drive. The pedal of the engaged direction drives and the other one brakes.
		if (vehicleControl.gearInput >= 0 && brake > 0.0f && vehicleSpeed < gearChangeSpeed)
		{
			vehicleControl.gearInput = -1;
		}
		else if (vehicleControl.gearInput <= 0 && accelerate > 0.0f && vehicleSpeed > -gearChangeSpeed)
		{
			vehicleControl.gearInput = 1;
		}

		vehicleControl.motorInput = (vehicleControl.gearInput < 0) ? brake : accelerate;
		vehicleControl.brakeInput = (vehicleControl.gearInput < 0) ? accelerate : brake;
		vehicleControl.handbrakeInput = getInput(HANDBRAKE);
	}

	/// <summary>
	/// An input's amount from 0 to 1. Inputs rest at 0 or, the HUD sliders', at 0.5, and are full
	/// at 1; a blocked input counts as 0.
	/// </summary>
	private float getInput(string inputId)
	{
		if (isInputBlocked(inputId))
		{
			return 0.0f;
		}
		return Mathf.Clamp01(WbInputManager.getAnalogInput(inputId) * 2.0f - 1.0f);
	}

	private WbInputDefinition createInputDefinition(string inputId, string defaultKey)
	{
		// The input manager reads and saves an input by its id alone: every vehicle's row shares the
		// definition registered under it.
		if (WbInputManager.inputDefinitions.ContainsKey(inputId))
		{
			return WbInputManager.inputDefinitions[inputId];
		}
		WbInputDefinition inputDefinition = new WbInputDefinition();
		inputDefinition.inputDescriptionId = inputId;
		inputDefinition.defaultKeyCodeName = defaultKey;
		return inputDefinition;
	}
}
