/*
 * Abstract base for vehicle parts. It supplies virtual hooks with empty defaults for subclasses to
 * override, and a counted table for blocking inputs. It also has audio helpers that forward to a
 * WbSoundComponent on the same GameObject and do nothing when there is none.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class WbVehicleComponent : WbEditorScript  {
	public string functionGroup = string.Empty;
	public int componentPriority = 0;
	public bool alwaysUpdate = false;

	[HideInInspector]
	public WbInputDefinition[] inputDefinitions;
	[HideInInspector]
	public WbVehicle vehicle;

	/// <summary>
	/// Holds a block count for each input id, and an input stays blocked while its count is not
	/// zero. For example, two blockInput calls followed by one freeInput leave the count at 1, so
	/// the input is still blocked. freeInput never drops a count below zero and ignores unknown
	/// ids. resetInputs drops every count at once.
	/// </summary>
	private Dictionary<string, int> blockInputs = new Dictionary<string, int>();

	public void blockInput(string inputId) {
		if(!blockInputs.ContainsKey(inputId))
			blockInputs.Add(inputId, 0);
		blockInputs[inputId] = blockInputs[inputId] + 1;
	}

	public void freeInput(string inputId) {
		if(blockInputs.ContainsKey(inputId))
			blockInputs[inputId] = Mathf.Max(0, blockInputs[inputId] - 1);
	}

	protected bool isInputBlocked(string inputId) {
		return blockInputs.ContainsKey(inputId) ? blockInputs[inputId] != 0 : false;
	}

	public void resetInputs() {
		if(blockInputs.Count > 0)
			blockInputs.Clear();
	}

	public virtual void initComponent()  {}
	public virtual void processInputs()  {}
	public virtual void updateComponent()  {}
	public virtual void fixedUpdateComponent()  {}
	public virtual void enableComponent(bool enabled) {}
	public virtual void resetComponent() {}
	public virtual void setVehicle(Vector3 position, Quaternion rotation, bool reset = false) {}
	public virtual void initSetVehicle() {}
	public virtual void switchVehicleMode(bool enabled) {}

	public void startAudioLoop() {
		WbSoundComponent audioComponent = gameObject.GetComponent<WbSoundComponent>();
		if(audioComponent != null)
			audioComponent.startAudioLoop();
	}

	public void endAudio() {
		WbSoundComponent audioComponent = gameObject.GetComponent<WbSoundComponent>();
		if(audioComponent != null)
			audioComponent.endAudio();
	}

	public void startAudioOnce() {
		WbSoundComponent audioComponent = gameObject.GetComponent<WbSoundComponent>();
		if(audioComponent != null)
			audioComponent.startMainAudioClipOnce();
	}

	public void setPitch(float pitch) {
		WbSoundComponent audioComponent = gameObject.GetComponent<WbSoundComponent>();
		if(audioComponent != null && audioComponent.componentPitch && audioComponent != null) {
			// Mathf.Lerp clamps pitch to the range 0 to 1. With a minimum of 1, a maximum of 2 and
			// a pitch of 0.5, the result is 1.5.
			float pitchValue = Mathf.Lerp(audioComponent.audioMinPitch, audioComponent.audioMaxPitch, pitch);
			// When several components share this audio source, the pitch is only ever raised, so
			// the highest request among them wins. With one component, the pitch is set directly.
			if(audioComponent.getAudioSource().registredComponents.Count > 1) {
				if(pitchValue > audioComponent.getAudioSource().audio.pitch)
					audioComponent.getAudioSource().audio.pitch = pitchValue;
			} else
				audioComponent.getAudioSource().audio.pitch = pitchValue;
		}
	}

}
