/*
 * Binds the control and sound settings on the options screen to WbGUIManager. initScreen
 * subscribes each checkbox and slider to a handler that passes its new value straight to
 * WbGUIManager. It also subscribes each help button to a popup built from a header key and a text
 * key. enableScreen loads the stored values back into the widgets every time the screen opens.
 * disableScreen saves the profile so that changes made while the screen was open are kept.
 */
using UnityEngine;

public class WbOptionsScreen : WbScreen {
	
	public UICheckbox accelerometerCheckbox;
	public UISlider accelerometerSensitivitySlider;
	public UICheckbox horizontalTiltCheckbox;
	public UICheckbox acceleratingSliderCheckbox;
	public UICheckbox arcadeSteeringCheckbox;
    public UICheckbox excavatorEuroControls;
	public UISlider soundVolumeSlider;
	
	public UIButton buttonHelpAccelerometer;
	public UIButton buttonHelpAccelerometerSensitivity;
	public UIButton buttonHelpHorizontalTilt;
	public UIButton buttonHelpAcceleratingSlider;
	public UIButton buttonHelpArcadeSteering;
	public UIButton buttonHelpExcavatorEuroControls;
	public UIButton buttonHelpSoundVolume;
	
	public override void initScreen () {
		// Handlers are attached with += and never removed, so initScreen must run only once.
		accelerometerCheckbox.onStateChange += onAccelerometerEnable;
		accelerometerSensitivitySlider.onValueChange += onAccelerometerSensitivityChange;
		
		horizontalTiltCheckbox.onStateChange += onHorizontalTiltEnable;
		acceleratingSliderCheckbox.onStateChange += onAcceleratingSliderEnable;
		arcadeSteeringCheckbox.onStateChange += onArcadeSteeringEnable;
		excavatorEuroControls.onStateChange += onExcavatorEuroControlsEnable;

		soundVolumeSlider.onValueChange += onSoundVolumeChange;
		
		UIEventListener.Get(buttonHelpAccelerometer.gameObject).onClick += onHelpAccelerometer;
		UIEventListener.Get(buttonHelpAccelerometerSensitivity.gameObject).onClick += onHelpAccelerometerSensitivity;
		UIEventListener.Get(buttonHelpHorizontalTilt.gameObject).onClick += onHelpHorizontalTilt;
		UIEventListener.Get(buttonHelpAcceleratingSlider.gameObject).onClick += onHelpAcceleratingSlider;
		UIEventListener.Get(buttonHelpArcadeSteering.gameObject).onClick += onHelpArcadeSteering;
		UIEventListener.Get(buttonHelpExcavatorEuroControls.gameObject).onClick += onHelpExcavatorEuroControls;
		UIEventListener.Get(buttonHelpSoundVolume.gameObject).onClick += onHelpSoundVolume;
	}
	
	
	public override void enableScreen () {
		// Setting isChecked and sliderValue here can raise the change events subscribed in
		// initScreen, which then pass the just-loaded values back to WbGUIManager.
		accelerometerCheckbox.isChecked = WbGUIManager.getAccelerometer();
		accelerometerSensitivitySlider.sliderValue = WbGUIManager.getAccelerometerSensitivity();
		horizontalTiltCheckbox.isChecked = WbGUIManager.getHorizontalTilt();
		acceleratingSliderCheckbox.isChecked = WbGUIManager.getAcceleratingSlider();
		arcadeSteeringCheckbox.isChecked = WbGUIManager.getArcadeSteering();
        excavatorEuroControls.isChecked = WbGUIManager.getEuroControls();
		soundVolumeSlider.sliderValue = WbGUIManager.getSoundVolume();
    }
	
	
	public override void disableScreen () {
		// Changes take effect at once through the handlers, but they are written to the profile
		// only here, when the screen is disabled.
		WbProfileManager.saveProfile();		
	}

	public override void onTabletClose () {
	}

	
	/// <summary>
	/// Each setting handler forwards the value it receives unchanged; slider values arrive as the
	/// slider reports them.
	/// </summary>
	public void onAccelerometerEnable (bool enable) {
		WbGUIManager.enableAccelerometer(enable);
	}
	public void onAccelerometerSensitivityChange (float value) {
		WbGUIManager.setAccelerometerSensitivity(value);
	}
	
	public void onHorizontalTiltEnable (bool enable) {
		WbGUIManager.enableHorizontalTilt(enable);
	}
	public void onAcceleratingSliderEnable (bool enable) {
		WbGUIManager.enableAcceleratingSlider(enable);
	}
	public void onArcadeSteeringEnable (bool enable) {
		WbGUIManager.enableArcadeSteering(enable);
	}
	public void onExcavatorEuroControlsEnable (bool enable) {
		WbGUIManager.enableEuroControls(enable);
	}
	public void onSoundVolumeChange (float value) {
		WbGUIManager.setSoundVolume(value);
	}
	
	/// <summary>
	/// Each help button passes its own pair of header and text keys to showPopupWindow; the
	/// handlers share nothing else.
	/// </summary>
	public void onHelpAccelerometer (GameObject go) {
		WbDialogueManager.showPopupWindow("helpAccelerometerHeader", "helpAccelerometerText");
	}
	public void onHelpAccelerometerSensitivity (GameObject go) {
		WbDialogueManager.showPopupWindow("helpAccelerometerSensitivityHeader", "helpAccelerometerSensitivityText");
	}
	public void onHelpHorizontalTilt (GameObject go) {
		WbDialogueManager.showPopupWindow("helpHorizontalTiltHeader", "helpHorizontalTiltText");
	}
	public void onHelpAcceleratingSlider (GameObject go) {
		WbDialogueManager.showPopupWindow("helpAcceleratingSliderHeader", "helpAcceleratingSliderText");
	}
	public void onHelpArcadeSteering (GameObject go) {
		WbDialogueManager.showPopupWindow("helpArcadeSteeringHeader", "helpArcadeSteeringText");
	}
	public void onHelpExcavatorEuroControls (GameObject go) {
		WbDialogueManager.showPopupWindow("helpExcavatorEuroControlsHeader", "helpExcavatorEuroControlsText");
	}
	public void onHelpSoundVolume (GameObject go) {
		WbDialogueManager.showPopupWindow("helpSoundVolumeHeader", "helpSoundVolumeText");
	}
}
