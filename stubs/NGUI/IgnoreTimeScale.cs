// Stand-in for NGUI's IgnoreTimeScale: the base of UI scripts that run on real time; the game's subclass uses none of it.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour { }
