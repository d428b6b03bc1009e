/*
 * For special languages, replaces an input field's NGUI label with a system-font label on
 * sysFontGameObject and limits input to 10 characters. It also copies each label update into the
 * system-font text. Setup runs once from Start. After that, enabling or disabling the object
 * clears the system-font text when clearOnEnable is set.
 */
using UnityEngine;

//! \brief Used to display text in input fields for special languages that is not available in the NGUI bitmap font
public class WbUIInput : MonoBehaviour
{
	public UIInput inputElement;
	public UILabel inputLabel;
	
	public GameObject sysFontGameObject;
	public UISysFontLabel sysFontInputLabel;
	
	public bool clearOnEnable;
	
	private bool initialized;
	
	public void Start()
	{
		init();
	}
	
	public void OnEnable()
	{
		// OnEnable runs before Start on first activation, so this guard skips clearing until init
		// has run.
		if(!initialized)
		{
			return;
		}
		
		if(clearOnEnable)
		{
			clearSysFontLabel();
		}
	}
	
	public void OnDisable()
	{
		if(!initialized)
		{
			return;
		}
		
		if(clearOnEnable)
		{
			clearSysFontLabel();
		}
	}
	
	private void init()
	{
		if(initialized)
		{
			return;
		}
		
		if(WbTextManager.specialLanguage)
		{
			inputElement.maxChars = 10;
			// The font size is read from the label's x scale and applied two smaller to the
			// system-font label.
			int fontSize = (int)inputLabel.transform.localScale.x;
			
			inputLabel.enabled = false;
			
			sysFontInputLabel = (UISysFontLabel)sysFontGameObject.AddComponent(typeof(UISysFontLabel));
			
			// A line width of 0 gets a fixed large pixel width instead.
			if(inputLabel.lineWidth == 0)
			{
				sysFontInputLabel.MaxWidthPixels = 8000;
			}
			else
			{
				sysFontInputLabel.MaxWidthPixels = inputLabel.lineWidth;
			}
			
			Vector3 temp = transform.localPosition;
			sysFontInputLabel.color = inputLabel.color;
			sysFontInputLabel.pivot = inputLabel.pivot;
			sysFontInputLabel.depth = inputLabel.depth;
			sysFontInputLabel.FontSize = fontSize-2;
			// Shifts this object one unit back along local z.
			transform.localPosition = temp+new Vector3(0f, 0f, -1f);
			
			inputElement.onLabelUpdate += onLabelUpdate;
		}
		
		initialized = true;
	}
	
	private void clearSysFontLabel()
	{
		if(WbTextManager.specialLanguage && sysFontInputLabel != null)
		{
			sysFontInputLabel.Text = string.Empty;
			sysFontInputLabel.textureUpdate();
		}
	}
	
	public void onLabelUpdate()
	{
		if(WbTextManager.specialLanguage)
		{
			sysFontInputLabel.Text = inputLabel.text;
			sysFontInputLabel.textureUpdate();
		}
	}
}
