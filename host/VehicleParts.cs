using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The part components each vehicle kind carries on top of the generic template (hitch, tipping
/// body, forks, hooks, concrete, roller, buckets), the cargo prefabs the mission files load, and
/// the places the parts work at (dirt dump, concrete loader). Wired as the inspector wires them.
/// </summary>
public static partial class TerrainScene
{
	static int fillTriggerLayer { get { return LayerMask.NameToLayer("FillTrigger"); } }
	static int cargoLayer { get { return LayerMask.NameToLayer("Cargo"); } }

	/// <summary>
	/// Adds the parts of the vehicle's kind; work parts go into its mode, carrying parts into the
	/// drive group.
	/// </summary>
	static void parts(GameObject go, WbVehicle v, string mode)
	{
		string drive = WbVehicle.DEFAULT_VEHICLE_MODE;
		// The driver in the cab, shown while the vehicle is driven; the body's level-of-detail group.
		WbHideFritzComponent driver = child("Driver", go.transform, new Vector3(0f, 2.5f, 1.5f)).AddComponent<WbHideFritzComponent>();
		driver.functionGroup = drive;
		driver.alwaysUpdate = true;
		driver.gameObject.AddComponent<MeshRenderer>();
		go.AddComponent<WbUpright>().lodGroup = go.AddComponent<LODGroup>();
		WbDiggingComponent3[] buckets = go.GetComponentsInChildren<WbDiggingComponent3>(true);
		WbDiggingComponent3 bucket = buckets.Length > 0 ? buckets[0] : null;
		if (bucket != null)
		{
			// Loads into the tipping trucks' fill triggers below the bucket.
			bucket.objectIDs = new List<string> { "depositTipper_IOS", "halfpipeTruck_IOS", "container01" };
			bucket.fillupLayers = mask(fillTriggerLayer);
			bucket.unloadSound = new AudioClip { name = mode + "Unload", length = 1f };
			bucket.debug = false;
			// The bucket curls open (Q) to tip its load and back (Z) to dig.
			rotationLimit(bucket.gameObject, mode, "BucketOpen", "Q", "BucketClose", "Z", new Vector3(-120f, 0f, 0f));
			// The arm hangs on a turntable that swings it round to the truck beside the excavator.
			Transform arm = bucket.transform.parent;
			GameObject turntable = child("Turntable", go.transform, arm.localPosition);
			arm.parent = turntable.transform;
			arm.localPosition = Vector3.zero;
			rotationFree(turntable, mode, 45f);
			if (mode == "frontLoader")
			{
				bucket.frontLoader = true;
				bucket.unloadAngle = 200f;
			}
		}
		switch (v.vehicleID)
		{
			case "depositTipper_IOS":
			case "halfpipeTruck_IOS":
				tippingBody(go, v, mode);
				break;
			case "littleFlatbedTruck_IOS":
			case "flatbedTruck_IOS":
			case "containerTruck_IOS":
				WbParentComponent bed = carrier(child("Bed", go.transform, new Vector3(0f, 1.5f, -1f)), drive, new Vector3(2.4f, 2f, 4f), v.vehicleID == "containerTruck_IOS");
				// The HUD's special-function button works the bed on touch, showing the tailboard.
				WbShowSpecialVehicleButtonComponent bedButton = bed.gameObject.AddComponent<WbShowSpecialVehicleButtonComponent>();
				bedButton.functionGroup = drive;
				bedButton.vehicleFunction = WbSpecialVehicleFunction.Tailboard;
				break;
			case "forklift_IOS":
				// The forklift drives and lifts in one mode, so what it lifts stays on the forks.
				forks(go, drive);
				break;
			case "lowLoaderTruck_IOS":
				// The hitch: a trigger at the rear that finds the trailer's connector.
				WbTruckConnector hitch = go.AddComponent<WbTruckConnector>();
				hitch.functionGroup = drive;
				hitch.triggerPosition = child("HitchPoint", go.transform, new Vector3(0f, 1.5f, -3.5f)).transform;
				hitch.connectorTriggerSize = new Vector3(2f, 2f, 2f);
				// A beacon for the wide load, lit while the truck is driven.
				WbRotatingLightComponent beacon = child("Beacon", go.transform, new Vector3(0f, 3f, 2f)).AddComponent<WbRotatingLightComponent>();
				beacon.functionGroup = drive;
				beacon.alwaysUpdate = true;
				child("BeaconLight", beacon.transform, Vector3.zero).AddComponent<MeshRenderer>();
				break;
			case "plattmaker_IOS":
				WbPlattMakerComponent roller = child("Roller", go.transform, new Vector3(0f, 0.5f, 2.5f)).AddComponent<WbPlattMakerComponent>();
				roller.functionGroup = drive;
				roller.leftRight = roller.frontBack = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1.5f, -1f));
				roller.debug = false;
				break;
			case "concreteMixer_IOS":
				mixer(go, v, mode);
				break;
			case "concretePump_IOS":
				pump(go, v, mode);
				break;
			case "truckCrane_IOS":
			case "towerCrane_IOS":
				crane(go, mode);
				break;
		}
		// The fill gauge is for the vehicles that fill: the diggers' buckets and the fill triggers' vehicles.
		v.showFillState = bucket != null || go.GetComponentsInChildren<WbVehicleFillTrigger>(true).Length > 0;
	}

	/// <summary>
	/// A tipping body raised with W in the truck's mode: the fill trigger the excavators load into,
	/// the fill plane that grows with the load and the unloader that drops it on digging ground.
	/// </summary>
	static void tippingBody(GameObject go, WbVehicle v, string mode)
	{
		GameObject body = child("TippingBody", go.transform, new Vector3(0f, 1.5f, -3f));
		WbRotationLimitComponent tilt = rotationLimit(body, mode, "BodyUp", "W", "BodyDown", "S", new Vector3(-50f, 0f, 0f));
		GameObject plane = child("FillPlane", body.transform, Vector3.zero);
		WbScaleComponent scale = plane.AddComponent<WbScaleComponent>();
		scale.functionGroup = mode;
		scale.alwaysUpdate = true;
		scale.scaleXCurve = scale.scaleZCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
		scale.scaleYCurve = linear();
		scale.yPosBorders = new Vector2(0.2f, 1.2f);
		fillTrigger(v, body.transform, new Vector3(0f, 1f, 3f), plane);
		WbDiggingUnloader unloader = child("Unloader", go.transform, Vector3.zero).AddComponent<WbDiggingUnloader>();
		unloader.functionGroup = mode;
		unloader.raycastOffset = new Vector3(0f, 1f, -4f);
		unloader.parentRotationComponents = new WbRotationLimitComponent[] { tilt };
		unloader.targetInput = tilt.buttonLeftName;
		unloader.layerToCheck = mask(LayerMask.NameToLayer("DiggingTerrain"), LayerMask.NameToLayer("StaticSceneObjects"));
		unloader.leftRight = unloader.frontBack = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(2f, -1f));
		unloader.particles = particles(unloader.transform);
	}

	/// <summary>
	/// The trigger box loaders and concrete pour into, telling them which vehicle it belongs to.
	/// </summary>
	static WbVehicleFillTrigger fillTrigger(WbVehicle v, Transform parent, Vector3 at, GameObject plane)
	{
		GameObject trigger = child("FillTrigger", parent, at);
		trigger.layer = fillTriggerLayer;
		box(trigger, Vector3.zero, new Vector3(2.4f, 1f, 4f), true);
		WbVehicleFillTrigger fill = trigger.AddComponent<WbVehicleFillTrigger>();
		fill.vehicle = v;
		fill.fillplane = plane;
		return fill;
	}

	/// <summary>
	/// A bed that carries the cargo standing on it, switched with the special function key (F).
	/// </summary>
	static WbParentComponent carrier(GameObject bed, string group, Vector3 size, bool heavy)
	{
		box(bed, Vector3.zero, size, true);
		WbParentComponent parent = bed.AddComponent<WbParentComponent>();
		parent.functionGroup = group;
		parent.targetLayer = mask(cargoLayer);
		parent.canTransportHeavyCargo = heavy;
		parent.parentBlocker = new List<WbBlockParentingComponent>();
		parent.lineRendererSnapObjects = new List<WbLineRendererComponent>();
		return parent;
	}

	/// <summary>
	/// Forks that slide up (W) and down (S) on the mast and carry what they lift, taken up and set
	/// down with F or the HUD's special-function button.
	/// </summary>
	static void forks(GameObject go, string group)
	{
		GameObject forks = child("Forks", go.transform, new Vector3(0f, 0.3f, 3.5f));
		translation(forks, group, "forkliftForksUp", "forkliftForksDown", new Vector2(0.3f, 3f));
		WbParentComponent carry = carrier(forks, group, new Vector3(1.5f, 0.6f, 1.5f), false);
		// The HUD's special-function button works the forks on touch, as the bed trucks' beds.
		WbShowSpecialVehicleButtonComponent button = forks.AddComponent<WbShowSpecialVehicleButtonComponent>();
		button.functionGroup = group;
		button.vehicleFunction = WbSpecialVehicleFunction.Tailboard;
		// Nothing is taken up while the mast top touches something solid.
		WbBlockParentingComponent mastTop = child("MastTop", go.transform, new Vector3(0f, 4f, 3f)).AddComponent<WbBlockParentingComponent>();
		mastTop.functionGroup = group;
		box(mastTop.gameObject, Vector3.zero, new Vector3(1.5f, 0.3f, 0.5f), true);
		carry.parentBlocker.Add(mastTop);
	}

	/// <summary>
	/// The mixer: a drum that turns while loaded, a fill trigger for the concrete loader and a
	/// chute that pours into the pump below it.
	/// </summary>
	static void mixer(GameObject go, WbVehicle v, string mode)
	{
		WbContinuousRotationWithFillStateComponent drum = child("Drum", go.transform, new Vector3(0f, 2.5f, -1f)).AddComponent<WbContinuousRotationWithFillStateComponent>();
		drum.functionGroup = mode;
		drum.alwaysUpdate = true;
		fillTrigger(v, go.transform, new Vector3(0f, 3.5f, -1f), null);
		WbConcreteFlowComponent chute = child("Chute", go.transform, new Vector3(0f, 2f, -3.5f)).AddComponent<WbConcreteFlowComponent>();
		chute.functionGroup = mode;
		chute.raycastLength = 6f;
		chute.fillupLayers = mask(fillTriggerLayer);
		chute.vehicleIDs = new List<string> { "concretePump_IOS" };
		chute.drumRotationComponent = drum;
		chute.particles = particles(chute.transform);
	}

	/// <summary>
	/// The pump: the hopper a mixer pours into, and the pump button in its mode.
	/// </summary>
	static void pump(GameObject go, WbVehicle v, string mode)
	{
		fillTrigger(v, go.transform, new Vector3(0f, 1f, -3.5f), null).concretePumpComponent = go.AddComponent<WbConcretePumpComponent>();
		WbShowSpecialVehicleButtonComponent button = go.AddComponent<WbShowSpecialVehicleButtonComponent>();
		button.functionGroup = mode;
		button.vehicleFunction = WbSpecialVehicleFunction.Pump;
	}

	/// <summary>
	/// A crane: a boom swung with A/D and raised with W/S, a hook on a rope let down with Q/Z, and
	/// the hook's trigger that finds cargo to hang on it with F.
	/// </summary>
	static void crane(GameObject go, string mode)
	{
		GameObject boom = child("Boom", go.transform, new Vector3(0f, 3f, 0f));
		WbRotationFreeComponent swing = rotationFree(boom, mode, 30f);
		GameObject rope = child("Rope", boom.transform, new Vector3(0f, 0f, 8f));
		WbTranslationComponent winch = translation(rope, mode, mode + "HookUp", mode + "HookDown", new Vector2(-2.5f, 2f));
		winch.translationState = 1f;
		WbParentHingeJointComponent hook = child("Hook", rope.transform, Vector3.zero).AddComponent<WbParentHingeJointComponent>();
		hook.functionGroup = mode;
		hook.hingeAxis = Vector3.right;
		hook.relativeSnapPosition = new Vector3(0f, -1f, 0f);
		hook.colliderSnapCount = 1;
		hook.lineRendererMaterial = new Material((Shader)null);
		WbParentHingeJointComponentHelper helper = child("HookTrigger", hook.transform, Vector3.zero).AddComponent<WbParentHingeJointComponentHelper>();
		helper.functionGroup = mode;
		helper.parentHingeJointObject = hook;
		// The hook's trigger touches only what can hang on it (the project's layer matrix).
		helper.gameObject.layer = LayerMask.NameToLayer("Hook");
		box(helper.gameObject, new Vector3(0f, -0.5f, 0f), new Vector3(1f, 1f, 1f), true);
		child("RopeStart", helper.transform, Vector3.zero);
		hook.hingeHelper.Add(helper);

		// The hook turns its load with Q/Z; T turns the boom back to the front, which it must be
		// before the crane drives again.
		WbHookRotationComponent turn = rope.AddComponent<WbHookRotationComponent>();
		turn.functionGroup = mode;
		turn.buttonLeftName = mode + "HookTurnLeft";
		turn.buttonLeftDefaultKey = "Q";
		turn.buttonRightName = mode + "HookTurnRight";
		turn.buttonRightDefaultKey = "Z";
		WbClearRotationWithKeyComponent center = boom.AddComponent<WbClearRotationWithKeyComponent>();
		center.functionGroup = mode;
		center.buttonName = mode + "CenterBoom";
		center.buttonDefaultKey = "T";
		WbBlockClearRotationWithKeyComponent centerBlocker = child("CenterBlocker", boom.transform, Vector3.zero).AddComponent<WbBlockClearRotationWithKeyComponent>();
		centerBlocker.functionGroup = mode;
		centerBlocker.targetComponents = new WbClearRotationWithKeyComponent[] { center };
		WbBlockModeSwitchComponent folded = go.AddComponent<WbBlockModeSwitchComponent>();
		folded.functionGroup = mode;
		folded.components.Add(new WbBlockModeSwitchObject { blockComponent = swing, stateThreshold = 0.05f });
		// Lowering stops where the hook's underside meets something solid.
		WbBlockHookDownComponent hookDown = child("HookDownBlocker", hook.transform, new Vector3(0f, -0.9f, 0f)).AddComponent<WbBlockHookDownComponent>();
		hookDown.functionGroup = mode;
		hookDown.targetComponent = new WbVehicleComponent[] { winch };
		hookDown.targetInput = winch.buttonBackwardName;
		box(hookDown.gameObject, Vector3.zero, new Vector3(0.4f, 0.2f, 0.4f), true);
		// The hook block swings after the hook; a ram looks up at the boom.
		WbSwingComponent pendulum = child("HookBlock", go.transform, rope.transform.position - go.transform.position).AddComponent<WbSwingComponent>();
		pendulum.functionGroup = mode;
		pendulum.target = hook.transform;
		pendulum.heightImpact = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(10f, 1f));
		WbLookAtComponent ram = child("BoomRam", go.transform, new Vector3(0f, 1.5f, 1f)).AddComponent<WbLookAtComponent>();
		ram.functionGroup = mode;
		ram.target = boom.transform;
		WbLineRendererComponent line = child("RopeLine", boom.transform, rope.transform.localPosition).AddComponent<WbLineRendererComponent>();
		line.functionGroup = mode;
		line.alwaysUpdate = true;
		line.material = hook.lineRendererMaterial;
		line.linePos = new GameObject[] { line.gameObject, hook.gameObject };
		line.showLines = true;
	}

	/// <summary>
	/// The trailer's parts: the connector the truck's hitch finds, its support legs, the bed that
	/// carries cargo and the frame whose colliders go with it.
	/// </summary>
	static void trailerParts(GameObject go, WbTrailer t)
	{
		WbTrailerConnector connector = go.AddComponent<WbTrailerConnector>();
		connector.functionGroup = WbVehicle.DEFAULT_VEHICLE_MODE;
		connector.trailer = t;
		connector.connectorTriggerPosition = new Vector3(0f, 1.5f, 4.5f);
		connector.connectorTriggerSize = new Vector3(1f, 1f, 1f);
		connector.supportLegs = child("SupportLegs", go.transform, new Vector3(0f, 0.89f, 3.5f)).transform;
		// The deck reaches back past the axles, where the load trailer task sets its cargo.
		carrier(child("Bed", go.transform, new Vector3(0f, 2f, -5f)), WbVehicle.DEFAULT_VEHICLE_MODE, new Vector3(2.4f, 1f, 8f), true);
		WbTrailerFrameComponent frame = child("Frame", go.transform, Vector3.zero).AddComponent<WbTrailerFrameComponent>();
		frame.functionGroup = WbVehicle.DEFAULT_VEHICLE_MODE;
		box(frame.gameObject, new Vector3(0f, 1.5f, 0f), new Vector3(2.5f, 0.2f, 8f), false);
	}

	/// <summary>
	/// The cargo prefabs the mission files load from Objects/Cargo, the crane tasks' element
	/// targets, a dirt dump by the home base and the concrete loader.
	/// </summary>
	static void places()
	{
		// The project's layer matrix: the crane hook's trigger and the cargo areas of the tasks touch
		// only cargo.
		foreach (string layer in new string[] { "Default", "Vehicle", "VehicleTrigger", "VehicleAndComponentTrigger", "CargoTrigger", "StaticSceneObjects", "DiggingTerrain", "FillTrigger", "Hook" })
		{
			Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Hook"), LayerMask.NameToLayer(layer));
			Physics.IgnoreLayerCollision(LayerMask.NameToLayer("CargoTrigger"), LayerMask.NameToLayer(layer));
		}
		cargo("Objects/Cargo/Pallet01", "pallet01", false, new Vector3(1.2f, 1f, 1.2f));
		cargo("Objects/Cargo/WallElement01", "wallElement01", true, new Vector3(0.4f, 2.5f, 3f));
		WbCargoObject container = cargo("Objects/Cargo/Container01", "container01", true, new Vector3(2.4f, 2.5f, 6f));
		// The container takes sand from an excavator's bucket through its fill trigger.
		GameObject opening = child("FillTrigger", container.transform, new Vector3(0f, 2.5f, 0f));
		opening.layer = fillTriggerLayer;
		box(opening, Vector3.zero, new Vector3(2.2f, 0.5f, 5.8f), true);
		WbCargoFillTrigger sand = opening.AddComponent<WbCargoFillTrigger>();
		sand.cargoObject = container;
		sand.fillplane = child("FillPlane", container.transform, Vector3.zero);
		sand.scaleXCurve = sand.scaleZCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
		sand.scaleYCurve = linear();
		sand.yPosBorders = new Vector2(0.2f, 2.2f);
		GameObject targets = StandIn.assetPrefab("Objects/Elements/ElementTargets01");
		for (int i = 0; i < 2; i++)
		{
			WbElementTargetObject target = child("ElementTarget0" + i, targets.transform, new Vector3(4f * i, 0f, 0f)).AddComponent<WbElementTargetObject>();
			target.elementCargoId = "wallElement01";
			target.gameObject.AddComponent<MeshRenderer>();
		}

		// A dump for dirt: digging ground that the tipping trucks raise by unloading on it.
		WbDiggingTerrainParent dump = diggingGround("DirtDump", new Vector3(-55f, 0f, 12f), "dirtDump01", 10, 0f);
		// The road roller compacts it.
		dump.plattmakerTerrain = true;
		// The dump pays for the load each tipping truck drops there.
		foreach (string truck in new string[] { "depositTipper_IOS", "halfpipeTruck_IOS" })
		{
			// Beside the ground's tiles, not under it: the ground takes every child for a tile.
			WbUnloadTrigger pay = new GameObject("DirtDumpUnloadTrigger").AddComponent<WbUnloadTrigger>();
			pay.transform.position = dump.transform.position + new Vector3(4.5f, 2f, 4.5f);
			pay.vehicleId = truck;
			pay.unloadReward = 2000f;
			box(pay.gameObject, Vector3.zero, new Vector3(14f, 4f, 14f), true);
		}

		// The concrete loader fills a mixer standing under it and charges for the concrete.
		GameObject loader = new GameObject("ConcreteLoader");
		loader.transform.position = new Vector3(40f, 6f, -30f);
		WbConcreteLoader concrete = loader.AddComponent<WbConcreteLoader>();
		concrete.fillupLayers = mask(fillTriggerLayer);
		concrete.vehicleIDs = new List<string> { "concreteMixer_IOS" };
		concrete.fillupCosts = 500f;
		concrete.particles = particles(loader.transform);
		// The bay before it turns it on for a mixer driven in slowly, which it sets facing south with
		// its fill trigger under the loader; its box holds the whole mixer there, as any collider
		// leaving it turns the loader off.
		WbSetVehicle bay = new GameObject("ConcreteLoaderBay").AddComponent<WbSetVehicle>();
		bay.transform.position = new Vector3(40f, 2.5f, -31f);
		box(bay.gameObject, Vector3.zero, new Vector3(6f, 5f, 16f), true);
		bay.vehicleIds.Add("concreteMixer_IOS");
		bay.position = new Vector3(40f, 0f, -31f);
		bay.rotation = new Vector3(0f, 180f, 0f);
		bay.concreteLoaderScript = concrete;
		concrete.enabled = false;
	}

	/// <summary>
	/// A part turned from its rest to the end rotation and back with two keys in its mode (the
	/// buttons named after the mode).
	/// </summary>
	static WbRotationLimitComponent rotationLimit(GameObject go, string mode, string left, string leftKey, string right, string rightKey, Vector3 end)
	{
		WbRotationLimitComponent r = go.AddComponent<WbRotationLimitComponent>();
		r.functionGroup = mode;
		r.buttonLeftName = mode + left;
		r.buttonLeftDefaultKey = leftKey;
		r.buttonRightName = mode + right;
		r.buttonRightDefaultKey = rightKey;
		r.endRotation = end;
		r.rotationCurve = linear();
		return r;
	}

	/// <summary>
	/// A part swung round its up axis, left with A and right with D, in its mode.
	/// </summary>
	static WbRotationFreeComponent rotationFree(GameObject go, string mode, float speed)
	{
		WbRotationFreeComponent r = go.AddComponent<WbRotationFreeComponent>();
		r.functionGroup = mode;
		r.buttonLeftName = mode + "SwingLeft";
		r.buttonLeftDefaultKey = "A";
		r.buttonRightName = mode + "SwingRight";
		r.buttonRightDefaultKey = "D";
		r.rotationAxis = Vector3.up;
		r.rotationSpeed = speed;
		return r;
	}

	/// <summary>
	/// A part slid up (W) and down (S) between the given heights in its group.
	/// </summary>
	static WbTranslationComponent translation(GameObject go, string group, string up, string down, Vector2 range)
	{
		WbTranslationComponent t = go.AddComponent<WbTranslationComponent>();
		t.functionGroup = group;
		t.buttonForwardName = up;
		t.buttonForwardDefaultKey = "W";
		t.buttonBackwardName = down;
		t.buttonBackwardDefaultKey = "S";
		t.translationAxis = WbAxis.AxisY;
		t.minMaxTranslationValues = range;
		t.translationCurve = linear();
		return t;
	}

	static WbCargoObject cargo(string path, string id, bool heavy, Vector3 size)
	{
		GameObject go = StandIn.assetPrefab(path);
		go.layer = cargoLayer;
		go.AddComponent<Rigidbody>().mass = heavy ? 2000f : 300f;
		box(go, new Vector3(0f, size.y / 2f, 0f), size, false);
		// The trigger still finds the cargo while its solid collider is off on a carrier.
		box(go, new Vector3(0f, size.y / 2f, 0f), size, true);
		WbCargoObject cargo = go.AddComponent<WbCargoObject>();
		cargo.cargoId = id;
		cargo.isHeavy = heavy;
		return cargo;
	}

	static ParticleSystem particles(Transform parent)
	{
		return child("Particles", parent, Vector3.zero).AddComponent<ParticleSystem>();
	}

	static LayerMask mask(params int[] layers)
	{
		LayerMask m = new LayerMask();
		foreach (int layer in layers) m.value |= 1 << layer;
		return m;
	}

	static AnimationCurve linear()
	{
		return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
	}
}
