/*
 * Wraps a clickable button and its optional visuals (background, icon, label, highlight and an
 * indicator badge) behind setters that do nothing when their part is not assigned. Sprite setters
 * size the sprite to its pixel size and then multiply by a scale factor. Text setters either show
 * the text as given or first look it up as a text key.
 */
using UnityEngine;

public class WbUIButton : MonoBehaviour
{
	public UIButton button;
	public UISprite spriteBackground;
	public UISprite spriteIcon;
	public WbUILabel label;
	public WbUIHighlight highlight;
	public GameObject indicatorGroup;
	public UISprite indicatorIcon;
	public WbUILabel indicatorLabel;
	private GameObject listenerGameObject;
	private bool initialized;

	/// <summary>
	/// Lazily caches the button's GameObject so callers can subscribe click listeners to it; later
	/// calls return at once.
	/// </summary>
	private void init()
	{
		if (initialized) {
			return;
		}
		listenerGameObject = button.gameObject;
		initialized = true;
	}

	public GameObject getListenerGO()
	{
		init();
		return listenerGameObject;
	}

	public void enableButton(bool enable, bool immediateSwitch = false)
	{
		// The collider switches clicks on or off; the button's colors are updated here only when
		// immediateSwitch is set.
		button.collider.enabled = enable;
		if (immediateSwitch) {
			button.UpdateColor(enable, false);
		}
	}

	public void enableLabel(bool enable)
	{
		if (label != null) {
			label.gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// With the default factor 0.5, a sprite whose pixel size is 64 wide ends up 32 wide.
	/// </summary>
	public void setBackgroundSprite(string spriteName, float scaleFactor = 0.5f)
	{
		if (spriteBackground != null) {
			spriteBackground.spriteName = spriteName;
			spriteBackground.MakePixelPerfect();
			spriteBackground.transform.localScale *= scaleFactor;
		}
	}

	public void setBackgroundColor(Color color)
	{
		if (spriteBackground != null) {
			spriteBackground.color = color;
		}
	}

	public void setIconSprite(string spriteName, float scaleFactor = 0.5f)
	{
		if (spriteIcon != null) {
			spriteIcon.spriteName = spriteName;
			spriteIcon.MakePixelPerfect();
			spriteIcon.transform.localScale *= scaleFactor;
		}
	}

	public void setIconColor(Color color)
	{
		if (spriteIcon != null) {
			spriteIcon.color = color;
		}
	}

	/// <summary>
	/// With preTranslated true the text is shown as is; with false it is treated as a key for
	/// WbTextManager.
	/// </summary>
	public void setLabelText(string text, bool preTranslated = true)
	{
		if (label != null) {
			if (preTranslated) {
				label.setText(text);
			}
			else {
				label.setText(WbTextManager.getText(text, false));
			}
		}
	}

	public void setLabelColor(Color color)
	{
		if (label != null) {
			label.setColor(color);
		}
	}

	public void enableHighlight(bool enable)
	{
		if (highlight != null) {
			highlight.setEnabled(enable);
		}
	}

	public void enableIndicator(bool enable)
	{
		if (indicatorGroup != null) {
			indicatorGroup.SetActive(enable);
		}
	}

	/// <summary>
	/// Same sizing as the other sprite setters: pixel size first, then the factor.
	/// </summary>
	public void setIndicatorIcon(string sprite, float scaleFactor = 0.5f)
	{
		if (indicatorIcon != null) {
			indicatorIcon.spriteName = sprite;
			indicatorIcon.MakePixelPerfect();
			indicatorIcon.transform.localScale *= scaleFactor;
		}
	}

	public void setIndicatorIconColor(Color color)
	{
		if (indicatorIcon != null) {
			indicatorIcon.color = color;
		}
	}

	/// <summary>
	/// Same rule as setLabelText, applied to the indicator's label.
	/// </summary>
	public void setIndicatorLabelText(string text, bool preTranslated = true)
	{
		if (indicatorLabel != null) {
			if (preTranslated) {
				indicatorLabel.setText(text);
			}
			else {
				indicatorLabel.setText(WbTextManager.getText(text, false));
			}
		}
	}
}
