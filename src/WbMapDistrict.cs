using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A district of the builder map. Its restorableObjectId is the district id ("mapDistrictNN"); it
/// registers itself with WbMapManager, and only isUnlocked is saved with the profile.
/// </summary>
public class WbMapDistrict : WbRestorableObject
{
	/// <summary>
	/// Text key of the district's name.
	/// </summary>
	public string districtName = string.Empty;
	public int unlockCost;
	public bool isUnlocked;
	public List<string> constructionSiteIDs = new List<string>();

	public void Start()
	{
		// Registered in Start, after the map manager has woken; WbMapManager.initMapDistricts
		// restores the saved state when a profile is loaded.
		WbMapManager.addMapDistrict(restorableObjectId, this);
	}

	public override void onRestore()
	{
		isUnlocked = getParameter<bool>("isUnlocked");
	}

	public override void onStore()
	{
		addParameter("isUnlocked", isUnlocked);
	}
}
