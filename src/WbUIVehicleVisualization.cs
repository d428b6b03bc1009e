/*
 * Fills one entry of the vehicle overview screen for either a vehicle or a trailer, showing its
 * small rendering, its names, and either a purchased status or its price. Each instance is set up
 * once by initVehicle or initTrailer, and clicking the entry passes that vehicle or trailer to the
 * overview screen's details view.
 */
using UnityEngine;

public class WbUIVehicleVisualization : MonoBehaviour {
	public WbUIButton wbButtonSelectVehicle;
	public UISprite spriteVehicle;
	public WbUILabel labelVehicleName;
	public WbUILabel labelVehicleNameTech;
	public WbUILabel labelVehicleStatus;
	
	private WbVehicle vehicle;
	private WbTrailer trailer;
	private WbVehicleOverviewScreen vehicleScreen;
	
	private bool initialized;
	
	public void initVehicle(WbVehicle vehicle,WbVehicleOverviewScreen vehicleScreen) {
		// Only the first init call takes effect, and because both init methods share this flag, an
		// entry holds either a vehicle or a trailer, never both.
		if(!initialized) {
			this.vehicle = vehicle;
			this.vehicleScreen = vehicleScreen;
			
			spriteVehicle.spriteName = this.vehicle.getVehicleRenderingSmall();
			spriteVehicle.MakePixelPerfect();
			spriteVehicle.transform.localScale *= 0.5f;
			
			labelVehicleName.setText(WbTextManager.getText(this.vehicle.getVehicleName(),true));
			labelVehicleNameTech.setText(WbTextManager.getText(this.vehicle.getVehicleNameTech(),true));
			
			if(WbVehicleManager.isVehicleUnlocked(this.vehicle.vehicleID)) {
				labelVehicleStatus.setText(WbTextManager.getText("vehiclePurchased",false));
				// Owned vehicles drop the price indicator and are highlighted only when they are
				// the current vehicle.
				wbButtonSelectVehicle.enableIndicator(false);
				if(this.vehicle == WbVehicleManager.getCurrentVehicle()) {
					wbButtonSelectVehicle.enableHighlight(true);
				}
				else {
					wbButtonSelectVehicle.enableHighlight(false);
				}
			}
			else {
				labelVehicleStatus.setText(WbTextManager.getText("vehiclePrice",false)+": "+WbUtility.getMoneyString(this.vehicle.getVehiclePrice()));
				wbButtonSelectVehicle.enableIndicator(true);
				
				// The indicator is yellow when the player has less money than the price and green
				// otherwise, so having exactly the price shows green.
				if(WbPlayerManager.getPlayerMoney() < this.vehicle.getVehiclePrice()) {
					wbButtonSelectVehicle.setIndicatorIconColor(WbGUIManager.getColorYellow());
				}
				else {
					wbButtonSelectVehicle.setIndicatorIconColor(WbGUIManager.getColorGreen());
				}
			}
			UIEventListener.Get(wbButtonSelectVehicle.getListenerGO()).onClick += onSelectVehicle;
			initialized = true;
		}
	}
	
	public void initTrailer(WbTrailer trailer,WbVehicleOverviewScreen vehicleScreen) {
		if(!initialized) {
			this.trailer = trailer;
			this.vehicleScreen = vehicleScreen;
			
			spriteVehicle.spriteName = this.trailer.getTrailerRenderingSmall();
			spriteVehicle.MakePixelPerfect();
			spriteVehicle.transform.localScale *= 0.5f;
			
			labelVehicleName.setText(WbTextManager.getText(this.trailer.getTrailerName(),true));
			labelVehicleNameTech.setText(WbTextManager.getText(this.trailer.getTrailerNameTech(),true));
			
			// Trailers are checked against the same vehicle unlock table by their vehicleID, and
			// they get no highlight or affordability color.
			if(WbVehicleManager.isVehicleUnlocked(this.trailer.vehicleID)) {
				labelVehicleStatus.setText(WbTextManager.getText("vehiclePurchased",false));
				wbButtonSelectVehicle.enableIndicator(false);
			}
			else {
				labelVehicleStatus.setText(WbTextManager.getText("vehiclePrice",false)+": "+WbUtility.getMoneyString(this.trailer.getTrailerPrice()));
				wbButtonSelectVehicle.enableIndicator(true);
			}
			UIEventListener.Get(wbButtonSelectVehicle.getListenerGO()).onClick += onSelectTrailer;
			initialized = true;
		}
	}
	
	public void onSelectVehicle(GameObject go) {
		// Each handler checks its own field, so only the handler that matches the init call acts.
		if(vehicle != null) {
			vehicleScreen.showVehicleDetails(vehicle);
		}
	}
	
	public void onSelectTrailer(GameObject go) {
		if(trailer != null) {
			vehicleScreen.showTrailerDetails(trailer);
		}
	}
}
