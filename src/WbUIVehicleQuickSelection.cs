/*
 * Drives the quick vehicle-switch menu. showVehicleSelection toggles it and tells the dialogue
 * manager whether a dialogue window is open, and opening the menu hides the minimap and the camera
 * button. Buttons are created lazily, one for each unlocked vehicle, and cached by vehicle ID, so
 * reopening the menu only adds vehicles unlocked since it was last shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbUIVehicleQuickSelection : MonoBehaviour {
	//UI-------------------------
	public WbUIVehicleQuickVisualization vehicleQuickVisualization;
	public GameObject vehicleMenu;
	public Transform vehicleButtonsParent;
	public UIPanel subPanel;
	private int vehicleButtonCount;
	//Misc-------------------------
	private Dictionary<string,WbUIVehicleQuickVisualization> vehicleQuickButtons = new Dictionary<string,WbUIVehicleQuickVisualization>();
	private bool initialized;
	
	public void init() {
		if(WbSystemSettings.wbPlatform.isPhone) {				  						//iPhone optimizations
			// On phones the clip width is divided by 1.4 and rounded, so 700 becomes 500, and the
			// button row is moved to x = 300.
			subPanel.clipRange = new Vector4(subPanel.clipRange.x,subPanel.clipRange.y,Mathf.RoundToInt(subPanel.clipRange.z / 1.4f),subPanel.clipRange.w);
			vehicleButtonsParent.localPosition = new Vector2(300,0);
		}
		initialized = true;
	}
	
	public void showVehicleSelection() {
		if(!initialized) {
			init();
		}
		
		// Both calls read activeSelf before showVehicles changes it, so they agree on the new
		// toggled state.
		WbDialogueManager.setDialogueWindowOpen(!vehicleMenu.activeSelf);
		showVehicles(!vehicleMenu.activeSelf);
	}
	
	//Close all vehicle selection windows
	public void closeVehicleSelection() {
		if(vehicleMenu.activeSelf) {
			WbDialogueManager.setDialogueWindowOpen(false);
			vehicleMenu.SetActive(false);
			WbGUIManager.showMinimap(true);
			WbGUIManager.showCameraButton(true);
		}
	}
	
	//--------------------UI---------------------
	private void showVehicles(bool show) {
		if(show) {
			WbDialogueManager.clearWindowSmall(false);
			WbGUIManager.showMinimap(false);
			WbGUIManager.showCameraButton(false);
			vehicleMenu.SetActive(true);
			foreach(string vehicleID in WbVehicleManager.vehicleList.Keys) {				//Go through all registered vehicles
				// Vehicles that are still locked get no entry, so they are checked again each time
				// the menu opens.
				if(!vehicleQuickButtons.ContainsKey(vehicleID)) {							//If vehicle renderer table does not already contain entry for the given vehicle, create it
					if(WbVehicleManager.isVehicleUnlocked(vehicleID)) {
						WbUIVehicleQuickVisualization entry = Instantiate(vehicleQuickVisualization) as WbUIVehicleQuickVisualization;
						entry.transform.parent = vehicleButtonsParent;
						entry.transform.localScale = Vector3.one;
						// Buttons run leftward 140 units apart in creation order, so the third
						// button sits at x = -280.
						entry.transform.localPosition = new Vector3(vehicleButtonCount * -140,0,0);
						vehicleButtonCount ++;
						entry.init(WbVehicleManager.vehicleList[vehicleID]);
						vehicleQuickButtons.Add(vehicleID,entry);
					}
				}
			}
		}
		else {
			vehicleMenu.SetActive(false);
			WbGUIManager.showMinimap(true);
			WbGUIManager.showCameraButton(true);
		}
	}
}
