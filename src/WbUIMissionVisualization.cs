/*
 * Shows one mission entry in the contract overview. It displays the localized headline, the count
 * of available sub missions against the total, and an icon chosen from the site type. A click
 * forwards the mission to the overview screen.
 */
using UnityEngine;

public class WbUIMissionVisualization : MonoBehaviour
{
	public WbUILabel labelMissionName;
	public WbUILabel labelSubMissionInfo;
	public UIButton buttonSelectMission;
	public UISprite spriteMissionType;
	private WbMissionData missionData;
	private WbContractOverviewScreen contractsOverviewScreen;

	public void init(WbMissionData missionData, WbContractOverviewScreen overviewScreen)
	{
		UIEventListener.Get(buttonSelectMission.gameObject).onClick += onSelectMission;
		this.missionData = missionData;
		contractsOverviewScreen = overviewScreen;
		labelMissionName.setText(WbTextManager.getText(this.missionData.getHeadline(), false));
		// A mission with 5 sub missions, 2 of them available, shows the localized key text
		// followed by ": 2 / 5".
		labelSubMissionInfo.setText(WbTextManager.getText("availableSubMissions", false) + ": " + missionData.getAvailableSubMissionCount() + " / " + this.missionData.subMissions.Count);
		setMissionTypeIcon(missionData.siteType);
	}

	public void setMissionTypeIcon(WbSiteType siteType)
	{
		// Site types without a case keep whatever sprite the icon already has.
		switch(siteType)
		{
			case WbSiteType.ResidentialBuilding:
			spriteMissionType.spriteName = "TabletIconsBig01_SiteTypeResidential";
			break;
			case WbSiteType.BigResidentialBuilding:
			spriteMissionType.spriteName = "TabletIconsBig01_SiteTypeResidentialBig";
			break;
			case WbSiteType.IndustryBig:
			spriteMissionType.spriteName = "TabletIconsBig01_SiteTypeIndustryBig";
			break;
		}
		// Hero missions override the site type icon; this reads the stored mission, so init must
		// set missionData before calling here.
		if (missionData.missionType == WbMissionType.Hero) {
			spriteMissionType.spriteName = "TabletIconsBig01_SiteTypeHero";
		}
		spriteMissionType.MakePixelPerfect();
		spriteMissionType.transform.localScale *= 0.5f;
	}

	private void onSelectMission(GameObject go)
	{
		contractsOverviewScreen.selectMission(missionData);
	}
}
