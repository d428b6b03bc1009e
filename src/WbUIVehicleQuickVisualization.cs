/*
 * Shows one vehicle as a quick-select button. The button is greyed out and disabled while that
 * vehicle is the current one. Clicking it calls the GUI manager's showVehicleQuickSelection and
 * starts a switch to the vehicle.
 */
using UnityEngine;

public class WbUIVehicleQuickVisualization : MonoBehaviour {
	public UIButton switchVehicleButton;
	public UISprite vehicleSprite;
	
	private WbVehicle vehicle;
	private bool initialized;
	
	public void OnEnable() {
		// The greyed state is refreshed each time the button is enabled; before init nothing
		// happens, since no vehicle is set yet.
		if(initialized) {
			if(WbVehicleManager.instance.currentVehicle == vehicle) {
				switchVehicleButton.isEnabled = false;
				vehicleSprite.color = new Color(0.5f,0.5f,0.5f);
			}
			else {
				switchVehicleButton.isEnabled = true;
				vehicleSprite.color = Color.white;
			}
		}
	}
	
	public void init(WbVehicle vehicle) {
		// The guard keeps the click handler from being added more than once.
		if(!initialized) {
			this.vehicle = vehicle;
			vehicleSprite.spriteName = this.vehicle.getVehicleRenderingSmall();
			vehicleSprite.MakePixelPerfect();
			vehicleSprite.transform.localScale *= 0.5f;
			
			if(WbVehicleManager.instance.currentVehicle == vehicle) {
				switchVehicleButton.isEnabled = false;
				vehicleSprite.color = new Color(0.5f,0.5f,0.5f);
			}
			else {
				switchVehicleButton.isEnabled = true;
				vehicleSprite.color = Color.white;
			}
			
			UIEventListener.Get(switchVehicleButton.gameObject).onClick += selectVehicle;
			initialized = true;
		}
	}
	
	public void selectVehicle(GameObject go) {
		WbGUIManager.instance.showVehicleQuickSelection();
		WbVehicleManager.instance.initVehicleSwitch(vehicle.vehicleID);
	}
}
