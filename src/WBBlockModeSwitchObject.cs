/*
 * Pairs a vehicle component with the state tolerance that the mode-switch check allows.
 */
using System;

[Serializable]
public class WbBlockModeSwitchObject
{
	
	public WbVehicleComponent blockComponent;
	
	public float stateThreshold;
}
