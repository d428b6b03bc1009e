/*
 * Cutscene step that flies the active camera along a cubic Bézier path from startPosition to
 * endPosition while turning it from startRotation to endRotation. initAction places the cutscene
 * camera at the start and converts both Euler rotations to quaternions. Each doAction call
 * advances t, and once t passes 1 it fires cameraMovementFinished and reports true.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionCameraMovement : WbMissionAction
{
	public Vector3 startPosition = new Vector3(0, 0, 0);
	public Vector3 startRotation = new Vector3(0, 0, 0);

	public Vector3 endPosition = new Vector3(0, 0, 0);
	public Vector3 endRotation = new Vector3(0, 0, 0);

	public Vector3 startBezier = new Vector3(0, 0, 0);
	public Vector3 endBezier = new Vector3(0, 0, 0);

	public float speed = 0.01f;
	public float t;

	Quaternion startRotationQuaternion;
	Quaternion endRotationQuaternion;
	
	public override void initAction()
	{
		WbCameraManager.setCutsceneCamera(startPosition, startRotation);
		startRotationQuaternion = Quaternion.Euler(startRotation);
		endRotationQuaternion = Quaternion.Euler(endRotation);
	}

	public override bool doAction()
	{
		return setCutsceneCameraMovement();
	}

	/// <summary>
	/// Cubic Bézier point; at t = 0.5 the four weights are 0.125, 0.375, 0.375 and 0.125.
	/// </summary>
	Vector3 CalculateBezierPoint(float t, Vector3 start, Vector3 bezierStart, Vector3 bezierEnd, Vector3 end)
	{
		float u = 1-t;
		float tt = t*t;
		float uu = u*u;
		float uuu = uu*u;
		float ttt = tt*t;
		
		Vector3 p = uuu * start; //first term
		p += 3 * uu * t * bezierStart; //second term
		p += 3 * u * tt * bezierEnd; //third term
		p += ttt * end; //fourth term
		
		return p;
	}

	public bool setCutsceneCameraMovement()
	{
		if(WbAdministration.gamePaused) { return false; }

		if (t < 0.0f)
		{
			t = 0.0f;
		}
		
		if (t <= 1.0f)
		{
			// Frames with a delta of 0.15 s or more are skipped entirely, so t does not jump after
			// a stall.
			if(WbAdministration.deltaTime < 0.15f)
			{
				// Position follows the camera's cutSceneAnimation curve evaluated at t, while
				// rotation lerps linearly in t and has its roll zeroed.
				Vector3 position = CalculateBezierPoint(WbCameraManager.instance.activeCamera.cutSceneAnimation.Evaluate(t), startPosition, startBezier, endBezier, endPosition);
				WbCameraManager.instance.activeCamera.transform.rotation = Quaternion.Lerp(startRotationQuaternion, endRotationQuaternion, t);
				Vector3 rot = WbCameraManager.instance.activeCamera.transform.rotation.eulerAngles;
				rot.z = 0.0f;
				WbCameraManager.instance.activeCamera.transform.rotation = Quaternion.Euler(rot);
				WbCameraManager.instance.activeCamera.transform.position = position;
				
				// With speed 0.01, t grows by 0.02 per second of delta, so the move takes 50
				// seconds.
				t += WbAdministration.deltaTime * speed * 2.0f;
			}
		}
		else
		{
			WbEventManager.fireEvent("cameraMovementFinished", new WbEventParameter());

			return true;
		}

		return false;
	}
}
