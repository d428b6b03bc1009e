using UnityEngine;

/// <summary>
/// Per-wheel state the visuals keep between frames: mesh offsets, suspension, spin and skid.
/// </summary>
public class WbWheelVisualData
{
	public float colliderOffset;
	public float skidmarkOffset;
	public float suspensionStress;
	public float lastSuspensionForce;
	public float angularVelocity;
	public float skidValue;
	public float skidmarkTime;
	public float skidSmokeTime;
	public float skidSmokeIntensity;
	public Vector3 skidSmokePos;
	public Vector3 wheelVelocity;
	public Vector3 groundSpeed;
	/// <summary>
	/// Mark number of the wheel's last skidmark section; -1 means none, so the next mark starts a
	/// new track.
	/// </summary>
	public int lastSkidmark = -1;
}
