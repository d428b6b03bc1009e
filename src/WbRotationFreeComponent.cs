/*
 * Turns the transform around a local axis for as long as one of two analog inputs is held, with no
 * end stops. While it turns, it can drive the vehicle's shared engine sound like a hydraulic load.
 * Awake builds the two input definitions and records the local rotation that resetComponent and
 * setRotation later return to. processInputs picks up the engine audio source on first use and
 * stores its pitch and volume, so every release path can restore the engine to those values.
 */
using UnityEngine;


/// <summary>
/// Rotation component that rotates freely (mainly for winches) dont may the gameobject faster
/// </summary>
public class WbRotationFreeComponent : WbVehicleComponent
{
    public string buttonLeftName = string.Empty;
    public string buttonLeftDefaultKey = string.Empty;
    public string buttonRightName = string.Empty;
    public string buttonRightDefaultKey = string.Empty;
    public float rotationSpeed = 1.0f;
    public Vector3 rotationAxis = Vector3.right;
    public bool turnUpEngine = true;
    /// <summary>
    /// Inputs at or below this value count as released. Above it, the turn rate scales with (input
    /// * 2 - 1), so with the default 0.6 the factor runs from just over 0.2 up to 1.
    /// </summary>
    public float inputThreshold = 0.6f;

    private WbAudioSource engineAudioSource;
    private float startPitch;
    private float startVolume;
    private Quaternion startRotation;

    public void Awake()
    {
        this.inputDefinitions = new WbInputDefinition[2];
        this.inputDefinitions[0] = new WbInputDefinition();
        this.inputDefinitions[0].inputDescriptionId = this.buttonLeftName;
        this.inputDefinitions[0].defaultKeyCodeName = this.buttonLeftDefaultKey;
        this.inputDefinitions[1] = new WbInputDefinition();
        this.inputDefinitions[1].inputDescriptionId = this.buttonRightName;
        this.inputDefinitions[1].defaultKeyCodeName = this.buttonRightDefaultKey;
        this.startRotation = transform.localRotation;
    }

    public override void processInputs()
    {
        // Repeats until an engine source is found; while the vehicle sound has none yet, it is
        // asked to update so a later frame can pick one up.
        if (turnUpEngine && vehicle.vehicleSound != null && engineAudioSource == null)
        {
            if (vehicle.vehicleSound.wbEngineAudio != null)
            {
                engineAudioSource = vehicle.vehicleSound.wbEngineAudio;
                // These are the values the engine is reset to on release, so they are read only
                // once, before this component has changed them.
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

        // The left input wins when both are held; the right branch is tried only when left is
        // below threshold or blocked.
        if (inputLeft > inputThreshold && !isInputBlocked(buttonLeftName))
        {
            // Degrees per second are rotationSpeed times the input factor. For example,
            // rotationSpeed 90 and input 0.8 give 90 * 0.6 = 54 degrees per second, in local
            // space.
            transform.Rotate(rotationAxis, Time.deltaTime * rotationSpeed * (inputLeft * 2 - 1), Space.Self);

            startAudioLoop();
            setPitch(inputLeft);
            if (turnUpEngine && engineAudioSource != null)
            {
                engineAudioSource.registerComponent(this);
                vehicle.vehicleSound.processHydraulicEngineAudio(engineAudioSource, inputLeft, 0.5f, 1, startPitch, 0.4f, startVolume, startVolume);
            }
        }
        else if (inputRight > inputThreshold && !isInputBlocked(buttonRightName))
        {
            transform.Rotate(rotationAxis, -Time.deltaTime * rotationSpeed * (inputRight * 2 - 1), Space.Self);

            startAudioLoop();
            setPitch(inputRight);
            if (turnUpEngine && engineAudioSource != null)
            {
                engineAudioSource.registerComponent(this);
                vehicle.vehicleSound.processHydraulicEngineAudio(engineAudioSource, inputRight, 0.5f, 1, startPitch, 0.4f, startVolume, startVolume);
            }
        }
        else
        {
            // Neither input is active, so the component leaves the engine, restores its recorded
            // pitch and volume, and stops its own sound.
            if (turnUpEngine && engineAudioSource != null)
            {
                engineAudioSource.unregisterComponent(this);
                vehicle.vehicleSound.resetHydraulicEngineAudio(engineAudioSource, startPitch, startVolume);
            }
            endAudio();
        }
    }

    public override void resetComponent()
    {
        transform.localRotation = startRotation;
    }

    public override void switchVehicleMode(bool enabled)
    {
        // Leaving this mode releases the engine the same way as letting go of both inputs, so the
        // engine does not stay revved.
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
        // Disabling only stops this component's sound; the current rotation is kept.
        if (!enabled)
        {
            endAudio();
        }
    }

    public Quaternion getStartRotation()
    {
        return startRotation;
    }

    /// <summary>
    /// The rotation is rebuilt from the start rotation each call, so the result does not accumulate with
    /// earlier calls.
    /// </summary>
    public void setRotation(float angle)
    {
        transform.localRotation = getStartRotation();
        transform.Rotate(rotationAxis, angle, Space.Self);
    }
}
