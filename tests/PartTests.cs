using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Frames;

/// <summary>The vehicles' parts as the start's templates carry them, worked by the player's keys: the excavator's
/// bucket filling the tipper and the tipper tipping at the dump, which pays for the load, the little flatbed's bed, the forklift's forks, the crane's hook in its task,
/// the trailer hitch, concrete from the loader through the mixer into the pump, and the roller.</summary>
public class PartTests : ErrorsFail
{
	static T part<T>(Component vehicle) where T : Component { return vehicle.GetComponentsInChildren<T>()[0]; }

	[Fact]
	public void bucketFillsTheTipperAndTheTipperTipsAtTheDump()
	{
		play();
		WbVehicle excavator = work("miniExcavator_IOS");
		hold(KeyCode.W, 25);
		hold(KeyCode.S, 25);
		float load = excavator.getFillState();
		Assert.True(load > 0.3f);
		// The tipper stands with its body under the raised bucket, which then opens (Q).
		hold(KeyCode.W, 25);
		WbVehicle tipper = WbVehicleManager.getVehicle("depositTipper_IOS");
		Vector3 bucket = part<WbDiggingComponent3>(excavator).transform.position;
		Transform body = part<WbVehicleFillTrigger>(tipper).transform;
		tipper.setVehicle(tipper.transform.position + new Vector3(bucket.x - body.position.x, 0f, bucket.z - body.position.z), tipper.transform.rotation);
		run(1);
		hold(KeyCode.Q, 40);
		// A shovel's load fills a third of the tipper (shovelsNeededToFillUpHalfpipe 3).
		Assert.Equal(0f, excavator.getFillState());
		Assert.Equal(load / 3f, tipper.getFillState(), 2);

		// The tipper, driven to the dump, raises its body (W) and drops the load there.
		pick("depositTipper_IOS");
		WbDiggingTerrainParent dump = UnityEngine.Object.FindObjectsOfType(typeof(WbDiggingTerrainParent)).Cast<WbDiggingTerrainParent>().Single(p => p.name == "DirtDump");
		tipper.setVehicle(dump.transform.position + new Vector3(5f, 0f, 9f), Quaternion.identity);
		int money = WbPlayerManager.getPlayerMoney();
		hold(KeyCode.E, 1);
		hold(KeyCode.W, 40);
		Assert.True(part<WbRotationLimitComponent>(tipper).rotationState > 0.5f);
		Assert.True(tipper.getFillState() < load / 3f);
		Assert.True(dump.vertices.Max(v => v.worldPosition.y) > 0f);
		// Emptied there and driven off onto plain ground, the body stays down (after its first frame): no ground to tip onto.
		run(300, 0.05f);
		Assert.Equal(0f, tipper.getFillState());
		// The dump pays 2000 a full load for what it gets, a little each step; the last step, down to empty, is not paid.
		Assert.InRange(WbPlayerManager.getPlayerMoney() - money, 0.9f * 2000f * load / 3f, 2000f * load / 3f);
		tipper.setVehicle(tipper.transform.position + new Vector3(0f, 0f, 30f), Quaternion.identity);
		hold(KeyCode.E, 1);
		hold(KeyCode.W, 10);
		Assert.True(part<WbRotationLimitComponent>(tipper).rotationState < 0.1f);
	}

	[Fact]
	public void forksTakeThePalletOnTheSpecialKeyAndSetItDownInTheTasksArea()
	{
		play();
		WbMission mission = tutorial("tutorial02b-Forklift", "forklift_IOS");
		WbVehicle forklift = WbVehicleManager.instance.currentVehicle;
		// Entering, the forks hold what is on them: nothing; the special key (F) lets that go.
		hold(KeyCode.F, 1);
		// Forks under the task's pallet, F takes it and W lifts it.
		GameObject pallet = find<WbCargoObject>().gameObject;
		Transform forks = part<WbParentComponent>(forklift).transform;
		Vector3 reach = forklift.transform.rotation * new Vector3(0f, 0f, forks.localPosition.z);
		forklift.setVehicle(pallet.transform.position - reach, forklift.transform.rotation);
		run(2);
		hold(KeyCode.F, 1);
		hold(KeyCode.W, 10);
		Assert.Same(forks, pallet.transform.parent);
		Assert.True(pallet.transform.position.y > 1f);
		// Carried into the task's area (80/0/40), lowered and let go with F: loose there, the task is done.
		forklift.setVehicle(new Vector3(80f, 0f, 40f) - reach, forklift.transform.rotation);
		run(2);
		Assert.Same(forks, pallet.transform.parent);
		hold(KeyCode.S, 10);
		hold(KeyCode.F, 1);
		run(20, 0.05f);
		Assert.Null(pallet.transform.parent);
		Assert.False(pallet.GetComponent<WbCargoObject>().getConnected());
		Assert.Equal(WbMissionState.Done, mission.subMissions[1].state);
	}

	[Fact]
	public void littleFlatbedTakesThePalletAtTheMaterialsTraderAndSetsItDownInTheDeliveryArea()
	{
		play();
		WbMission mission = tutorial("tutorial02a-LittleFlatbed", "littleFlatbedTruck_IOS");
		WbVehicle truck = WbVehicleManager.instance.currentVehicle;
		// Its bed over the pallet the task set out at the trader (at y 3.3, fallen to the ground); entering, the bed holds nothing, F lets that go, F takes the pallet.
		GameObject pallet = find<WbCargoObject>().gameObject;
		Assert.Equal(0f, pallet.transform.position.y, 3);
		Transform bed = part<WbParentComponent>(truck).transform;
		truck.setVehicle(Vector3.Scale(pallet.transform.position, new Vector3(1f, 0f, 1f)) - truck.transform.rotation * new Vector3(0f, 0f, bed.localPosition.z), truck.transform.rotation);
		run(2);
		hold(KeyCode.F, 1);
		hold(KeyCode.F, 1);
		Assert.Same(bed, pallet.transform.parent);
		// In the delivery area (60/0/40), F sets it down there and the task ends.
		truck.setVehicle(new Vector3(60f, 0f, 41f), truck.transform.rotation);
		run(2);
		hold(KeyCode.F, 1);
		run(2);
		Assert.Equal(WbMissionState.Done, mission.subMissions[1].state);
	}

	[Fact]
	public void craneHooksTheWallElementsAndSetsThemOnTheirTargets()
	{
		play();
		// Entered, the crane's task opens its start window; closed, the crane goes in its mode (E).
		WbMission mission = tutorial("tutorial09-TruckCrane", "truckCrane_IOS");
		WbVehicle crane = WbVehicleManager.instance.currentVehicle;
		hold(KeyCode.E, 1);
		WbParentHingeJointComponent hook = part<WbParentHingeJointComponent>(crane);
		// Left with nothing hooked (E), then entered again over an element (E), the crane does not hook it.
		hold(KeyCode.E, 1);
		UnityEngine.Object.FindObjectsOfType(typeof(WbCargoObject)).Cast<WbCargoObject>().First().transform.position = part<WbParentHingeJointComponentHelper>(crane).transform.position + Vector3.down;
		run(2);
		hold(KeyCode.E, 1);
		Assert.False(hook.getIsConnected());
		foreach (WbElementTargetObject target in UnityEngine.Object.FindObjectsOfType(typeof(WbElementTargetObject)).Cast<WbElementTargetObject>().ToList())
		{
			WbCargoObject wall = UnityEngine.Object.FindObjectsOfType(typeof(WbCargoObject)).Cast<WbCargoObject>().First(c => !c.getConnected());
			// The element under the hook, F hooks it; over its target, F sets it down there.
			wall.transform.position = part<WbParentHingeJointComponentHelper>(crane).transform.position + Vector3.down;
			run(2);
			hold(KeyCode.F, 1);
			Assert.True(hook.getIsConnected());
			Vector3 at = target.transform.position;
			wall.transform.position = at;
			hold(KeyCode.F, 1);
			Assert.False(hook.getIsConnected());
			run(1);
			// Set on its target, the element stays; the target is used up.
			Assert.Equal(at, wall.transform.position);
			Assert.True(target == null);
		}
		run(40, 0.05f);
		Assert.Equal(WbMissionState.Done, mission.subMissions[1].state);
	}

	[Fact]
	public void truckBackedOntoTheTrailerHitchesItOnTheSpecialKey()
	{
		play();
		WbVehicleManager.purchaseTrailer("lowLoaderTrailer_IOS");
		WbMission mission = tutorial("tutorial03-LowLoader", "lowLoaderTruck_IOS");
		WbVehicle truck = WbVehicleManager.instance.currentVehicle;
		// The truck backed up to the trailer the task set out with its load: its hitch over the trailer's connector, F.
		WbTrailer trailer = WbVehicleManager.getTrailer("lowLoaderTrailer_IOS");
		Assert.True(trailer.getHasCargo());
		truck.setVehicle(trailer.transform.position + trailer.transform.rotation * new Vector3(0f, 0f, 8f), trailer.transform.rotation);
		run(2);
		Assert.Equal(WbMissionState.Active, mission.subMissions[1].state);
		hold(KeyCode.F, 1);
		// Hitched, the task is done (and sends the trailer home).
		run(2);
		Assert.Equal(WbMissionState.Done, mission.subMissions[1].state);
	}

	[Fact]
	public void mixerTakesConcreteAtTheLoaderForItsPriceAndPumpsItIntoThePump()
	{
		play();
		WbVehicleManager.purchaseVehicle("concretePump_IOS");
		WbVehicleManager.purchaseVehicle("concreteMixer_IOS");
		WbVehicle pump = WbVehicleManager.getVehicle("concretePump_IOS");
		WbVehicle mixer = pick("concreteMixer_IOS");
		// Set at rest under the loader, in its bay (which turns it on), the mixer fills in 10 seconds at 500 for a full load, charged in whole units.
		WbConcreteLoader loader = find<WbConcreteLoader>();
		Vector3 under = loader.transform.position - part<WbVehicleFillTrigger>(mixer).transform.position;
		mixer.setVehicle(mixer.transform.position + new Vector3(under.x, 0f, under.z), mixer.transform.rotation);
		int money = WbPlayerManager.getPlayerMoney();
		run(250);
		Assert.Equal(0.5f, mixer.getFillState(), 2);
		Assert.InRange(money - WbPlayerManager.getPlayerMoney(), 249, 250);

		// Backed up to the pump's hopper, in its mode (E) the mixer pours on F until it is empty.
		mixer.setVehicle(mixer.transform.position + new Vector3(0f, 0f, 20f), Quaternion.identity);
		pump.setVehicle(mixer.transform.position + new Vector3(0f, 0f, -7f), Quaternion.Euler(0f, 180f, 0f));
		hold(KeyCode.E, 1);
		hold(KeyCode.F, 1);
		run(150, 0.05f);
		Assert.Equal(0f, mixer.getFillState());
		Assert.True(pump.getFillState() > 0.6f);
	}

	[Fact]
	public void rollerSwitchedOnOverTheDumpCompactsItAtHalfSpeed()
	{
		play();
		WbVehicleManager.purchaseVehicle("plattmaker_IOS");
		WbVehicle roller = pick("plattmaker_IOS");
		WbDiggingTerrainParent dump = UnityEngine.Object.FindObjectsOfType(typeof(WbDiggingTerrainParent)).Cast<WbDiggingTerrainParent>().Single(p => p.name == "DirtDump");
		float top = roller.vehicleControl.maxSpeedForward;
		roller.setVehicle(dump.transform.position + new Vector3(4.5f, 0f, 2f), Quaternion.identity);
		run(2);
		Assert.True(dump.vertices.All(v => v.color.g == 0f));
		hold(KeyCode.F, 1);
		run(20);
		Assert.Contains(dump.vertices, v => !v.isOnBorder && v.color.g > 0f);
		Assert.Equal(top / 2f, roller.vehicleControl.maxSpeedForward);
	}
}
