/*
 * Wraps one looping or one-shot sound for a gameplay object. It hands its inspector settings to
 * WbAudioManager, then copies the pitch-on-end settings onto the WbAudioSource it gets back.
 * startAudioLoop and endAudio form a pair guarded by isAudioRegistred, so repeated per-frame calls
 * register and unregister at most once each. startMainAudioClipOnce registers on every call and
 * never touches that flag.
 */
using UnityEngine;

public class WbSoundComponent : MonoBehaviour 
{
	public AudioClip mainAudioClip;
	public AudioClip precedingAudioClip;
	public AudioClip endAudioClip;
	public float audioVolume = 1f;
	public float audioPitch = 1f;
	public float audioMinPitch;
	public float audioMaxPitch = 1f;
	public WbAudioType audioType = WbAudioType.SFX;
	public bool audioPaused = true;
	public bool audioLoop;
	public float audioMaxVolume = 1f;
	/// <summary>
	/// Set only after a non-null source comes back, so a failed registration is retried on the next
	/// startAudioLoop call.
	/// </summary>
	private bool isAudioRegistred;
	public bool fadeOut;
	public float fadeOutSpeed = 1f;
	public bool pitchOnEnd;
	public float pitchSpeed = 1f;
	public float pitchTo = 1f;
	public float offsetBetweenSounds;
	public bool componentPitch;
	private WbAudioSource audioSource;
	
	public void startAudioLoop()
	{
		if (!isAudioRegistred)
		{
			audioSource = WbAudioManager.registerComponentInWbAudioSource(mainAudioClip, this, audioType, audioPaused, audioVolume, audioPitch, audioLoop, precedingAudioClip, endAudioClip, true, audioMaxVolume, offsetBetweenSounds, fadeOut, fadeOutSpeed);
			
			if (audioSource != null)
			{
				audioSource.pitchDownOnEnd = pitchOnEnd;
				audioSource.pitchSpeed = pitchSpeed;
				audioSource.pitchTo = pitchTo;
				isAudioRegistred = true;
			}
		}
	}
	
	public void endAudio()
	{
		if (isAudioRegistred)
		{
			// Unregisters by the same clip and component pair that was used when registering.
			WbAudioManager.unregisterComponentInWbAudioSource(mainAudioClip, this);
			isAudioRegistred = false;
		}
	}
	
	public void startMainAudioClipOnce()
	{
		audioSource = WbAudioManager.registerComponentInWbAudioSource(mainAudioClip, this, audioType, audioPaused, audioVolume, audioPitch, audioLoop, precedingAudioClip, endAudioClip, true, audioMaxVolume, offsetBetweenSounds, fadeOut, fadeOutSpeed);
		
		if (audioSource != null)
		{
			audioSource.pitchDownOnEnd = pitchOnEnd;
			audioSource.pitchSpeed = pitchSpeed;
			audioSource.pitchTo = pitchTo;
		}
	}
	
	public WbAudioSource getAudioSource ()
	{
		return audioSource;
	}
}
