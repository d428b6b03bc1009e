// Stand-in for NGUI's UIButton: a button's tint colours; isEnabled switches its collider (which takes the clicks) and tints the tween target.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color defaultColor = Color.white;
	public Color disabledColor = Color.grey;
	public Color hover = Color.white;
	public Color pressed = Color.white;

	void Awake() { if (tweenTarget == null) tweenTarget = gameObject; }

	public bool isEnabled
	{
		set
		{
			Collider c = collider;
			if (c != null) c.enabled = value;
			UpdateColor(value, false);
		}
	}

	/// <summary>Tints the tween target's widget with the default or the disabled colour; there is no fade, so immediate makes no difference.</summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate = false)
	{
		UIWidget widget = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (widget != null) widget.color = shouldBeEnabled ? defaultColor : disabledColor;
	}
}
