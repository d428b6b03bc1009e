// Stand-ins for NGUI's UIDraggablePanel, UIDragPanelContents and SpringPanel: a panel scrolled by dragging, the part that passes drags to it, and its spring motion; nothing scrolls here.
using System;
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnPositionUpdate();

	[NonSerialized] public OnPositionUpdate onPositionUpdated;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	/// <summary>Brings the contents back to their start; as nothing has scrolled, there is nothing to move.</summary>
	public void ResetPosition() { }
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
}
