using UnityEngine;

public class WbUILoadingScreen : MonoBehaviour
{
	// Reference to the black background sprite for fading out in and out
	public UISprite blackBG;
	// Refenrece to the loading indicator / cog wheel
	public GameObject indicator;

	// Additional loaded sprites
	public UISprite iconOuterRing;
	public UISprite iconInnerRing;

	// Flag for disabling rotation
	public bool animateScreen;

	/// <summary>
	/// Rotation speeds and the animateScreen flag are not read in this class.
	/// </summary>
	public float outerRotationSpeed = 2f;
	public float innerRotationSpeed = 1.5f;

	// Update fade value for black background sprite
	public void setFadeValue(float value)
	{
		blackBG.alpha = value;
	}

	// Enable/disable loading indicator
	public void enableIndicator(bool enable)
	{
		if(enable)
		{
			// The indicator is driven through WbActivityIndicator; the indicator field is not used
			// here.
			WbActivityIndicator.StartActivityIndicator(false);
		}
		else
		{
			WbActivityIndicator.StopActivityIndicator();
		}
	}
}
