using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row in the sub-mission list, showing a checkbox when the sub-mission is available and a
/// locked button with an info popup when it is not.
/// </summary>
public class WbUISubMissionVisualization : MonoBehaviour
{
	/// <summary>
	/// Label for showing the index in the list.
	/// </summary>
	public WbUILabel labelSubMissionIndex;
	
	/// <summary>
	/// Label showing the sub-mission name.
	/// </summary>
	public WbUILabel labelSubMissionName;
	
	/// <summary>
	/// Checkbox for enable/disable sub-mission.
	/// </summary>
	public UICheckbox checkboxSelectSubMission;
	
	/// <summary>
	/// Button for locked sub-mission.
	/// </summary>
	public UIButton buttonLockedSubMission;
	
	/// <summary>
	/// The sprite indicating whether the sub-mission is locked.
	/// </summary>
	public UISprite spriteSubMissionLocked;
	
	//private reference to data and contract details screen for changes when check-slider is changed
	private WbSubMissionData subMissionData;
	private WbContractDetailsScreenOld contractDetailsScreen;
	
	private int subMissionIndex = -1;

	public void init(WbContractDetailsScreenOld detailsScreen, WbSubMissionData subMissionData, int subMissionIndex)
	{
		this.contractDetailsScreen = detailsScreen;
		this.subMissionData = subMissionData;
		this.subMissionIndex = subMissionIndex;
		
		//show index number (and increment start-value to not literally start by index '0')
		this.labelSubMissionIndex.setText(string.Format("{0:00}", this.subMissionIndex + 1) + ".");
		
		//show sub-mission name
		if (subMissionData.getHeadline() != null) this.labelSubMissionName.setText(WbTextManager.getText(subMissionData.getHeadline()));
		
		//show checkbox if sub-mission is not locked
		if (subMissionData.isSubMissionAvailable())
		{
			this.checkboxSelectSubMission.gameObject.SetActive(true);
			this.buttonLockedSubMission.gameObject.SetActive(false);
			this.spriteSubMissionLocked.gameObject.SetActive(false);
			
			//set label color
			this.labelSubMissionIndex.setColor(new Color(0,0,0));
			this.labelSubMissionName.setColor(new Color(0,0,0));
			
			// The handler is registered before isChecked is set, so setting it to true can already
			// report the sub-mission as enabled to the details screen.
			this.checkboxSelectSubMission.onStateChange += onSelectSubMission;
			
			//set checked
			this.checkboxSelectSubMission.isChecked = true;
		}
		//show locked sprite and button with tooltip
		else
		{
			this.buttonLockedSubMission.gameObject.SetActive(true);
			this.spriteSubMissionLocked.gameObject.SetActive(true);
			this.checkboxSelectSubMission.gameObject.SetActive(false);
			
			//set label color
			this.labelSubMissionIndex.setColor(new Color(0.5f,0.5f,0.5f));
			this.labelSubMissionName.setColor(new Color(0.5f,0.5f,0.5f));
			
			//register listener to button to show dialogs explaining why and what we need
			UIEventListener.Get(this.buttonLockedSubMission.gameObject).onClick += onShowLockedInfo;
		}
	}
	
	/// <summary>
	/// Shows the locked info dialog with information about required vehicles.
	/// </summary>
	private void onShowLockedInfo(GameObject go)
	{
		//build text with all required vehicle names
		string vehicleText = WbTextManager.getText("requiredVehicleMissingText") + "\n";
		
		bool firstRun;
		foreach (List<string> row in this.subMissionData.getRequiredVehicles())
		{
			// Each row of required vehicles gets its own highlighted line; within a row, the
			// vehicles are joined by " / ".
			vehicleText += "\n\n[fec106]";
			
			firstRun = true;
			
			foreach (string vehicleID in row)
			{
				if (firstRun)
				{
					// Each vehicleID is looked up directly, so it must exist in vehicleList or the
					// dictionary access throws.
					vehicleText += WbTextManager.getText(WbVehicleManager.vehicleList[vehicleID].getVehicleName());
					firstRun = false;
				}
				else
				{
					vehicleText += " / " + WbTextManager.getText(WbVehicleManager.vehicleList[vehicleID].getVehicleName());
				}
			}
			
			vehicleText += "[ffffff]";
		}
		
		//show popup
		WbDialogueManager.showPopupWindow(WbTextManager.getText("requiredVehicleMissing"), vehicleText, true, true);
	}
	
	/// <summary>
	/// Activates/deactivates the sub-mission.
	/// </summary>
	private void onSelectSubMission(bool enable)
	{
		this.contractDetailsScreen.enableSubMission(this.subMissionIndex, enable);
	}
}
