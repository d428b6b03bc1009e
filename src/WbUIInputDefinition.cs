using UnityEngine;

//! Sets up UI events for input definitions. Has to get the right delegates for the specific NGUI UI element used.
public class WbUIInputDefinition : MonoBehaviour
{
	// ID of the associated KeyDef
	public string inputID;
	/// <summary>
	/// Binds a checkbox, slider or button to the input definition named by inputID.
	/// </summary>
	private WbInputDefinition inputDefinition;

	// Default axis value to start at when no value is set for the associated KeyDef
	public float defaultAnalogValue = 0.5f;

	private bool initialized = false;
	
	private WbUIInputType uiInputType = WbUIInputType.Unknown;
	
	// Initialze callbacks if KeyDef system is available and not already initialized
	public void Start()
	{
		if(!initialized)
		{
			// Init is skipped if the input manager is not ready at Start, so init must be called
			// again later.
			if(WbInputManager.instance != null && WbInputManager.instance.initialized)
			{
				init();
			}
		}
	}
	
	// Reset uiValue when UI element is disabled and is a button element (might generate wait input for trigger because pressed event is still active)
	public void OnDisable()
	{
		if(initialized && uiInputType.Equals(WbUIInputType.Button))
		{
			// Clears a held button value so disabling the element mid-press does not leave the
			// input stuck on.
			inputDefinition.lastUIValue = inputDefinition.uiValue;
			inputDefinition.uiValue = 0f;
		}
	}

	//! Initialize callbacks for corresponding UI elements
	public void init()
	{
		// An empty ID disables binding without logging an error.
		if(initialized || inputID == string.Empty)
		{
			return;
		}

		// InputID is missing... 
		if(!WbInputManager.inputDefinitions.ContainsKey(inputID))
		{
			Debug.LogError("UIInputDefinition " + inputID + ": Input ID missing, event handling disabled!");
			return;
		}

		inputDefinition = WbInputManager.inputDefinitions[inputID];
		inputDefinition.defaultUIValue = defaultAnalogValue;

		// UI element is a checkbox
		if(gameObject.GetComponent<UICheckbox>() != null)
		{
			uiInputType = WbUIInputType.Checkbox;
			
			UICheckbox checkbox = gameObject.GetComponent<UICheckbox>();
			inputDefinition.lastUIValue = checkbox.isChecked ? 1f : 0f;
			inputDefinition.uiValue = checkbox.isChecked ? 1f : 0f;
			
			checkbox.onStateChange += onStateChange;
		}
		// UI element is a slider
		else if(gameObject.GetComponent<UISlider>() != null)
		{
			uiInputType = WbUIInputType.Slider;
			
			UISlider slider = gameObject.GetComponent<UISlider>();
			inputDefinition.lastUIValue = slider.sliderValue;
			inputDefinition.uiValue = slider.sliderValue;
			
			slider.onValueChange += onValueChange;
		}
		// UI element is a button
		else if(gameObject.GetComponent<UIButton>() != null)
		{
			uiInputType = WbUIInputType.Button;
			
			inputDefinition.lastUIValue = 0f;
			inputDefinition.uiValue = 0f;
			
			UIEventListener.Get(gameObject).onPress += onPress;
		}
		// UI element type is unsupported
		else
		{
			// An unsupported element still counts as initialized, so later calls do not try again.
			Debug.LogError("UIInputDefinition " + name + ": UI element missing, event handling disabled!");
		}

		initialized = true;
	}

	//! Callback for button element - received if button is pressed and set input mapping values to maximum or resets them if button is released
	private void onPress(GameObject go, bool isPressed)
	{
		inputDefinition.lastUIValue = inputDefinition.uiValue;
		
		if(isPressed)
		{
			inputDefinition.uiValue = 1f;
		}
		else
		{
			inputDefinition.uiValue = 0f;
		}
	}

	//! Callback for checkbox element - received if checkbox's state is changed and sets axis values based on is current state
	private void onStateChange(bool state)
	{
		// lastUIValue is set to the opposite of the new state rather than to the previous uiValue.
		inputDefinition.lastUIValue = state ? 0 : 1;
		
		if(state)
		{
			inputDefinition.uiValue = 1f;
		}
		else
		{
			inputDefinition.uiValue = 0f;
		}
	}

	//! Callback for slider element - received if slider's value is changed
	private void onValueChange(float value)
	{
		inputDefinition.lastUIValue = inputDefinition.uiValue;
		inputDefinition.uiValue = value;
	}
}
