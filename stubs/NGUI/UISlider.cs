// Stand-in for NGUI's UISlider: a 0..1 value (snapped to numberOfSteps when above 1) that tells onValueChange of each change; thumb and foreground are its parts.
using System;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public Transform thumb;
	public Transform foreground;
	public int numberOfSteps;

	/// <summary>The value, serialised so that a clone keeps it.</summary>
	[SerializeField] float currentValue = 1f;

	[NonSerialized] public OnValueChange onValueChange;

	public float sliderValue
	{
		get { return currentValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == currentValue) return;
			currentValue = v;
			if (onValueChange != null) onValueChange(v);
		}
	}
}
