/*
 * Links a construction site id to the sprite that shows that site's state, as one
 * inspector-editable entry of a district info list.
 */
using UnityEngine;

[System.Serializable]
public class WbUIMapDistrictInfoItem {

	public string siteId;
	public UISprite spriteSiteIndicator;

}
