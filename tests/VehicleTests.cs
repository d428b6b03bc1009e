using System;
using UnityEngine;
using Xunit;
using static Frames;

/// <summary>The started game's vehicles, through the start's scene builders, driven by keys: the truck a new profile
/// starts in, and the mini excavator with its work mode (a hydraulic arm).</summary>
public class VehicleTests : ErrorsFail
{
	[Fact]
	public void keysDriveSteerBrakeAndReverseTheTruck()
	{
		play();
		WbVehicle truck = WbVehicleManager.instance.currentVehicle;
		WheelCollider fl = truck.vehicleControl.wheelFL.getWheelCollider(), fr = truck.vehicleControl.wheelFR.getWheelCollider();
		Vector3 start = truck.transform.position;

		// The throttle drives all four wheels: the truck gathers speed along its heading, tens of km/h in seconds.
		Input.setKey(KeyCode.UpArrow, true);
		run(100);
		float early = truck.getVehicleSpeed();
		run(100);
		Assert.InRange(early, 2f, truck.getVehicleSpeed() - 0.5f);
		Assert.InRange(truck.getVehicleDisplaySpeed(), 30f, 60f);
		Assert.True(Vector3.Dot(truck.transform.position - start, Vector3.forward) > 10f);
		Assert.Equal(start.y, truck.transform.position.y, 3);

		// Right lock: the inner wheel at steerMax01, the outer one by Ackermann (track 2.4, wheelbase 4); the heading turns right.
		Input.setKey(KeyCode.RightArrow, true);
		run(25);
		Assert.Equal(45f, fr.steerAngle, 3);
		Assert.Equal(32.01f, fl.steerAngle, 1);
		Assert.InRange(truck.transform.eulerAngles.y, 10f, 180f);

		// The brake pedal slows the truck to a standstill, which engages reverse: then it drives backwards.
		Input.setKey(KeyCode.UpArrow, false);
		Input.setKey(KeyCode.RightArrow, false);
		Input.setKey(KeyCode.DownArrow, true);
		run(50);
		Assert.Equal("D", truck.vehicleControl.getGear());
		run(100);
		Assert.Equal("R", truck.vehicleControl.getGear());
		Assert.True(truck.getVehicleSpeed() < -1f);

		// The handbrake stops it.
		Input.setKey(KeyCode.DownArrow, false);
		Input.setKey(KeyCode.Space, true);
		run(50);
		Assert.Equal(0f, truck.getVehicleSpeed());
	}

	[Fact]
	public void modeKeyCyclesTheFunctionGroupsOnlyBelowTheSpeedLimit()
	{
		play();
		WbVehicle excavator = pick("miniExcavator_IOS");
		// Rolling at 5 m/s, above the 2.5 limit: the switch is refused with a message.
		excavator.rigidbody.velocity = new Vector3(0, 0, 5);
		run();
		hold(KeyCode.E, 1);
		Assert.Equal("drive", excavator.getCurrentComponentGroupName());
		WbUIMessageWindow shown = (WbUIMessageWindow)UnityEngine.Object.FindObjectsOfType(typeof(WbUIMessageWindow))[0];
		Assert.Equal("tooFastToChangeMode", shown.infoTextData.text);

		excavator.rigidbody.velocity = Vector3.zero;
		run();
		hold(KeyCode.E, 1);
		Assert.Equal("miniExcavator", excavator.getCurrentComponentGroupName());
		// The drive group rests in work mode: the throttle key no longer reaches the control.
		Input.setKey(KeyCode.UpArrow, true);
		run(3);
		Assert.Equal(0f, excavator.vehicleControl.getMotor());
		hold(KeyCode.E, 1);
		Assert.Equal("drive", excavator.getCurrentComponentGroupName());
	}

	[Fact]
	public void armFollowsItsKeysAndStopsAtItsLimit()
	{
		play();
		WbVehicle excavator = pick("miniExcavator_IOS");
		WbRotationLimitComponent arm = excavator.GetComponentInChildren<WbRotationLimitComponent>();
		AudioSource engine = excavator.vehicleSound.engineAudio;
		float idle = engine.pitch;
		hold(KeyCode.E, 1);

		Input.setKey(KeyCode.W, true);
		run(25);
		Assert.InRange(arm.rotationState, 0.45f, 0.55f);
		Assert.Equal(arm.rotationState * 60f, Quaternion.Angle(Quaternion.identity, arm.transform.localRotation), 1);
		Assert.True(engine.pitch > idle);

		run(30);
		Assert.Equal(1f, arm.rotationState);
		Assert.Equal(60f, Quaternion.Angle(Quaternion.identity, arm.transform.localRotation), 1);
		Assert.Equal(idle, engine.pitch);

		Input.setKey(KeyCode.W, false);
		Input.setKey(KeyCode.S, true);
		run(10);
		Assert.InRange(arm.rotationState, 0.75f, 0.85f);
	}
}
