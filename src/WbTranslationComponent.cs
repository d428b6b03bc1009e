/*
 * Moves a part along one local axis under two analog inputs. It keeps a normalized
 * translationState in 0..1, which setTranslation maps through a border window, a curve and a
 * min/max range. While the part moves, it loops its own sound and, if turnUpEngine is set, borrows
 * the vehicle's engine audio to rev it. That audio is handed back when input stops, a limit is
 * reached or the mode is left. Awake builds the two input definitions and records the start state
 * used by resetComponent.
 */
using UnityEngine;

public class WbTranslationComponent : WbVehicleComponent
{
	public string buttonForwardName = "";
	public string buttonForwardDefaultKey = "";	
	public string buttonBackwardName = "";
	public string buttonBackwardDefaultKey = "";	
	public WbAxis translationAxis;
	public float translationSpeed = 1f;
	public Vector2 minMaxTranslationValues;
	public Vector2 borderValues = new Vector2(0f, 1f);
	public AnimationCurve translationCurve;
	public bool turnUpEngine = true;
	public float inputThreshold = 0.6f;
	public float startTranslationState;
	public float translationState;
	private float state;
	private WbAudioSource engineAudioSource;
	private float startPitch;
	private float startVolume;

	public void Awake()
	{
		inputDefinitions = new WbInputDefinition[2];
		
		inputDefinitions[0] = new WbInputDefinition();
		inputDefinitions[0].inputDescriptionId = buttonForwardName;
		inputDefinitions[0].defaultKeyCodeName = buttonForwardDefaultKey;
		
		inputDefinitions[1] = new WbInputDefinition();
		inputDefinitions[1].inputDescriptionId = buttonBackwardName;
		inputDefinitions[1].defaultKeyCodeName = buttonBackwardDefaultKey;
		
		startTranslationState = translationState;
		setTranslation();
	}
	
	public override void processInputs ()
	{
		// The engine source is fetched lazily; when the vehicle sound has none yet, it is asked to
		// update so a later call can pick it up.
		if (turnUpEngine && vehicle.vehicleSound != null && engineAudioSource == null)
		{
			if (vehicle.vehicleSound.wbEngineAudio != null)
			{
				engineAudioSource = vehicle.vehicleSound.wbEngineAudio;
				startPitch = engineAudioSource.source.pitch;
				startVolume = engineAudioSource.source.volume;
			}
			else
			{
				vehicle.vehicleSound.updateComponent();
			}
		}
		
		float input = WbInputManager.getAnalogInput(buttonForwardName);
		float backwardInput = WbInputManager.getAnalogInput(buttonBackwardName);
		
		// Forward is tested first, so when both inputs pass the threshold only the forward one
		// moves the part.
		if (input > inputThreshold && !isInputBlocked(buttonForwardName))
		{
			// The rate scales with input: at the 0.6 threshold the factor is 0.2, and at full
			// input it is 1. With speed 1, a 0.02 s frame and input 0.8, the state rises by 0.012.
			translationState += Time.deltaTime * translationSpeed * (input * 2f - 1f);
			translationState = Mathf.Clamp01(translationState);
			setTranslation();
			
			if (turnUpEngine && engineAudioSource != null)
			{
				engineAudioSource.registerComponent(this);
				vehicle.vehicleSound.processHydraulicEngineAudio(engineAudioSource, input, 0.5f, 1f, startPitch, 0.4f, startVolume, startVolume);
			}

			// Reaching 0 or 1, or leaving the border window (state below 0 or above 1), stops the
			// loop and releases the engine audio.
			if (translationState == 1f || translationState == 0f || state < 0f || state > 1f)
			{
				if (turnUpEngine && engineAudioSource != null)
				{
					engineAudioSource.unregisterComponent(this);
					vehicle.vehicleSound.resetHydraulicEngineAudio(engineAudioSource, startPitch, startVolume);
				}
			
				endAudio();
			}
			else
			{
				startAudioLoop();
				setPitch(input);
			}
		}
		else if (backwardInput > inputThreshold && !isInputBlocked(buttonBackwardName))
		{
			translationState += -Time.deltaTime * translationSpeed * (backwardInput * 2f - 1f);
			translationState = Mathf.Clamp01(translationState);
			setTranslation();
			
			if (turnUpEngine && engineAudioSource != null)
			{
				engineAudioSource.registerComponent(this);
				vehicle.vehicleSound.processHydraulicEngineAudio(engineAudioSource, backwardInput, 0.5f, 1f, startPitch, 0.4f, startVolume, startVolume);
			}

			if (translationState == 1f || translationState == 0f)
			{
				if (turnUpEngine && engineAudioSource != null)
				{
					engineAudioSource.unregisterComponent(this);
					vehicle.vehicleSound.resetHydraulicEngineAudio(engineAudioSource, startPitch, startVolume);
				}

				endAudio();
			}
			else
			{
				startAudioLoop();
				setPitch(backwardInput);
			}
		}
		else
		{
			if (turnUpEngine && engineAudioSource != null)
			{
				engineAudioSource.unregisterComponent(this);
				vehicle.vehicleSound.resetHydraulicEngineAudio(engineAudioSource, startPitch, startVolume);
			}
			
			endAudio();
		}
	}
	
	public override void resetComponent ()
	{
		translationState = startTranslationState;
		setTranslation();
	}
	
	public override void switchVehicleMode (bool enabled)
	{
		if (!enabled)
		{
			if (turnUpEngine && engineAudioSource != null)
			{
				engineAudioSource.unregisterComponent(this);
				vehicle.vehicleSound.resetHydraulicEngineAudio(engineAudioSource, startPitch, startVolume);
			}
			
			endAudio();
		}
	}
	
	public override void enableComponent (bool enabled)
	{
		// Only the component's own loop is stopped here; engine audio is released in
		// switchVehicleMode.
		if (!enabled)
		{
			endAudio();
		}
	}
	
	public void setTranslation()
	{
		Vector3 tempVector = transform.localPosition;
		
		// Rescales translationState into the border window: with borders 0.2 and 0.8, a state of
		// 0.5 gives 0.5 and 0.1 gives about -0.17, and equal borders would divide by zero.
		// Mathf.Lerp clamps the curve value, so positions stay within the min/max range.
		state = (translationState - borderValues.x) * (1f / (borderValues.y - borderValues.x));
		
		if (translationAxis == WbAxis.AxisX)
		{
			transform.localPosition = new Vector3(Mathf.Lerp(minMaxTranslationValues.x, minMaxTranslationValues.y, translationCurve.Evaluate(state)), tempVector.y, tempVector.z);
		}
		else if (translationAxis == WbAxis.AxisY)
		{
			transform.localPosition = new Vector3(tempVector.x, Mathf.Lerp(minMaxTranslationValues.x, minMaxTranslationValues.y, translationCurve.Evaluate(state)), tempVector.z);
		}
		else if (translationAxis == WbAxis.AxisZ)
		{
			transform.localPosition = new Vector3(tempVector.x, tempVector.y, Mathf.Lerp(minMaxTranslationValues.x, minMaxTranslationValues.y, translationCurve.Evaluate(state)));
		}
	}
}
