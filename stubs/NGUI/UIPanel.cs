// Stand-in for NGUI's UIPanel: the holder of a group of widgets; it only holds its clip rectangle (centre x, y, width, height).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}
