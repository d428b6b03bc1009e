using UnityEngine;

/// <summary>
/// A camera view on a vehicle: the camera takes its position from this transform and its settings
/// from the fields below. An empty vehicleMode fits every mode.
/// </summary>
public class WbCameraTarget : MonoBehaviour
{
	public WbCameraType cameraType = WbCameraType.OrbitCamera;
	/// <summary>
	/// Text id shown when the player switches to this view; empty shows nothing.
	/// </summary>
	public string cameraName = string.Empty;
	public string vehicleMode = string.Empty;
	public bool defaultTargetForVehicleMode = false;
	public float fieldOfView = 60.0f;

	public float orbitCamMinDistance = 5.0f;
	public float orbitCamMaxDistance = 20.0f;
	public float orbitCamMinY = 5.0f;
	public float orbitCamMaxY = 80.0f;
	public float orbitStartDistance = 10.0f;
	public float orbitCamStartY = 15.0f;
	public bool allowSpeedZoom = false;
	public bool orbitAllowFollow = true;
	public bool orbitFollowActive = true;
	/// <summary>
	/// Speed in m/s above which the orbit camera swings behind the vehicle.
	/// </summary>
	public float orbitFollowMinSpeed = 3.5f;

	public bool staticUseLocalRotation = false;
}
