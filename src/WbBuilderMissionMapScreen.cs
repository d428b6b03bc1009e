/*
 * Shows the builder district map and, for a chosen district, its construction sites or its unlock
 * offer. initScreen collects the district buttons and district info panels from the children,
 * including inactive ones. It also wires the unlock and back buttons and the scroll callback of
 * the site list. Choosing a district calls showMapDistrictInfo, which hides the buttons, disables
 * the map frame collider and builds one row per site for an unlocked district, or shows count,
 * cost and balance for a locked one. Unlocking charges the cost, saves the profile and rebuilds
 * the view. Scrolling the site list points the district panel's indicator at the row nearest the
 * top.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WbBuilderMissionMapScreen : WbScreen
{
	public UIDraggablePanel dragPanelMap;
	public UIButton buttonTopBarBack;
	
	// Map display elements
    public Transform mapParent;
    public UISprite spriteMap;
    public GameObject groupDistrictButtons;

    // Map district info elements
    public GameObject groupDistrictInfo;

	// Map frame
	public Collider mapFrameCollider;
	
	// Construction Site elements
	public GameObject groupConstructionSitesFrame;
	public GameObject groupUnlockMapDistrict;
	public UIDraggablePanel dragPanelConstructionSites;
	public UIPanel subPanelConstructionSites;
	public UIGrid gridAnchorConstructionSites;
	public SpringPanel springPanelConstructionSites;
	
	private List<WbConstructionSite> constructionSites = null;
	public WbUIConstructionSiteInfo constructionSiteInfoPrefab;
	
	public WbUILabel labelConstructionSiteCountText;
    public WbUILabel labelDistrictCostText;
    public WbUILabel labelPlayerBalanceText;
    public WbUIButton wbButtonUnlockDistrict;

    /// <summary>
    /// Null while the plain map is shown. onUnlockDistrict checks it before acting.
    /// </summary>
    private WbMapDistrict currentDistrict = null;
    /// <summary>
    /// Info panel of the open district. It is chosen in updateMapDistrictInfo and also used by
    /// setSiteIndicator during scrolling.
    /// </summary>
    private WbUIMapDistrictInfo currentDistrictInfo = null;
    
    public WbUILabel labelBuilderMapDescription;

    //list of entries
	private List<WbUIMapDistrictButton> mapDistrictButtons = new List<WbUIMapDistrictButton>();
    private Dictionary<string, WbUIMapDistrictInfo> mapDistrictInfos = new Dictionary<string, WbUIMapDistrictInfo>();
	private List<WbUIConstructionSiteInfo> constructionSiteInfoList = new List<WbUIConstructionSiteInfo>();
	
	public override void initScreen()
    {
		UIEventListener.Get(wbButtonUnlockDistrict.getListenerGO()).onClick += new UIEventListener.VoidDelegate(this.onUnlockDistrict);
		UIEventListener.Get(buttonTopBarBack.gameObject).onClick += new UIEventListener.VoidDelegate(this.onBackButtonClicked);
		
		mapDistrictButtons = new List<WbUIMapDistrictButton>();
        // The true argument includes inactive children. The Contains guard keeps each button in
        // the list once.
        foreach (WbUIMapDistrictButton mapDistrictButton in GetComponentsInChildren<WbUIMapDistrictButton>(true))
        {
            if (!mapDistrictButtons.Contains(mapDistrictButton))
            {
                mapDistrictButton.init(this);
                mapDistrictButtons.Add(mapDistrictButton);
            }
        }

        mapDistrictInfos = new Dictionary<string, WbUIMapDistrictInfo>();

        foreach (WbUIMapDistrictInfo districtInfo in GetComponentsInChildren<WbUIMapDistrictInfo>(true))
        {
            // Only the first panel found for each district id is initialised and kept. Later
            // panels with the same id are ignored.
            if (!mapDistrictInfos.ContainsKey(districtInfo.mapDistrictId))
            {
                districtInfo.init();
                mapDistrictInfos.Add(districtInfo.mapDistrictId, districtInfo);
            }
        }
		
		// setSiteIndicator runs every time the site list's drag panel moves.
		dragPanelConstructionSites.onPositionUpdated += new UIDraggablePanel.OnPositionUpdate(this.setSiteIndicator);
    }
    
    public override void enableScreen()
	{
		updateScreen();
	}
	
	public override void disableScreen()
	{
		// empty
    }
	
	public override void onTabletClose()
	{
		// empty
	}
	
	public override void updateScreen()
	{
        // Returns to the plain map view: no district selected, frame collider on, buttons shown
        // and every button refreshed.
        currentDistrict = null;

		mapFrameCollider.enabled = true;
		
		groupConstructionSitesFrame.SetActive(false);

        groupDistrictInfo.SetActive(false);
        groupUnlockMapDistrict.SetActive(false);
		groupDistrictButtons.SetActive(true);

        foreach (WbUIMapDistrictButton mapDistrictButton in mapDistrictButtons)
        {
            mapDistrictButton.updateDistrict();
        }
	}

	public void showBuildingSelection(WbConstructionSite constructionSite)
	{
		if(constructionSite != null)
		{
			WbUITabletController.openBuilderMissionSelectionScreen(constructionSite);
		}
	}
	
    public void showMapDistrictInfo(WbMapDistrict mapDistrict)
    {
        currentDistrict = mapDistrict;

		mapFrameCollider.enabled = false;

		// Places the info group at the current centre of the map's clip area, so it opens where
		// the map is scrolled to.
		groupDistrictInfo.transform.localPosition = new Vector2(dragPanelMap.panel.clipRange.x, dragPanelMap.panel.clipRange.y);
        groupDistrictInfo.SetActive(true);
		groupDistrictButtons.SetActive(false);

        updateMapDistrictInfo();
    }

    public void updateMapDistrictInfo()
    {
        
        foreach (string districtKey in mapDistrictInfos.Keys)
        {
            // Panels are matched by the district's restorableObjectId. If no key matches,
            // currentDistrictInfo keeps whatever it held before.
            if (districtKey.Equals(currentDistrict.restorableObjectId))
            {
                currentDistrictInfo = mapDistrictInfos[districtKey];
                currentDistrictInfo.gameObject.SetActive(true);
            }
            else
            {
                mapDistrictInfos[districtKey].gameObject.SetActive(false);
            }
        }

        if (currentDistrict.isUnlocked)
        {
			groupUnlockMapDistrict.SetActive(false);
			groupConstructionSitesFrame.SetActive(true);
			
			// refresh
			clearConstructionSitePanel();
			
			WbUIConstructionSiteInfo csInfo;
			WbConstructionSite constructionSite;
			
			int index = 0;
			

			foreach (string csId in currentDistrict.constructionSiteIDs)
			{
				// A site id missing from the static registry makes the indexer throw
				// KeyNotFoundException.
				constructionSite = WbConstructionSite.constructionSites[csId];
				
				csInfo = UnityEngine.Object.Instantiate(constructionSiteInfoPrefab) as WbUIConstructionSiteInfo;
				csInfo.gameObject.SetActive(true);
				csInfo.transform.parent = gridAnchorConstructionSites.transform;
				csInfo.transform.localScale = Vector3.one;
				// Rows step down by one grid cell. With a cellHeight of 100, the third row sits at
				// y -200.
				csInfo.transform.localPosition = new Vector3(0, -index * gridAnchorConstructionSites.cellHeight, 0);
				csInfo.init(constructionSite);
					
				constructionSiteInfoList.Add(csInfo);
					
				index++;
			}
			
			// force panel position if needed
			subPanelConstructionSites.transform.localPosition = new Vector3(0, 0, subPanelConstructionSites.transform.localPosition.z);
			// The clip offset and the spring target are zeroed together so the list starts at its
			// top and the spring does not pull it back to an old offset.
			subPanelConstructionSites.clipRange = new Vector4(0, 0, subPanelConstructionSites.clipRange.z, subPanelConstructionSites.clipRange.w);
			springPanelConstructionSites.target = new Vector3(0, 0, springPanelConstructionSites.target.z);
			
			// update total status
			currentDistrictInfo.updateDistrictStatus();
			// Points the indicator at the first row. This requires the district to have at least
			// one construction site, or indexing row 0 throws.
			currentDistrictInfo.setSiteIndicator(constructionSiteInfoList[0].getSiteId());
        }
        else
        {
			groupUnlockMapDistrict.SetActive(true);
			groupConstructionSitesFrame.SetActive(false);
			
			// A locked district shows how many sites it holds, its unlock cost and the player's
			// balance instead of the list.
			labelConstructionSiteCountText.setText(currentDistrict.constructionSiteIDs.Count.ToString());
			labelDistrictCostText.setText(WbUtility.getMoneyString(currentDistrict.unlockCost));
			labelPlayerBalanceText.setText(WbUtility.getMoneyString(WbPlayerManager.getPlayerMoney()));
            
            // update total status
            currentDistrictInfo.updateDistrictStatus();
        }
        
    }

    public void closeMapDistrictInfo()
    {
        // Undoes showMapDistrictInfo: clears the selection, turns the frame collider back on and
        // restores the district buttons.
        currentDistrict = null;

		mapFrameCollider.enabled = true;
		
        groupDistrictInfo.SetActive(false);
		groupDistrictButtons.SetActive(true);

		foreach (WbUIMapDistrictButton mapDistrictButton in mapDistrictButtons)
        {
            mapDistrictButton.updateDistrict();
        }
    }
    
    private void clearConstructionSitePanel()
	{
		if(constructionSiteInfoList != null)
		{
			foreach(WbUIConstructionSiteInfo infoEntry in constructionSiteInfoList)
			{
				// Skips entries whose game object Unity has already destroyed.
				if(infoEntry.gameObject != null)
				{
					UnityEngine.Object.Destroy(infoEntry.gameObject);
				}
			}
			
			constructionSiteInfoList.Clear();
			
			// force position
			subPanelConstructionSites.transform.localPosition = new Vector3(0, 0, subPanelConstructionSites.transform.localPosition.z);
			subPanelConstructionSites.clipRange = new Vector4(0, 0, subPanelConstructionSites.clipRange.z, subPanelConstructionSites.clipRange.w);
			springPanelConstructionSites.target = new Vector3(0, 0, springPanelConstructionSites.target.z);
		}
		else
		{
			// Recreates the list if it is null, so later Add calls have a list to use.
			constructionSiteInfoList = new List<WbUIConstructionSiteInfo>();
		}
	}
	
	private void unlockMapDistrict()
	{
		// The district is flagged unlocked and charged before the profile is saved, so both land
		// in the save. The view is then rebuilt as unlocked.
		currentDistrict.isUnlocked = true;
		// Cost is charged by adding its negative. The string is passed along as the reason key.
		WbPlayerManager.addPlayerMoney(-currentDistrict.unlockCost, true, "mapDistrictUnlocked", false);
		
		WbAchievementManager.increaseAchievementQuantity("keyToCity");
		
		WbProfileManager.saveProfile();
		
		WbDialogueManager.showMessageWindow("mapDistrictUnlocked", 2.0f, false, false, 0);
		
		updateMapDistrictInfo();
	}
	
    // popup windows
    private void onUnlockDistrict(GameObject go)
    {
        // check
        if (currentDistrict != null && !currentDistrict.isUnlocked)
        {
			// Too little money opens the shop instead of the confirmation.
			if(WbPlayerManager.getPlayerMoney() < currentDistrict.unlockCost)
			{
				WbDialogueManager.showShopPopup();
			}
			else
			{
				string unlockHeaderText = WbTextManager.getText("unlockDistrictConfirmHeader", false);
				// Header and body are looked up as text keys. The body ends with the cost after a
				// blank line.
				string unlockText = WbTextManager.getText("unlockDistrictConfirmText", false) + "\n\n"+WbUtility.getMoneyString(currentDistrict.unlockCost);

				WbDialogueManager.showConfirmWindow(unlockHeaderText, unlockText, unlockMapDistrict, null, false, 0.5f, true, null, null);
			}
        }
    }
	
	private void setSiteIndicator()
	{
		// Abs turns the small negative results of an over-scroll past the top into a valid row
		// index.
		int selectedSiteIndex = Mathf.Abs(getSelectedSiteIndex());
		
		// The index is checked against the list, so scrolling past the last row leaves the
		// indicator unchanged.
		if(constructionSiteInfoList.Count > selectedSiteIndex)
		{
			if(constructionSiteInfoList[selectedSiteIndex] != null)
			{
				currentDistrictInfo.setSiteIndicator(constructionSiteInfoList[selectedSiteIndex].getSiteId());
			}
		}
	}
	
	private int getSelectedSiteIndex()
	{
		// Rounds the scroll offset to the nearest row. For clipRange.y -240 and cellHeight 100,
		// (240 + 50) / 100 gives row 2, while -250 gives row 3.
		return (-(int)subPanelConstructionSites.clipRange.y + (int)(gridAnchorConstructionSites.cellHeight*0.5f))/(int)gridAnchorConstructionSites.cellHeight;
	}

	private void onBackButtonClicked(GameObject go)
	{
		// Back first closes an open district view. Only from the plain map does it leave for the
		// mission overview.
		if(groupDistrictInfo.activeInHierarchy)
		{
			closeMapDistrictInfo();
		}
		else
		{
			WbUITabletController.openScreen(WbScreenType.MissionOverview);
		}
	}
}
