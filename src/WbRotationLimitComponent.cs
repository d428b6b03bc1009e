/*
 * Moves the transform between two configured rotations, with the position along that path held as
 * a state from 0 to 1 that the left input raises and the right input lowers. Awake turns the start
 * and end Euler angles into quaternions, sets the state to startRotationState and applies it at
 * once. Every later change goes through setRotation, which maps the state through borderValues and
 * rotationCurve. While moving, the component drives the vehicle's engine sound like a hydraulic
 * load. It releases the sound when an end stop is reached, both inputs are let go, or the mode is
 * left.
 */
using UnityEngine;

/// <summary>
/// Rotation component that have movement borders
/// </summary>
public class WbRotationLimitComponent : WbVehicleComponent
{
    public string buttonLeftName = string.Empty;
    public string buttonLeftDefaultKey = string.Empty;
    public string buttonRightName = string.Empty;
    public string buttonRightDefaultKey = string.Empty;
    /// <summary>
    /// Initial value of rotationState, used in Awake and again by resetComponent.
    /// </summary>
    public float startRotationState;
    public float rotationSpeed = 1.0f;
    /// <summary>
    /// The state range that setRotation stretches over the full start-to-end rotation.
    /// </summary>
    public Vector2 borderValues = new Vector2(0, 1);
    public AnimationCurve rotationCurve;
    public Vector3 startRotation;
    public Vector3 endRotation;
    public bool turnUpEngine = true;
    public float inputThreshold = 0.6f;
    

    private Quaternion startQuaternion;
    private Quaternion endQuaternion;
    /// <summary>
    /// Kept between 0 and 1 by Clamp01 in processInputs; WbSlowComponentOnState reads it directly.
    /// </summary>
    public float rotationState;
    private WbAudioSource engineAudioSource;
    private float startPitch;
    private float startVolume;

    public void Awake()
    {
        this.inputDefinitions = new WbInputDefinition[2];
        this.inputDefinitions[0] = new WbInputDefinition();
        this.inputDefinitions[0].inputDescriptionId = this.buttonLeftName;
        this.inputDefinitions[0].defaultKeyCodeName = this.buttonLeftDefaultKey;
        this.inputDefinitions[1] = new WbInputDefinition();
        this.inputDefinitions[1].inputDescriptionId = this.buttonRightName;
        this.inputDefinitions[1].defaultKeyCodeName = this.buttonRightDefaultKey;
        this.startQuaternion = Quaternion.identity;
        this.startQuaternion.eulerAngles = this.startRotation;
        this.endQuaternion = Quaternion.identity;
        this.endQuaternion.eulerAngles = this.endRotation;
        this.rotationState = this.startRotationState;
        setRotation();
    }

    /// <summary>
    /// The rotation status of the vehicle changes
    /// </summary>
    public override void processInputs()
    {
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
                vehicle.vehicleSound.updateComponent(); // maybe the engine isnt initialized when no component is in the vehicle.
            }
        }

        float inputLeft = WbInputManager.getAnalogInput(buttonLeftName);
        float inputRight = WbInputManager.getAnalogInput(buttonRightName);
      
        if (inputLeft > inputThreshold && !isInputBlocked(buttonLeftName))
        {
            // The state changes by rotationSpeed times (inputLeft * 2 - 1) per second. For
            // example, rotationSpeed 0.5 with full input gives 0.5 per second, so a sweep from 0
            // to 1 takes two seconds.
            this.rotationState = Mathf.Clamp01(this.rotationState + Time.deltaTime * rotationSpeed * (inputLeft * 2 - 1));
            setRotation();
            if (turnUpEngine && engineAudioSource != null)
            {
                engineAudioSource.registerComponent(this);
                vehicle.vehicleSound.processHydraulicEngineAudio(engineAudioSource, inputLeft, 0.5f, 1, startPitch, 0.4f, startVolume, startVolume);
            }
            // Clamp01 returns exactly 0 or 1 when a step overshoots, so this exact comparison
            // detects an end stop. The engine and sound are then released even though the input is
            // still held.
            if (this.rotationState == 1 || this.rotationState == 0)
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
                setPitch(inputLeft);
            }
        }
        else if (inputRight > inputThreshold && !isInputBlocked(buttonRightName))
        {
            // Mirror of the left branch with the sign flipped, lowering the state toward 0.
            this.rotationState = Mathf.Clamp01(this.rotationState + (-Time.deltaTime) * rotationSpeed * (inputRight * 2 - 1));
            setRotation();
            startAudioLoop();
            if (turnUpEngine && engineAudioSource != null)
            {
                engineAudioSource.registerComponent(this);
                vehicle.vehicleSound.processHydraulicEngineAudio(engineAudioSource, inputRight, 0.5f, 1, startPitch, 0.4f, startVolume, startVolume);
            }
            if (this.rotationState == 1 || this.rotationState == 0)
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
                setPitch(inputRight);
            }
        }
        else
        {
            // Neither input is active, so the engine goes back to its recorded pitch and volume
            // and this component's sound stops.
            if (turnUpEngine && engineAudioSource != null)
            {
                engineAudioSource.unregisterComponent(this);
                vehicle.vehicleSound.resetHydraulicEngineAudio(engineAudioSource, startPitch, startVolume);
            }
            endAudio();
        }
    }

    public override void switchVehicleMode(bool enabled)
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

    public override void enableComponent(bool enabled)
    {
        if (!enabled)
        {
            endAudio();
        }
    }

    public override void resetComponent()
    {
        // Restores the configured start state and applies it at once, instead of waiting for the
        // next input.
        this.rotationState = startRotationState;
        setRotation();
    }

    public void setRotation()
    {
        // Maps the state into the borders. With borderValues (0.2, 0.8) and state 0.5, percentage
        // is (0.5 - 0.2) * (1 / 0.6) = 0.5; with the default (0, 1) it equals the state.
        float percentage = (this.rotationState - borderValues.x) * (1 / (this.borderValues.y - this.borderValues.x));
        // The curve reshapes the percentage before Slerp, so equal steps in state can give unequal
        // steps in angle.
        transform.localRotation = Quaternion.Slerp(this.startQuaternion, this.endQuaternion, rotationCurve.Evaluate(percentage));
    }
}
