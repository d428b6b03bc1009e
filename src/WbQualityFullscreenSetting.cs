using UnityEngine;

/// <summary>
/// Fullscreen or windowed display, kept in PlayerPrefs.
/// </summary>
public class WbQualityFullscreenSetting : WbQualitySetting
{
	private bool fullscreen;

	public override void initSetting()
	{
		setFullscreen(PlayerPrefs.GetInt("qualitySettings_fullscreen", Screen.fullScreen ? 1 : 0) == 1, false);
	}

	public override void saveSetting()
	{
		PlayerPrefs.SetInt("qualitySettings_fullscreen", fullscreen ? 1 : 0);
	}

	public bool getFullscreen()
	{
		return fullscreen;
	}

	/// <summary>
	/// With save set the choice is kept at once; otherwise WbQualityManager keeps it on quit.
	/// </summary>
	public void setFullscreen(bool fullscreen, bool save)
	{
		this.fullscreen = fullscreen;
		Screen.fullScreen = fullscreen;
		if (save)
		{
			saveSetting();
		}
	}
}
