/*
 * Shows the info window for a selected map marker. setInfo fills in the title and text. It then
 * shows a jump button only when the current vehicle is not static and the marker is jumpable. The
 * jump label includes the delivery cost unless the marker is free, and the button is disabled when
 * the player can't afford that cost. Jump opens a confirm dialogue whose accept callback jumps to
 * the stored marker, and close asks the map screen to hide the window.
 */
using UnityEngine;

public class WbUIMarkerInfoWindow : MonoBehaviour {

	public WbMapScreen mapScreen;
	public WbUILabel infoName;
	public WbUILabel infoText;
	public UIButton jumpButton;
	public WbUILabel jumpLabel;
	public UIButton closeButton;
	public bool initialized = false;

	private WbMapMarker mapMarker;

	/// <summary>
	/// init has no guard of its own, so calling it directly a second time attaches both handlers
	/// again; setInfo only calls it while initialized is false.
	/// </summary>
	public void init () {
		UIEventListener.Get (jumpButton.gameObject).onClick += onInitJump;
		UIEventListener.Get (closeButton.gameObject).onClick += onCloseWindow;
		this.initialized = true;
	}

	public void setInfo (WbMapMarker mapMarker) {
		if (!initialized) init ();

		// Set title and text
		if (mapMarker.markerType == WbMapMarkerType.Mission || mapMarker.markerType == WbMapMarkerType.CurrentMissionTarget) {
			infoName.setText (mapMarker.markerName);
			infoText.setText (WbTextManager.getText ("missionMapMarkerDescription", false));
		} else {
			infoName.setText (WbTextManager.getText (mapMarker.markerName, false));
			infoText.setText (WbTextManager.getText (mapMarker.markerText, false));
		}
		
		// Stored here because initJump reads this field later, after the player accepts the
		// confirm dialogue.
		this.mapMarker = mapMarker;
		
		if (WbVehicleManager.getCurrentVehicle ().vehicleType == WbVehicleType.Static || !this.mapMarker.isJumpable) {
			jumpButton.gameObject.SetActive (false);
			jumpLabel.gameObject.SetActive (false);
		} else {
			jumpButton.gameObject.SetActive (true);
			jumpLabel.gameObject.SetActive (true);
			if (!this.mapMarker.freeOfCharge) {
				jumpLabel.setText (WbTextManager.getText ("jumpToLocation", false) + "\n(" + WbUtility.getMoneyString (WbVehicleManager.getCurrentVehicle ().getVehicleDeliveryCosts ()) + ")");
			} else {
				jumpLabel.setText (WbTextManager.getText ("jumpToLocation", false));
			}
			// Disabling the collider blocks clicks and the button is greyed out; both branches set
			// the collider, colour and label together, so a reused window never keeps a stale
			// state.
			if (!this.mapMarker.freeOfCharge && WbVehicleManager.getCurrentVehicle ().getVehicleDeliveryCosts () > WbPlayerManager.getPlayerMoney ()) {
				jumpButton.collider.enabled = false;
				jumpButton.UpdateColor (false, true);
				jumpLabel.setColor (new Color (0.5f, 0.5f, 0.5f));
			} else {
				jumpButton.collider.enabled = true;
				jumpButton.UpdateColor (true, true);
				jumpLabel.setColor (new Color (1f, 1f, 1f));
			}
		}
	}

	public void initJump () {
		WbMapManager.instance.jumpToMarker (mapMarker);
	}

	public void onInitJump (GameObject go = null) {
		WbDialogueManager.showConfirmWindow (
			"confirmVehicleDeliveryHeader",
			"confirmVehicleDeliveryText",
			new WbDialogueManager.WbAcceptCallback (initJump),
			null
		);
	}
	
	public void onCloseWindow (GameObject go = null) {
		mapScreen.hideMarkerInfo ();
	}

}
