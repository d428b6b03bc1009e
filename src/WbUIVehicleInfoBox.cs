/*
 * Drives the vehicle HUD box. It refreshes the speed label about every quarter second from
 * WbVehicleManager and sets the mode and special-function icons. It also shows a fill-state slider
 * and enables or tints the action buttons. init only writes the unit label; setVehicleModeIcon
 * calls it on first use.
 */
using UnityEngine;

public class WbUIVehicleInfoBox : MonoBehaviour 
{
	public UISlider sliderFillState;
	
	public UIButton buttonVehicleMode;
	public UIButton buttonSpecialVehicleFunction;

	public UISprite spriteSpecialVehicleFunction;
	public UISprite spriteVehicleModeIcon;

	public WbUILabel labelVehicleSpeed;
	public WbUILabel labelVehicleSpeedUnit;
	
	private float speedCheckTime = 0.0f;
	private float speedCheckInterval = 0.25f;
	
	private bool initialized = false;
	
	
	public void Update()
	{
		// The deadline moves forward from its previous value, not from the current time. If
		// Time.time starts well ahead, say 10 s against a deadline of 0, the label refreshes every
		// frame until 40 steps have caught it up.
		if(Time.time > speedCheckTime)
		{
			setVehicleSpeed( WbVehicleManager.getVehicleDisplaySpeed() );
			speedCheckTime += speedCheckInterval;
		}
	}
	
	
	public void setVehicleModeIcon(string spriteName)
	{
		// Lazy init, so the unit label is set before the first icon is shown.
		if(!initialized) init();

		if(spriteVehicleModeIcon != null)
		{
			spriteVehicleModeIcon.spriteName = spriteName;
			spriteVehicleModeIcon.MakePixelPerfect();
			spriteVehicleModeIcon.transform.localScale *= 0.5f;
		}
	}
	
	
	public void init()
	{
		labelVehicleSpeedUnit.setText("km/h");
		
		initialized = true;
	}
	
	
	public void setVehicleSpeed(float speed)
	{
		// The cast truncates toward zero, so 42.9 shows "42".
		labelVehicleSpeed.setText(((int)speed)+string.Empty);
	}
	
	
	public void showFillState(bool show)
	{
		sliderFillState.gameObject.SetActive(show);
	}
	
	
	public void setFillState(float value)
	{
		// Maps 0..1 onto 0.11..1, so an empty load still shows a sliver; for example, 0.5 gives
		// 0.555. Mathf.Lerp clamps values outside 0..1.
		sliderFillState.sliderValue = Mathf.Lerp(0.11f, 1.0f, value);
	}
	

	public void enableVehicleModeButton(bool enable)
	{
		// The collider and colour are updated only when the enabled state actually changes.
		if(buttonVehicleMode.collider.enabled != enable)
		{
			buttonVehicleMode.collider.enabled = enable;
			buttonVehicleMode.UpdateColor(enable);
		}
	}
	
	
	public void enableSpecialVehicleFunctionButton(bool enable, WbSpecialVehicleFunction specialFunction)
	{
		buttonSpecialVehicleFunction.collider.enabled = enable;
		buttonSpecialVehicleFunction.UpdateColor(enable);
		
		// The icon is shown first and hidden again only for None; an enum value not listed here
		// keeps the previous sprite name.
		spriteSpecialVehicleFunction.gameObject.SetActive(true);
		
		switch(specialFunction)
		{
		case WbSpecialVehicleFunction.Hook:
			spriteSpecialVehicleFunction.spriteName = "HudActionIcons02_Hook";
			break;
		case WbSpecialVehicleFunction.Trailer:
			spriteSpecialVehicleFunction.spriteName = "HudActionIcons02_Trailer";
			break;
		case WbSpecialVehicleFunction.Pump:
			spriteSpecialVehicleFunction.spriteName = "HudActionIcons02_Pump";
			break;
		case WbSpecialVehicleFunction.Roller:
			spriteSpecialVehicleFunction.spriteName = "HudActionIcons02_Vibrate";
			break;
		case WbSpecialVehicleFunction.Tailboard:
			spriteSpecialVehicleFunction.spriteName = "HudActionIcons02_RotateBoth";
			break;
		case WbSpecialVehicleFunction.None:
			spriteSpecialVehicleFunction.gameObject.SetActive(false);
			break;
		}

		// This is false when a parent is inactive, and then the icon is not resized.
		if(spriteSpecialVehicleFunction.gameObject.activeInHierarchy)
		{
			spriteSpecialVehicleFunction.MakePixelPerfect();
			spriteSpecialVehicleFunction.transform.localScale *= 0.5f;
		}
	}
	
	
	public void setSpecialVehicleFunctionActive(bool active)
	{
		// Active shows a warm orange tint; inactive returns the default colour to white.
		buttonSpecialVehicleFunction.defaultColor = active ? new Color(255.0f/255.0f, 0.804f, 0.561f) : new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
		buttonSpecialVehicleFunction.UpdateColor(true);
	}
}
