using System;
using UnityEngine;

/// <summary>
/// Screen resolution, chosen by its index in Screen.resolutions and kept in PlayerPrefs.
/// </summary>
public class WbQualityResolutionSetting : WbQualitySetting
{
	private int resolutionIndex = -1;

	public override void initSetting()
	{
		// Without a kept choice the current resolution's index is taken; an index outside the list
		// changes nothing.
		resolutionIndex = PlayerPrefs.GetInt("qualitySettings_resolution", Array.IndexOf(getResolutions(), Screen.currentResolution));
		if (resolutionIndex >= 0 && resolutionIndex < getResolutions().Length)
		{
			setResolution(resolutionIndex);
		}
	}

	public override void saveSetting()
	{
		PlayerPrefs.SetInt("qualitySettings_resolution", resolutionIndex);
	}

	public Resolution[] getResolutions()
	{
		return Screen.resolutions;
	}

	public int getResolutionIndex()
	{
		return resolutionIndex;
	}

	/// <summary>
	/// The resolution at index as "width x height"; -1 gives the current one.
	/// </summary>
	public string getResolution(int index)
	{
		Resolution resolution = index < 0 ? Screen.currentResolution : getResolutions()[index];
		return resolution.width + " x " + resolution.height;
	}

	public void setResolution(int index)
	{
		resolutionIndex = index;
		Resolution resolution = getResolutions()[index];
		Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
	}
}
