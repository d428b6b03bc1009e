/*
 * Pulses a highlight sprite's alpha while enabled; setEnabled resets the phase and, when
 * disableSprite is set, shows or hides the sprite object.
 */
using UnityEngine;

public class WbUIHighlight : MonoBehaviour
{
	public UISprite spriteHighlight;
	private float flashValue;
	
	private bool isEnabled;
	
	public bool disableSprite = true;
	
	private float spriteAlpha;
	
	private float flashSpeed = 4f;
	
	public void Update()
	{
		if(isEnabled)
		{
			flashValue += flashSpeed*WbAdministration.deltaTime;
			// Alpha swings between 0.15 and 0.85; at flashSpeed 4, one pulse takes about 1.6
			// seconds of WbAdministration.deltaTime.
			spriteAlpha = Mathf.Sin(flashValue)*0.35f+0.5f;
			
			if(flashValue > 34028234660f)
			{
				flashValue = 0f;
			}
			
			spriteHighlight.alpha = spriteAlpha;
		}
	}
	
	public void setEnabled(bool enable)
	{
		spriteAlpha = 0f;
		flashValue = 0f;
		
		isEnabled = enable;
		
		if(disableSprite)
		{
			spriteHighlight.gameObject.SetActive(enable);
		}
	}
}
