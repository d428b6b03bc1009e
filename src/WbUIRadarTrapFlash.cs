/*
 * Runs a radar trap flash. showFlashScreen activates the object at half alpha. Update then lowers
 * alpha by showFlashSpeed per second and deactivates the object at zero; at speed 2 the flash
 * lasts 0.25 seconds.
 */
using UnityEngine;

public class WbUIRadarTrapFlash : MonoBehaviour {
	
	public UISprite flashScreen;
	public float showFlashSpeed = 2f;

	private bool showFlash = true;

	public void Update () {
		if (showFlash) {
			flashScreen.alpha -= Time.deltaTime * showFlashSpeed;
			if (flashScreen.alpha <= 0f) {
				hideFlashScreen ();
			}
		}
	}

	public void showFlashScreen () {
		flashScreen.alpha = 0.5f;
		this.gameObject.SetActive (true);
		showFlash = true;
	}

	public void hideFlashScreen () {
		showFlash = false;
		this.gameObject.SetActive (false);
	}
}
