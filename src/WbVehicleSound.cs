using UnityEngine;

/// <summary>
/// The vehicle's engine sound: its pitch rises with speed and throttle while driving, and the
/// hydraulic parts raise it while they move.
/// </summary>
public class WbVehicleSound : WbVehicleComponent
{
	public AudioSource engineAudio;
	public float engineIdlePitch = 0.8f;
	public float engineMaxPitch = 1.6f;
	/// <summary>
	/// Speed in m/s at which the engine reaches its highest pitch.
	/// </summary>
	public float engineMaxPitchSpeed = 15.0f;

	/// <summary>
	/// The engine source as registered with the audio manager, so it pauses with the game; made on
	/// the first update.
	/// </summary>
	[HideInInspector]
	public WbAudioSource wbEngineAudio;

	public override void updateComponent()
	{
		if (wbEngineAudio == null)
		{
			engineAudio.loop = true;
			engineAudio.pitch = engineIdlePitch;
			wbEngineAudio = WbAudioManager.registerAudioSource(engineAudio, WbAudioType.SFX, true);
			engineAudio.Play();
		}

		// While a hydraulic part is registered it sets the pitch.
		if (wbEngineAudio.registredComponents.Count == 0)
		{
			float load = Mathf.Max(Mathf.Abs(vehicle.getVehicleSpeed()) / engineMaxPitchSpeed, vehicle.vehicleControl.getMotor());
			engineAudio.pitch = Mathf.Lerp(engineIdlePitch, engineMaxPitch, load);
		}
	}

	public override void enableComponent(bool enabled)
	{
		// The engine runs only in the vehicle the player drives.
		if (enabled)
		{
			engineAudio.Play();
		}
		else
		{
			engineAudio.Stop();
		}
	}

	/// <summary>
	/// Raises the engine with a hydraulic input: from inputMin to inputMax the pitch goes from
	/// basePitch up by pitchRange and the volume from baseVolume to maxVolume.
	/// </summary>
	public void processHydraulicEngineAudio(WbAudioSource source, float input, float inputMin, float inputMax, float basePitch, float pitchRange, float baseVolume, float maxVolume)
	{
		float t = Mathf.InverseLerp(inputMin, inputMax, input);
		source.source.pitch = basePitch + pitchRange * t;
		source.source.volume = Mathf.Lerp(baseVolume, maxVolume, t);
	}

	/// <summary>
	/// Returns the engine to the given pitch and volume once no hydraulic part is registered.
	/// </summary>
	public void resetHydraulicEngineAudio(WbAudioSource source, float pitch, float volume)
	{
		if (source.registredComponents.Count == 0)
		{
			source.source.pitch = pitch;
			source.source.volume = volume;
		}
	}
}
