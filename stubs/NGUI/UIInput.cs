// Stand-in for NGUI's UIInput: a text field; setting its text shows it on its label and tells onLabelUpdate.
using System;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate void OnLabelUpdate();

	public UILabel label;
	public int maxChars;
	public bool selected;

	/// <summary>The text, serialised so that a clone keeps it.</summary>
	[SerializeField] string currentText = string.Empty;

	[NonSerialized] public OnLabelUpdate onLabelUpdate;

	public string text
	{
		get { return currentText; }
		set
		{
			currentText = value;
			if (label != null) label.text = value;
			if (onLabelUpdate != null) onLabelUpdate();
		}
	}
}
