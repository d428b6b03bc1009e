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
		Vector3 parked = excavator.transform.position;
		// Steering alone runs the tracks against each other: the machine turns on the spot.
		hold(KeyCode.LeftArrow, 20);
		Assert.InRange(excavator.transform.eulerAngles.y, 180f, 350f);
		Assert.Equal(0f, Vector3.Distance(parked, excavator.transform.position), 2);

		// Driving at its 12 km/h, above the 2.5 m/s limit: the switch is refused with a message.
		Input.setKey(KeyCode.UpArrow, true);
		run(40, 0.05f);
		Assert.InRange(excavator.getVehicleDisplaySpeed(), 10f, 14f);
		Input.setKey(KeyCode.UpArrow, false);
		hold(KeyCode.E, 1);
		Assert.Equal("drive", excavator.getCurrentComponentGroupName());
		WbUIMessageWindow shown = find<WbUIMessageWindow>();
		Assert.Equal("tooFastToChangeMode", shown.infoTextData.text);

		run(40, 0.05f);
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

	[Fact]
	public void miniExcavatorDrivenOntoTheSiteMeetsItsTaskWhichEndsAndPays()
	{
		play();
		WbVehicle excavator = pick("miniExcavator_IOS");
		WbMissionGenerator generator = WbMissionGenerator.instance;
		// The short offer made a contract of mission11's first task: the mini excavator to the site.
		WbGeneratedMission offer = generator.getGeneratedMissions().Find(g => g.missionType == WbGeneratedMissionType.ShortMission);
		offer.missionData = generator.completeData["mission11"];
		offer.submissionIndicies = new System.Collections.Generic.List<int> { 0 };
		generator.startMission(offer.missionData, offer);
		run(20, 0.05f);
		closeStartWindow();
		WbMission mission = generator.currentMission;
		WbMissionCondition trigger = mission.subMissions[0].conditions[0].childConditions[0].childConditions[0];
		Assert.IsType<WbConditionVehicleTrigger>(trigger);

		// Jumped to the site's marker, 28 m off its middle: turned right, then straight on, the machine drives in.
		WbMapManager.instance.jumpToMarker(mission.currentMarker);
		run(40, 0.05f);
		Assert.True(Vector3.Distance(excavator.transform.position, mission.connectedSite.transform.position) > 20f);
		int money = WbPlayerManager.getPlayerMoney();
		Input.setKey(KeyCode.UpArrow, true);
		Input.setKey(KeyCode.RightArrow, true);
		for (int i = 0; i < 100 && excavator.transform.eulerAngles.y < 45f; i++) run(1, 0.05f);
		Input.setKey(KeyCode.RightArrow, false);
		for (int i = 0; i < 400 && mission.subMissions[0].state != WbMissionState.Done; i++) run(1, 0.05f);
		Input.setKey(KeyCode.UpArrow, false);

		Assert.Equal(WbMissionConditionState.Done, trigger.state);
		Assert.Equal(WbMissionState.Done, mission.subMissions[0].state);
		run(40, 0.05f);
		Assert.Equal(money + 1500, WbPlayerManager.getPlayerMoney());
		// The contract of one of the mission's three tasks counts as completed.
		Assert.Equal(1, WbPlayerManager.getCompletedContracts());
	}
}
