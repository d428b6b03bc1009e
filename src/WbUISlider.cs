using UnityEngine;

/// <summary>
/// Class managing a slider's behavior. A slider is always activated by pressing the slider itself and it snaps back after released.
/// The slider always resets when being opened/activated.
/// The idea behind this is a main slider acting as a separate input, i.e. resetting the value to the middle position after being released.
/// </summary>
public class WbUISlider : MonoBehaviour
{
	/// <summary>
	/// The slider managed by this class.
	/// </summary>
	public UISlider slider;
	
	/// <summary>
	/// The slider's background to change certain properties on press (e.g. its alpha).
	/// </summary>
	public UISlicedSprite sliderBackground;
	
	/// <summary>
	/// The slider's icons for visualization, e.g. a gas pedal when triggered.
	/// </summary>
	public GameObject sliderIcons;
	
	/// <summary>
	/// Defines where the slider should snap to when released.
	/// </summary>
	public WbUISliderSnapType snapType;
	
	/// <summary>
	/// The default value the slider resets to, ranging from 0 to 1. This value will be also used in the default snapping, if set.
	/// </summary>
	public float defaultValue = 0.5f;
	
	/// <summary>
	/// If snap type is setup for multiple values, then define here the snapping values.
	/// </summary>
	public float[] multiSnapValues;
	
	/// <summary>
	/// If the input is an analog input that divides the slider in two halfs. Each half has a range from 0 to 1 for the input.
	/// This is useful for steering sliders.
	/// </summary>
	public bool analogInputSlider;
	
	/// <summary>
	/// The input to trigger when moved left or down.
	/// </summary>
	public string inputLeftOrDown;
	
	/// <summary>
	/// The input to trigger when moved right or up.
	/// </summary>
	public string inputRightOrUp;
	
	/// <summary>
	/// The input definition for left or down input.
	/// </summary>
	private WbInputDefinition inputDefLeftOrDown;
	
	/// <summary>
	/// The input definition for right or up input.
	/// </summary>
	private WbInputDefinition inputDefRightOrUp;
	
	/// <summary>
	/// Guards init so Start does not register the press and value-change handlers a second time
	/// when init was already called from outside.
	/// </summary>
	private bool initialized = false;
	
	#region STARTUP
	public void Start()
	{
		if (!initialized)
			init();
	}
	
	public void OnEnable()
	{
		// Runs on every enable, so a slider left off-centre when its object was hidden comes back
		// at defaultValue.
		resetSlider();
	}

	public void init()
	{
		//setup default value
		slider.sliderValue = defaultValue;
		
		//init input if any
		if (inputLeftOrDown != string.Empty)
			initDirection(inputLeftOrDown, ref inputDefLeftOrDown);
		
		if (inputRightOrUp != string.Empty)
			initDirection(inputRightOrUp, ref inputDefRightOrUp);
		
		//register events
		UIEventListener.Get(slider.gameObject).onPress += onPress;
		
		// The thumb gets its own press handler only when it has a collider, since otherwise it
		// cannot receive touches and the slider body alone handles the press.
		if (Application.isPlaying && slider.thumb != null && slider.thumb.collider != null)
			UIEventListener.Get(slider.thumb.gameObject).onPress += onPress;
		
		slider.onValueChange += onValueChange;
		
		initialized = true;
	}
	
	public void initDirection(string inputID, ref WbInputDefinition inputDefinition)
	{
		if (!WbInputManager.inputDefinitions.ContainsKey(inputID))
		{
			Debug.LogError("UIInputDefinition " + inputID + ": Input ID missing, event handling disabled!");
			return;
		}
		
		inputDefinition = WbInputManager.inputDefinitions[inputID];
		
		// Both directions start at 0.5, which this class treats as neutral; 1 means fully pressed.
		inputDefinition.defaultUIValue = 0.5F;
		inputDefinition.lastUIValue = 0.5F;
		inputDefinition.uiValue = 0.5F;
	}
	#endregion
	
	/// <summary>
	/// Resets the slider's position to default and updates input values.
	/// </summary>
	public void resetSlider()
	{
		slider.sliderValue = defaultValue;
	}
	
	/// <summary>
	/// Handles button press event on slider.
	/// </summary>
	public void onPress(GameObject go, bool pressed)
	{
		if (pressed)
		{
			sliderBackground.alpha = 1F;
			
			if (sliderIcons != null)
				sliderIcons.SetActive(true);
		}
		else 
		{
			if (sliderIcons != null)
				sliderIcons.SetActive(false);
			
			sliderBackground.alpha = 0.25F;
			
			switch (snapType)
			{
				case WbUISliderSnapType.SnapToDefaultValue:
					slider.sliderValue = defaultValue;
					break;
				
				case WbUISliderSnapType.SnapOnlyNearDefaultValue:
					//when near default value but not on it, then snap to it.
					if (slider.sliderValue - defaultValue < 0.15F || slider.sliderValue < defaultValue) slider.sliderValue = defaultValue;
					break;
				
				case WbUISliderSnapType.SnapToMultipleValues:
					//find closest snap value
					float resultValue = defaultValue;
					foreach (float snap in multiSnapValues)
					{
						if (Mathf.Abs(snap - slider.sliderValue) < Mathf.Abs(resultValue - slider.sliderValue))
							resultValue = snap;
					}
					
					slider.sliderValue = resultValue;
					break;
			}
		}
	}
	
	/// <summary>
	/// Handles slider value change.
	/// </summary>
	public void onValueChange(float value)
	{
		if (analogInputSlider)
		{
			// The previous value is stored before overwriting so the input definition can compare
			// this frame with the last one.
			if (inputDefRightOrUp != null)
			{
				inputDefRightOrUp.lastUIValue = inputDefRightOrUp.uiValue;
				//amend raw value, so the defaultValue position equals neutral position for each direction
				inputDefRightOrUp.uiValue = Mathf.Lerp(0.5F, 1F, Mathf.InverseLerp(defaultValue, 1F, value));
			}
			
			if (inputDefLeftOrDown != null)
			{
				inputDefLeftOrDown.lastUIValue = inputDefLeftOrDown.uiValue;
				//amend raw value, so the defaultValue position equals neutral position for each direction
				inputDefLeftOrDown.uiValue = Mathf.Lerp(0.5F, 1F, Mathf.InverseLerp(defaultValue, 0F, value));
			}
		}
		else
		{
			//set right or up
			if (value > 0.8)
			{
				if (inputDefRightOrUp != null)
				{
					inputDefRightOrUp.lastUIValue = inputDefRightOrUp.uiValue;
					inputDefRightOrUp.uiValue = 1F;
				}
				
				if (inputDefLeftOrDown != null)
				{
					inputDefLeftOrDown.lastUIValue = inputDefLeftOrDown.uiValue;
					inputDefLeftOrDown.uiValue = 0.5F;
				}
			}
			//set left or down
			else if (value < 0.2)
			{
				if (inputDefRightOrUp != null)
				{
					inputDefRightOrUp.lastUIValue = inputDefRightOrUp.uiValue;
					inputDefRightOrUp.uiValue = 0.5F;
				}
				
				if (inputDefLeftOrDown != null)
				{
					inputDefLeftOrDown.lastUIValue = inputDefLeftOrDown.uiValue;
					inputDefLeftOrDown.uiValue = 1F;
				}
			}
			//don't set anything in the middle
			else
			{
				if (inputDefRightOrUp != null)
				{
					inputDefRightOrUp.lastUIValue = inputDefRightOrUp.uiValue;
					inputDefRightOrUp.uiValue = 0.5F;
				}
				
				if (inputDefLeftOrDown != null)
				{
					inputDefLeftOrDown.lastUIValue = inputDefLeftOrDown.uiValue;
					inputDefLeftOrDown.uiValue = 0.5F;
				}
			}
		}
	}
}
