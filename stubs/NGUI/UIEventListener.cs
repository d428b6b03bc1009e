// Stand-in for NGUI's UIEventListener: a component whose delegates are called by the OnClick, OnPress and OnDrag messages a touch or click on its object sends.
using System;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	// Delegates are not serialised, so a clone starts without them.
	[NonSerialized] public VoidDelegate onClick;
	[NonSerialized] public BoolDelegate onPress;
	[NonSerialized] public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }

	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	/// <summary>The object's listener, added when it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}
