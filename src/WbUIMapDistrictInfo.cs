/*
 * Shows one district's localized name and one colored indicator per construction site. init
 * resolves the district by id and sets the name once. setSiteIndicator colors the given site
 * yellow. Every other site is green when its construction site has a builder mission, and white
 * otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbUIMapDistrictInfo : MonoBehaviour {

	public string mapDistrictId = "mapDistrict00";
	public UISprite spriteDistrictBackground;
	public WbUILabel labelDistrictName;
	public List<WbUIMapDistrictInfoItem> districtSiteIndicators;

	private WbMapDistrict mapDistrict;
	private bool initialized = false;

	public void init () {
		if (initialized) return;
		this.mapDistrict = WbMapManager.getMapDistrict (mapDistrictId);
		labelDistrictName.setText (WbTextManager.getText (mapDistrict.districtName, false));
		initialized = true;
	}

	public void updateDistrictStatus () {
		spriteDistrictBackground.color = Color.white;
	}

	public void setSiteIndicator (string siteId) {
		foreach (WbUIMapDistrictInfoItem districtSiteIndicator in districtSiteIndicators) {
			// Equals is called on the indicator's own siteId, so an indicator left with a null
			// siteId throws here.
			if (districtSiteIndicator.siteId.Equals (siteId)) {
				districtSiteIndicator.spriteSiteIndicator.color = WbGUIManager.getColorYellow ();
			} else {
				if (WbConstructionSite.constructionSites [districtSiteIndicator.siteId].getBuilderMission ()) {
					districtSiteIndicator.spriteSiteIndicator.color = WbGUIManager.getColorLightGreen ();
				} else {
					districtSiteIndicator.spriteSiteIndicator.color = Color.white;
				}
			}
		}
	}

}
