using System;

/// <summary>
/// Tyre friction curve in the slope units of WbVehicleWheelFriction (50 to 2500): grip is the
/// curve's slope at slip 1 and drift its slope at slip 1 + gripRange. The defaults peak at slip 2.9.
/// </summary>
[Serializable]
public class WbVehicleFrictionCurve
{
	public float grip = 1000.0f;
	public float gripRange = 4.0f;
	public float drift = 300.0f;
}
