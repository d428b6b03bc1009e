/*
 * Decides whether the vehicle may switch mode. Each listed component must be within its threshold
 * of its start state, or of the mirrored end state when useEndPosition is set. The optional
 * digging component must also not be under earth. While its group is current, enabling registers
 * this object with the vehicle and disabling removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WbBlockModeSwitchComponent : WbVehicleComponent
{
	
	public bool useEndPosition;
	
	public WbDiggingComponent3 diggingComponent;
	
	public string message = "outriggersNotInStartState";
	
	public List<WbBlockModeSwitchObject> components = new List<WbBlockModeSwitchObject>();

	public bool isModeSwitchPossible()
	{
		// The first component out of range returns false at once. Components whose exact type
		// matches none of the three checked types are skipped.
		foreach (WbBlockModeSwitchObject modeSwitchObject in this.components)
		{
			if (modeSwitchObject.blockComponent.GetType() == typeof(WbRotationLimitComponent))
			{
				WbRotationLimitComponent blockComponent = (WbRotationLimitComponent)modeSwitchObject.blockComponent;
				// With startRotationState 0.2 and threshold 0.05 the allowed range is 0.15 to
				// 0.25. With useEndPosition it is mirrored to 0.75 to 0.85.
				float minState = this.useEndPosition ? 1f - (blockComponent.startRotationState + modeSwitchObject.stateThreshold) : blockComponent.startRotationState - modeSwitchObject.stateThreshold;
				float maxState = this.useEndPosition ? 1f - (blockComponent.startRotationState - modeSwitchObject.stateThreshold) : blockComponent.startRotationState + modeSwitchObject.stateThreshold;
				if (blockComponent.rotationState < minState || blockComponent.rotationState > maxState)
					return false;
			}
			else if (modeSwitchObject.blockComponent.GetType() == typeof(WbRotationFreeComponent))
			{
				WbRotationFreeComponent blockComponent = (WbRotationFreeComponent)modeSwitchObject.blockComponent;
				// The threshold is read as a fraction of a full turn: for example, 0.05 allows up
				// to 18 degrees from the start rotation.
				if (Quaternion.Angle(blockComponent.getStartRotation(), blockComponent.transform.localRotation) > 360.0 * modeSwitchObject.stateThreshold)
					return false;
			}
			else if (modeSwitchObject.blockComponent.GetType() == typeof(WbTranslationComponent))
			{
				WbTranslationComponent blockComponent = (WbTranslationComponent)modeSwitchObject.blockComponent;
				// The same range rule as for rotation, applied to the translation state.
				float minState = this.useEndPosition ? 1f - (blockComponent.startTranslationState + modeSwitchObject.stateThreshold) : blockComponent.startTranslationState - modeSwitchObject.stateThreshold;
				float maxState = this.useEndPosition ? 1f - (blockComponent.startTranslationState - modeSwitchObject.stateThreshold) : blockComponent.startTranslationState + modeSwitchObject.stateThreshold;
				if (blockComponent.translationState < minState || blockComponent.translationState > maxState)
					return false;
			}
		}
		// Having no digging component counts as passing.
		return !this.diggingComponent || !this.diggingComponent.underEarth;
	}

	public override void enableComponent(bool enabled)
	{
		// When another group is current, nothing is registered or removed.
		if (this.vehicle.getCurrentComponentGroupName() != this.functionGroup)
			return;
		this.switchVehicleMode(enabled);
	}

	public override void switchVehicleMode(bool enabled)
	{
		if (enabled)
			this.vehicle.setBlockModeSwitchComponent(this);
		else
			this.vehicle.removeBlockModeSwitchComponent(this);
	}
}
