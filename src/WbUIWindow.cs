/*
 * Base for modal windows. Subclasses define opening and closing. The public fields hold per-window
 * settings with defaults set here: type, category, depth, delay, a keep-alive flag, phone scale
 * and id.
 */
using UnityEngine;

public abstract class WbUIWindow : MonoBehaviour
{
	public bool showImmediately;
	public WbUIWindowType windowType = WbUIWindowType.Unknown;
	public WbUIWindowCategory windowCategory = WbUIWindowCategory.Big;
	public int zDepth = -15;
	public float windowDelay = 0.5f;
	public bool keepAlive = true;
	public Vector3 phoneScale = Vector3.one;
	public int windowId;

	public abstract void openWindow();
	public abstract void closeWindow();
}
