using UnityEngine;

/// <summary>
/// The camera flight at game start: from startPosition through startBezier down to the view the
/// camera has on the current vehicle. It runs while the game is still paused, on
/// WbAdministration.deltaTime, and at its end unpauses the game and fires "gameStarted".
/// </summary>
public class WbCameraMovement : MonoBehaviour
{
	public Vector3 startPosition = Vector3.zero;
	public Vector3 startRotation = Vector3.zero;
	public Vector3 startBezier = Vector3.zero;
	public float speed = 0.2f;

	private Vector3 endPosition;
	private Quaternion startRotationQuaternion;
	private Quaternion endRotation;
	private float t = 0.0f;
	private bool isMoving = false;

	public void startAnimation()
	{
		// The camera already shows the current vehicle, so its pose is where the flight ends.
		Transform cameraTransform = WbCameraManager.instance.activeCamera.transform;
		endPosition = cameraTransform.position;
		endRotation = cameraTransform.rotation;
		startRotationQuaternion = Quaternion.Euler(startRotation);

		// The cutscene target keeps the orbit camera from moving the camera during the flight.
		WbCameraManager.setCutsceneCamera(startPosition, startRotation);
		t = 0.0f;
		isMoving = true;
	}

	public void Update()
	{
		if (!isMoving)
		{
			return;
		}

		if (t <= 1.0f)
		{
			// As in WbActionCameraMovement, frames longer than 0.15 s are skipped so a hitch does
			// not make the camera jump. With speed 0.2 the flight takes 2.5 seconds.
			if (WbAdministration.deltaTime < 0.15f)
			{
				// The second control point is the end itself, so the camera slows into its view.
				float curveT = Mathf.SmoothStep(0.0f, 1.0f, t);
				Transform cameraTransform = WbCameraManager.instance.activeCamera.transform;
				cameraTransform.position = BezierTools.calculate(startPosition, startBezier, endPosition, endPosition, curveT);
				cameraTransform.rotation = Quaternion.Lerp(startRotationQuaternion, endRotation, curveT);

				t += WbAdministration.deltaTime * speed * 2.0f;
			}
		}
		else
		{
			isMoving = false;
			WbCameraManager.stopCutsceneCamera();
			WbAdministration.setGamePaused(false);

			/* send game started event */
			WbEventManager.fireEvent("gameStarted", new WbEventParameter());

			Destroy(this);
		}
	}
}
