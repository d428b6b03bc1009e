/*
 * Fills one construction-site entry on the builder map. init stores the site, counts the builder
 * missions available for its type, and sets the type label, the count label and the icon. The
 * count decides which button is live. With at least one mission, the select button opens the
 * building selection on the map screen. With none, a locked-info button shows a popup and the
 * select button is disabled.
 */
using UnityEngine;

public class WbUIConstructionSiteInfo : MonoBehaviour
{
	public WbBuilderMissionMapScreen screenBuilderMap;

	public UISprite spriteConstructionSiteType;
	public WbUILabel labelSiteType;
	public WbUILabel labelPossibleBuildingTypes;

	public WbUIButton wbButtonSelectSite;
	public UIButton buttonShowLockedInfo;

	// Info
	private WbConstructionSite constructionSite;
	
	public void init(WbConstructionSite constructionSite)
	{
		this.constructionSite = constructionSite;
		// The count feeds the label and also decides below which button gets wired.
		int availableBuildings = WbMissionGenerator.instance.getAvailableMissions(WbMissionType.Builder, this.constructionSite.type).Count;
		
		labelSiteType.setText(WbTextManager.getText(this.constructionSite.type.ToString()));
		labelPossibleBuildingTypes.setText(WbTextManager.getText("possibleBuildingTypes") + ": " + availableBuildings);
		
		// Both industry sizes share the big icon; a type outside these checks keeps the sprite
		// name set in the scene.
		if(this.constructionSite.type == WbSiteType.IndustryBig || this.constructionSite.type == WbSiteType.IndustryLittle)
		{
			spriteConstructionSiteType.spriteName = "TabletIconsBig01_SiteTypeIndustryBig";
		}
		else if(this.constructionSite.type == WbSiteType.ResidentialBuilding)
		{
			spriteConstructionSiteType.spriteName = "TabletIconsBig01_SiteTypeResidential";
		}
		else if(this.constructionSite.type == WbSiteType.BigResidentialBuilding)
		{
			spriteConstructionSiteType.spriteName = "TabletIconsBig01_SiteTypeResidentialBig";
		}
		
		// MakePixelPerfect resizes the sprite to its native pixel size, so the halving has to
		// follow it or it would be overwritten.
		spriteConstructionSiteType.MakePixelPerfect();
		spriteConstructionSiteType.transform.localScale *= 0.5f;
		
		if(availableBuildings > 0)
		{
			UIEventListener.Get(wbButtonSelectSite.getListenerGO()).onClick += onSelectConstructionSite;
			buttonShowLockedInfo.gameObject.SetActive(false);
		}
		else
		{
			buttonShowLockedInfo.gameObject.SetActive(true);
			UIEventListener.Get(buttonShowLockedInfo.gameObject).onClick += onShowLockedInfo;
			wbButtonSelectSite.enableButton(false, true);
		}
	}
	
	public string getSiteId()
	{
		// Throws a NullReferenceException if init has not stored a site yet.
		return constructionSite.restorableObjectId;
	}
	
	public void onSelectConstructionSite(GameObject go)
	{
		screenBuilderMap.showBuildingSelection(constructionSite);
	}
	
	public void onShowLockedInfo(GameObject go)
	{
		WbDialogueManager.showPopupWindow("constructionSiteLockedHeader", "constructionSiteLockedText", true, false, false);
	}
}
