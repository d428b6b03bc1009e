/*
 * Shows how many construction sites of one site type currently have builder missions available.
 * When its button is clicked, it hands that filtered site list to the contract overview screen.
 * updateVisualization runs init on first use and then rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbUIBuilderSiteTypeVisualization : MonoBehaviour
{
	public WbSiteType siteType;
	public WbUILabel labelSiteTypeName;
	public WbUILabel labelAvailableSites;
	public UIButton buttonSelectType;
	public WbContractOverviewScreen contractsOverviewScreen;
	private List<WbConstructionSite> constructionSites;
	/// <summary>
	/// Guards init so the click listener is subscribed and the name label set only once.
	/// </summary>
	private bool initialized;

	public void init()
	{
		UIEventListener.Get(buttonSelectType.gameObject).onClick += onSelectType;
		labelSiteTypeName.setText(WbTextManager.getText(siteType.ToString(), false));
		initialized = true;
	}

	public void updateVisualization()
	{
		if (!initialized) {
			init();
		}
		// A new list on each update, so a click passes the sites found by the latest update;
		// before any update the field is null.
		constructionSites = new List<WbConstructionSite>();
		foreach (WbConstructionSite constructionSite in WbMissionGenerator.instance.getBuilderConstructionSites()) {
			if (constructionSite.type == siteType) {
				// The mission query depends only on the site type, so either every site of this
				// type is counted or none is.
				List<WbMissionData> missionList = WbMissionGenerator.instance.getAvailableMissions(WbMissionType.Builder, constructionSite.type);
				if (missionList.Count > 0) {
					constructionSites.Add(constructionSite);
				}
			}
		}
		labelAvailableSites.setText(WbTextManager.getText("availableSites", false) + ": " + constructionSites.Count);
	}

	private void onSelectType(GameObject go)
	{
		contractsOverviewScreen.selectBuilderSiteType(siteType, constructionSites);
	}
}
