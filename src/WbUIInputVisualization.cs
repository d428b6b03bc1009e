using UnityEngine;

public class WbUIInputVisualization : MonoBehaviour
{
	// Reference to description label
	public WbUILabel descriptionLabel;
	
	// Reference to the checkbox used for input change
	public UICheckbox keyCheckbox;
	// Reference to the label containing the key name string. Updated each frame while "listen-to-input is enabled"
	public WbUILabel keyLabel;
	
	// Same as above, but for the alternative input definition
	public UICheckbox altKeyCheckbox;
	public WbUILabel altKeyLabel;

	// Reference to the input definition associated with this element
	private WbInputDefinition inputDefinition;

	// Used for lazy initalizing
	private bool initialized;

	private void Update()
	{
		if(initialized)
		{
			// Strips "Alpha" from number-row key names, e.g. Alpha1 shows as "1".
			string keyName = inputDefinition.getKeyCode().ToString().StartsWith("Alpha") ? inputDefinition.getKeyCode().ToString().Replace("Alpha", string.Empty) : inputDefinition.getKeyCode().ToString();
		
			// Axis bindings show the stored code name; an unbound key shows as empty text.
			if(!inputDefinition.currentKeyAxis)
			{
				keyName = keyName == "None" ? string.Empty : keyName;
			}
			else
			{
				keyName = inputDefinition.currentKeyCodeName;
			}
			
			string altKeyName = inputDefinition.getAltKeyCode().ToString().StartsWith("Alpha") ? inputDefinition.getAltKeyCode().ToString().Replace("Alpha", string.Empty) : inputDefinition.getAltKeyCode().ToString();
			
			if(!inputDefinition.currentAltKeyAxis)
			{
				altKeyName = altKeyName == "None" ? string.Empty : altKeyName;
			}
			else
			{
				altKeyName = inputDefinition.currentAltKeyCodeName;
			}

			descriptionLabel.setText(WbTextManager.getText(inputDefinition.inputDescriptionId, true));

			keyLabel.setText(keyName);
			
			altKeyLabel.setText(altKeyName);

			// Disabled mapping changes on alt input interrupts mapping changes on main input
			if(keyCheckbox.isChecked && !inputDefinition.listenToInput)
			{
				keyCheckbox.isChecked = false;
			}
			
			// Disabled mapping changes on main input interrupts mapping changes on alt input
			if(altKeyCheckbox.isChecked && !inputDefinition.listenToAltInput)
			{
				altKeyCheckbox.isChecked = false;
			}
		}
	}
	
	// Disable mapping changes when element is disabled
	public void OnDisable()
	{
		// Stops any listening so a hidden row cannot capture the next key press.
		if(initialized && !System.Object.ReferenceEquals(inputDefinition, null))
		{
			inputDefinition.listenToInput = false;
			inputDefinition.listenToAltInput = false;
		}
		
		if(keyCheckbox != null)
		{
			keyCheckbox.isChecked = false;
		}
		
		if(altKeyCheckbox != null)
		{
			altKeyCheckbox.isChecked = false;
		}
	}

	//! \brief Setup up component visualisation for defintion
	public void setInputDefinition(WbInputDefinition inputDefinition, WbInputGroup inputGroup)
	{
		if(inputDefinition != null && inputGroup != null)
		{
			this.inputDefinition = inputDefinition;

			// Handlers are added with +=, so calling this setter again adds them again.
			keyCheckbox.onStateChange += changeKey;
			altKeyCheckbox.onStateChange += changeAltKey;
			
			initialized = true;
		}
	}
	
	public WbInputDefinition getInputDefinition()
	{
		return inputDefinition;
	}
	
	private void changeKey(bool enabled)
	{
		if(!System.Object.ReferenceEquals(inputDefinition, null))
		{
			if(enabled)
			{
				// Checking a box makes this definition the manager's active input and records
				// which of its two slots is being remapped.
				WbInputManager.activeInput = inputDefinition;
				WbInputManager.activeInputAlt = false;
			}
			
			inputDefinition.listenToInput = enabled;
		}
	}
	
	private void changeAltKey(bool enabled)
	{
		if(!System.Object.ReferenceEquals(inputDefinition, null))
		{
			if(enabled)
			{
				WbInputManager.activeInput = inputDefinition;
				WbInputManager.activeInputAlt = true;
			}
			
			inputDefinition.listenToAltInput = enabled;
		}
	}
}
