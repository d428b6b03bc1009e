using UnityEngine;

/// <summary>
/// Turns a crane's hook about its axis between a start and an end angle, driven by a left and a
/// right button; rotationState runs from 0 at the start angle to 1 at the end angle.
/// </summary>
public class WbHookRotationComponent : WbVehicleComponent
{
	public string buttonLeftName = string.Empty;
	public string buttonLeftDefaultKey = string.Empty;
	public string buttonRightName = string.Empty;
	public string buttonRightDefaultKey = string.Empty;
	public Vector3 rotationAxis = Vector3.up;
	public float startAngle = 0.0f;
	public float endAngle = 360.0f;
	/// <summary>
	/// States per second at full input; WbSlowComponentOnState may change it.
	/// </summary>
	public float rotationSpeed = 0.25f;
	public float inputThreshold = 0.6f;
	public float rotationState = 0.0f;

	private Quaternion startRotation;
	private float startRotationState;

	public void Awake()
	{
		inputDefinitions = new WbInputDefinition[2];
		inputDefinitions[0] = new WbInputDefinition();
		inputDefinitions[0].inputDescriptionId = buttonLeftName;
		inputDefinitions[0].defaultKeyCodeName = buttonLeftDefaultKey;
		inputDefinitions[1] = new WbInputDefinition();
		inputDefinitions[1].inputDescriptionId = buttonRightName;
		inputDefinitions[1].defaultKeyCodeName = buttonRightDefaultKey;
		startRotation = transform.localRotation;
		startRotationState = rotationState;
		setRotation();
	}

	public override void processInputs()
	{
		float inputLeft = WbInputManager.getAnalogInput(buttonLeftName);
		float inputRight = WbInputManager.getAnalogInput(buttonRightName);

		// As in the other hydraulic parts, (input * 2 - 1) turns the 0.5..1 input into speed, and
		// the state stops at 0 and 1.
		if (inputLeft > inputThreshold && !isInputBlocked(buttonLeftName))
		{
			rotationState = Mathf.Clamp01(rotationState + Time.deltaTime * rotationSpeed * (inputLeft * 2 - 1));
			setRotation();
		}
		else if (inputRight > inputThreshold && !isInputBlocked(buttonRightName))
		{
			rotationState = Mathf.Clamp01(rotationState - Time.deltaTime * rotationSpeed * (inputRight * 2 - 1));
			setRotation();
		}
	}

	public override void resetComponent()
	{
		rotationState = startRotationState;
		setRotation();
	}

	private void setRotation()
	{
		transform.localRotation = startRotation * Quaternion.AngleAxis(Mathf.Lerp(startAngle, endAngle, rotationState), rotationAxis);
	}
}
