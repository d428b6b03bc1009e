/*
 * Acts as a button for one minimap marker. init stores the marker and attaches the click handler
 * once. A click, or a direct clickButton call, asks the map screen to show info for this button.
 */
using UnityEngine;

public class WbUIMarkerButton : MonoBehaviour {
	
	public WbMapScreen mapScreen;
	public WbMapMarker mapMarker;
	public UIButton button;
	public UISprite buttonBackground;
	public UISprite buttonIcon;

	private bool initialized = false;

	public void init (WbMapMarker mapMarker) {
		if (!initialized) {
			this.mapMarker = mapMarker;
			UIEventListener.Get (button.gameObject).onClick += clickButton;
			initialized = true;
		}
	}

	public void clickButton (GameObject go = null) {
		mapScreen.showMarkerInfo (this);
	}

}
