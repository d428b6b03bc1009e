// Stand-in for NGUI's UICamera: the camera that turns touches into UI messages; it holds the current touch, the touches by id, the last hit and the current camera.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { Always, BasedOnDelta }

	/// <summary>A touch (or the mouse): where it is, how far it moved since the last frame, and the object it pressed.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject pressed;
		public bool dragStarted;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	static readonly Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static RaycastHit lastHit;

	void Awake() { currentCamera = GetComponent<Camera>(); }

	public static MouseOrTouch GetTouch(int id)
	{
		MouseOrTouch touch;
		if (!touches.TryGetValue(id, out touch)) touches[id] = touch = new MouseOrTouch();
		return touch;
	}
}
