using UnityEngine;

/// <summary>
/// Class WbSettingsScreen implements the ingame graphics and video settings screen
/// </summary>
public class WbSettingsScreen : WbScreen {

	public UISlider resolutionSlider;
    public UICheckbox fullscreenCheckbox;
    public WbUILabel resolutionDisplay;

    /// <summary>
    /// Initiates the resolution and fullscreen settings with loaded values
    /// </summary>
    public override void initScreen() {

        // With numberOfSteps equal to the number of resolutions, each slider step maps to exactly
        // one resolution index.
        resolutionSlider.numberOfSteps = WbQualityManager.resolutionSetting.getResolutions().Length;
        // This turns the stored index into a 0..1 slider value, e.g. index 2 of 5 resolutions
        // gives 2/4 = 0.5. Max(1, ...) avoids a division by zero when there is only one
        // resolution.
        resolutionSlider.sliderValue = (float)WbQualityManager.resolutionSetting.getResolutionIndex() / Mathf.Max(1, WbQualityManager.resolutionSetting.getResolutions().Length - 1);
        resolutionDisplay.setText(WbQualityManager.resolutionSetting.getResolution(-1));
        // The resolution is only applied when the thumb is released, so dragging across steps does
        // not switch the display mode on every step.
        UIEventListener.Get(resolutionSlider.thumb.gameObject).onPress += onResolutionSettingChange;


        fullscreenCheckbox.isChecked = WbQualityManager.fullscreenSetting.getFullscreen();
        // The checkbox state is set before the handler is subscribed, so loading the saved value
        // does not call setFullscreen.
        fullscreenCheckbox.onStateChange += onEnableFullscreen;

    }

    /// <summary>
    /// Enables the settings screen
    /// </summary>
    public override void enableScreen() {
    }

    /// <summary>
    /// Disables the settings screen
    /// </summary>
    public override void disableScreen() {
    }

    /// <summary>
    /// Gets called when the WbTablet is closed again
    /// </summary>
    public override void onTabletClose() {
    }



    public void Update() {

        // The label follows the slider every frame while dragging, but the resolution itself
        // changes only on release. With 5 steps, slider 0.74 gives (int)(0.74*4) = 2.
        int resolutionIndex = (int)(resolutionSlider.sliderValue * (resolutionSlider.numberOfSteps-1));
        resolutionDisplay.setText(WbQualityManager.resolutionSetting.getResolution(resolutionIndex));

    }

    public void onResolutionSettingChange(GameObject go, bool pressed) {

        // check if mouse is up
        if (!pressed) {
            int resolutionIndex = (int)(resolutionSlider.sliderValue * (resolutionSlider.numberOfSteps-1));

            // check for actual change
            if (resolutionIndex != WbQualityManager.resolutionSetting.getResolutionIndex()) {
                WbQualityManager.resolutionSetting.setResolution(resolutionIndex);
            }
        }
    }

    public void onEnableFullscreen(bool enable) {
        WbQualityManager.fullscreenSetting.setFullscreen(enable, false);
    }
}
