using UnityEngine;

/// <summary>
/// Turns its part back to the rotation it started with when the player presses the key.
/// </summary>
public class WbClearRotationWithKeyComponent : WbVehicleComponent
{
	public string buttonName = string.Empty;
	public string buttonDefaultKey = string.Empty;

	private Quaternion startRotation;

	public void Awake()
	{
		inputDefinitions = new WbInputDefinition[1];
		inputDefinitions[0] = new WbInputDefinition();
		inputDefinitions[0].inputDescriptionId = buttonName;
		inputDefinitions[0].defaultKeyCodeName = buttonDefaultKey;
		startRotation = transform.localRotation;
	}

	public override void processInputs()
	{
		if (WbInputManager.getInputDown(buttonName) && !isInputBlocked(buttonName))
		{
			transform.localRotation = startRotation;
		}
	}

	public override void resetComponent()
	{
		transform.localRotation = startRotation;
	}
}
