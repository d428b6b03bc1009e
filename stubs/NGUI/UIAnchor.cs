// Stand-in for NGUI's UIAnchor: keeps an object at a screen side; the screen does not change here, so it does nothing.
using UnityEngine;

public class UIAnchor : MonoBehaviour { }
