/*
 * Positions this camera once per frame in one of three modes chosen by cameraType: orbit, static
 * or cutscene. In orbit mode each axis (yaw X, pitch Y, roll tilt Z and zoom distance) has a
 * current and a destination value. Input, UI drag callbacks and setCameraTilt move only the
 * destinations. OnPreCull then eases each current value toward its destination with a
 * deltaTime-scaled Lerp and places the camera on a sphere around the target. setCameraTarget loads
 * per-target limits and start values. init must run before OnPreCull does anything; it also wires
 * the HUD panel drag and press callbacks.
 */
using System;
using UnityEngine;

public class WbCamera : MonoBehaviour
{
	public WbCameraType cameraType;
	
	public Transform target;
	
	private WbVehicle vehicle;
	private WbCameraTarget cameraTarget;

	private bool cameraFollow = false;
	private float camFollowSpeed = 3.5f;
	private bool speedIncreasesZoom = false;
	
	private float xSpeed = 10.0f;
	private float ySpeed = 10.0f;
	
	private float minDistance;
	private float maxDistance;
	private float startDistance;
	
	private float startY = 15.0f;
	
	private float yMinLimit;
	private float yMaxLimit;
	
	private float zoomSpeed = 5.0f;
	private float zoomDamping = 2.0f;
	public float orbitDamping = 2.0f;
	public float smartDamping = 3.0f;
	private float tiltDamping = 2.0f;
	
	private float cameraTiltDeadZone = 1.0f;
		
	private float curX;
	private float dstX;
	
	private float dstY;
	private float curY = 15.0f;
	
	private float curDistance = 10.0f;
	private float dstDistance = 10.0f;
	
	private float curZ;
	private float dstZ;

	private bool initialized = false;
	
	private bool dragged;
	
	public AnimationCurve cutSceneAnimation = new AnimationCurve();
	
	private bool pinched = false;
	
	#region Monobehaviour methods
	/// <summary>
	/// Runs each frame just before this camera culls, so the pose uses the target's latest
	/// position; nothing happens until init has set the initialized flag.
	/// </summary>
	public void OnPreCull ()
	{
		if (!initialized)
		{
			return;
		}
		
		if (cameraType == WbCameraType.OrbitCamera)
		{
			if (!WbAdministration.gamePaused)
			{
				processOrbitCameraInput();
				
				// In follow mode both angles are kept in 0..360, and the yaw destination points
				// along the vehicle's heading once its speed exceeds camFollowSpeed in either
				// direction. When reversing, the destination is heading + 180. Between the two
				// thresholds, or while the player holds the HUD, dstX is left unchanged.
				if (cameraFollow)
				{
					if (curX > 360f)
					{
						curX -= 360f;
					}
					else if (curX < 0f)
					{
						curX += 360f;
					}
					
					if (!dragged)
					{
						if (WbVehicleManager.getCurrentVehicle().getVehicleSpeed() < -camFollowSpeed)
						{
							dstX = WbVehicleManager.getCurrentVehicle().transform.eulerAngles.y + 180f;
						}
						else if (WbVehicleManager.getCurrentVehicle().getVehicleSpeed() > camFollowSpeed)
						{
							dstX = WbVehicleManager.getCurrentVehicle().transform.eulerAngles.y;
						}
						
						if (dstX > 360f)
						{
							dstX -= 360f;
						}
						else if (dstX < 0f)
						{
						    dstX += 360f;
						}
					}
					
					// Takes the short way around the circle. Example: curX 350 and dstX 10 differ
					// by 340, so the Lerp aims at 370 and curX rises past 360; the wrap above then
					// brings it back into range on the next frame.
					if (dstX < curX && Mathf.Abs(dstX - curX) > 180f)
					{
						curX = Mathf.Lerp(curX, dstX + 360f, Time.deltaTime * smartDamping);
					}
					else if (dstX > curX && Mathf.Abs(dstX - curX) > 180f)
					{
						curX = Mathf.Lerp(curX, dstX - 360f, Time.deltaTime * smartDamping);
					}
					else
					{
						curX = Mathf.Lerp(curX, dstX, Time.deltaTime * smartDamping);
					}
				}
				else
				{
					// Without follow the angles are not wrapped, so dragged yaw may grow past 360,
					// and the Lerp takes the direct path.
					curX = Mathf.Lerp(curX, dstX, Time.deltaTime * smartDamping);
				}
				
				curY = Mathf.Lerp(curY, dstY, Time.deltaTime * orbitDamping);
				curZ = Mathf.Lerp(curZ, dstZ, Time.deltaTime * tiltDamping);
				
				// Zoom is clamped here rather than where input changes it, so pinch or scroll may
				// push dstDistance out of range for part of a frame but never the eased
				// curDistance.
				dstDistance = Mathf.Clamp(dstDistance, minDistance, maxDistance);
				curDistance = Mathf.Lerp(curDistance, dstDistance, Time.deltaTime * zoomDamping);
			} // ends if game is not paused
			
			// vehicle position, scroll or touch input, ect.. could have changed, we nevertheless
			// need to update the camera rotation and position every frame
			updateOrbitCameraRotation();			
		}
		else if (cameraType == WbCameraType.StaticCamera)
		{
			setStaticCameraRotationAndPosition();
		}
	}
	#endregion
	
	#region public methods
	/// <summary>
	/// Copies the current values into the destinations so the first eased frame does not jump.
	/// </summary>
	public void init ()
	{
		dstX = curX;
		dstY = curY;
		dstZ = curZ;
		dstDistance = curDistance;
		
		// add event delegates
		UIEventListener.Get(WbGUIManager.instance.hudPanel.gameObject).onDrag += rotateOrbitCamera;
		UIEventListener.Get(WbGUIManager.instance.hudPanel.gameObject).onPress += lockOrbitCamera;

		if (WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4 || 
		    WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4S)
		{			
			// The far clip plane is shortened only for these two platform details.
			camera.farClipPlane = 300;
		}
		
		initialized = true;
	}
	
	/// <summary>
	/// Orbit targets start the yaw at the target's own yaw, using the target's start pitch and
	/// distance, with no tilt; cutscene targets copy the target's pose once here. cameraTarget is
	/// assigned last, and the static mode reads it every frame.
	/// </summary>
	public void setCameraTarget (WbCameraTarget newCameraTarget)
	{
		cameraType = newCameraTarget.cameraType;
		target = newCameraTarget.transform;
		setFieldOfView(newCameraTarget.fieldOfView);
		
		if (cameraType == WbCameraType.OrbitCamera)
		{
			minDistance = newCameraTarget.orbitCamMinDistance;
			maxDistance = newCameraTarget.orbitCamMaxDistance;
			yMinLimit = newCameraTarget.orbitCamMinY;
			yMaxLimit = newCameraTarget.orbitCamMaxY;
			startDistance = newCameraTarget.orbitStartDistance;
			startY = newCameraTarget.orbitCamStartY;
			
			speedIncreasesZoom = newCameraTarget.allowSpeedZoom;
			
			cameraFollow = (newCameraTarget.orbitAllowFollow) && (newCameraTarget.orbitFollowActive);
			camFollowSpeed = newCameraTarget.orbitFollowMinSpeed;
			
			curZ = dstZ = 0f;
			
			setOrbitCameraRotationAndZoom(target.eulerAngles.y, startY, startDistance);
			resetOrbitCameraMovement();
		}
		else if (cameraType == WbCameraType.CutsceneCamera)
		{
			setCutsceneCameraRotationAndPosition();
		}
		
		cameraTarget = newCameraTarget;
	}
	
	public void setCameraTilt (float tiltValue)
	{
		// Maps tilt input -0.5..0.5 to roll 45..-45 degrees, clamped at both ends; 0.25 gives t =
		// 0.75 and -22.5 degrees. Changes smaller than the 1 degree dead zone are ignored.
		float desired = Mathf.Lerp(45f, -45f, Mathf.InverseLerp(-0.5f, 0.5f, tiltValue));
		
		if (Mathf.Abs(desired - dstZ) > cameraTiltDeadZone)
		{
			dstZ = desired;
		}
	}
	
	public void setFieldOfView (float value)
	{
		camera.fieldOfView = value;
	}

	/// <summary>
	/// Wraps the angle by at most one turn, then clamps it into min..max.
	/// </summary>
	private float clampAngle(float angle, float min, float max)
	{
		if (angle < -360F)
		{
			angle += 360F;
		}
		
		if (angle > 360F)
		{
			angle -= 360F;
		}
		
		return Mathf.Clamp(angle, min, max);
	}
	
	/// <summary>
	/// On mobile this scans the first five touches for drags that started on the HUD panel. pinched
	/// stays true only when the loop breaks on a second such touch, because every other iteration
	/// resets it.
	/// </summary>
	public void processOrbitCameraInput()
	{
		if (WbSystemSettings.wbPlatform.isMobile)
		{	
			// find all touches that are draggin the hud area
			int first = -1;
			int second = -1;
			
			for (int index = 0; index < 5; index++)
			{
				UICamera.MouseOrTouch touch = UICamera.GetTouch(index);
				
				if (touch.dragStarted && touch.pressed.Equals(WbGUIManager.instance.hudPanel.gameObject))
				{
					if (first == -1)
					{
						first = index;
					}
					else
					{
						second = index;
						pinched = true;
						break;
					}
				}
				
				pinched = false;
			}
			
			if (pinched)
			{
				// Pinch zoom compares the touch separation now with the one a frame ago (pos minus
				// delta). Spreading the fingers by 50 pixels lowers dstDistance by 5, which zooms
				// in.
				var distance = UICamera.GetTouch(first).pos - UICamera.GetTouch(second).pos;
				var prevDistance = (UICamera.GetTouch(first).pos - UICamera.GetTouch(first).delta) - (UICamera.GetTouch(second).pos - UICamera.GetTouch(second).delta);
				
				var touchDelta = distance.magnitude - prevDistance.magnitude;
				dstDistance += 0.1f * -(touchDelta);
			}
			
			dstDistance -= zoomSpeed * Input.GetAxis("MouseScrollWheel");
		}
		else
		{
			dstDistance -= zoomSpeed * Input.GetAxis("MouseScrollWheel");
		}
	}
	
	/// <summary>
	/// Sets current and destination together, so the camera jumps to this pose with no easing.
	/// </summary>
	public void setOrbitCameraRotationAndZoom(float rotX, float rotY, float zoom)
	{
		curX = rotX;
		dstX = curX;

		curY = rotY;
		dstY = curY;
		
		curDistance = zoom;
		dstDistance = curDistance;
		
		updateOrbitCameraRotation();
	}
	
	/// <summary>
	/// The camera sits curDistance back along the rotated -Z axis. Speed zoom scales that distance
	/// from 1 at speed 10 to 1.25 at speed 25 (17.5 gives 1.125) without changing curDistance.
	/// </summary>
	public void updateOrbitCameraRotation()
	{		
		if (target != null)
		{
			Quaternion rotation = Quaternion.Euler(curY, curX, curZ);
			
			float speedZoom = 1f;
			
			if (speedIncreasesZoom)
			{
				speedZoom = Mathf.Lerp(1f, 1.25f, Mathf.InverseLerp(10f, 25f, Mathf.Abs(WbVehicleManager.getCurrentVehicle().getVehicleSpeed())));
			}
			
			Vector3 position = rotation * new Vector3(0.0f, 0.0f, -curDistance * speedZoom) + target.position;

			transform.rotation = rotation;
			transform.position = position;
		}
	}
	
  	/// <summary>
  	/// Drops any pending easing by making the destinations equal the current values.
  	/// </summary>
  	public void resetOrbitCameraMovement()
  	{
  		dstDistance = curDistance;
  		dstX = curX;
  		dstY = curY;
  		dstZ = curZ;
  	}
	
	public void setStaticCameraRotationAndPosition ()
	{
		transform.position = target.transform.position;
		
		if (cameraTarget.staticUseLocalRotation)
		{
			transform.rotation = target.transform.localRotation;
		}
		else
		{
			transform.rotation = target.transform.rotation;
		}
	}
	
	public void setCutsceneCameraRotationAndPosition ()
	{
		transform.position = target.transform.position;
		transform.rotation = target.transform.rotation;
	}
	#endregion

	#region UI callbacks
	/// <summary>
	/// Ignored while pinching. A 10 pixel horizontal drag adds 10 * 10 * 0.02 = 2 degrees to the
	/// yaw destination; vertical drags lower the pitch destination, which is then limited to
	/// yMinLimit..yMaxLimit.
	/// </summary>
	public void rotateOrbitCamera (GameObject go, Vector2 dragMovement)
	{
		if (pinched)
		{
			return;
		}

		dstX -= -dragMovement.x * xSpeed * 0.02f;
		dstY += -dragMovement.y * ySpeed * 0.02f;
		dstY = clampAngle(dstY, yMinLimit, yMaxLimit);
	}
	
	/// <summary>
	/// While the HUD is pressed, dragged stops the follow logic from overwriting the yaw
	/// destination.
	/// </summary>
	public void lockOrbitCamera (GameObject go, bool pressed)
	{		
		dragged = pressed;
		
		if (cameraType == WbCameraType.OrbitCamera)
		{
			WbGUIManager.showCameraIcons(pressed);
		}
	}
	#endregion
}
