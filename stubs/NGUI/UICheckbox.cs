// Stand-in for NGUI's UICheckbox: a toggle that a click flips, telling onStateChange of each change.
using System;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	/// <summary>The state, serialised so that a clone keeps it.</summary>
	[SerializeField] bool checkedState;

	[NonSerialized] public OnStateChange onStateChange;

	public bool isChecked
	{
		get { return checkedState; }
		set
		{
			if (checkedState == value) return;
			checkedState = value;
			if (onStateChange != null) onStateChange(value);
		}
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }
}
