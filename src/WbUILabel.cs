/*
 * Wraps an NGUI label so text can be set by ID or directly. init runs lazily from Start or from
 * the first setText, setColor or addText call, whichever comes first. Under a special language, it
 * swaps the NGUI label for a system-font label and routes every later call there.
 */
using UnityEngine;

//! \brief A 'convenience' class used by UI elements to display text
public class WbUILabel : MonoBehaviour
{
	public string textId;

	public bool registerWithTextManager = true;

	// Reference to the NGUI Label
	private UILabel label;
	private UISysFontLabel sysFontLabel;
	private bool useSysFont;

	private bool initialized;

	public void Start()
	{
		init();
	}

	public void init()
	{
		// Once done, init repeats nothing; if the UILabel is missing it returns before setting
		// initialized, so each later call tries again.
		if(initialized)
		{
			return;
		}

		label = GetComponent<UILabel>();
		
		if(label == null)
		{
			Debug.LogWarning("Couldn't initialize WbUILabel (" + textId + "): UILabel component missing.");
			
			return;
		}

		if(registerWithTextManager)
		{
			WbTextManager.addLabel(this);
		}

		if(WbTextManager.specialLanguage)
		{
			useSysFont = true;
			
			int fontSize = (int)label.transform.localScale.x;
			
			label.enabled = false;
			
			// The same swap as in the input field: size from the x scale minus two, width 8000
			// when line width is 0, and the object moved by -1 on z. The NGUI label is then
			// destroyed so only the system-font text renders.
			sysFontLabel = (UISysFontLabel)gameObject.AddComponent(typeof(UISysFontLabel));
			
			if(label.lineWidth == 0)
			{
				sysFontLabel.MaxWidthPixels = 8000;
			}
			else
			{
				sysFontLabel.MaxWidthPixels = label.lineWidth;
			}
			
			Vector3 temp = transform.localPosition;
			sysFontLabel.color = label.color;
			sysFontLabel.pivot = label.pivot;
			sysFontLabel.depth = label.depth;
			sysFontLabel.FontSize = fontSize-2;
			transform.localPosition = temp+new Vector3(0f, 0f, -1f);

			Destroy(label);
		}

		// initialized must be set before updateText, because setText calls init again and would
		// otherwise recurse.
		initialized = true;

		if(textId != null && textId != string.Empty)
		{
			updateText();
		}
	}

	//! Update the text from text manager
	public void updateText()
	{
		setText(WbTextManager.getText(textId));
	}

	//! Set text to manually provided string
	public void setText(string text)
	{
		init();

		if(useSysFont)
		{
			sysFontLabel.Text = text;
			sysFontLabel.textureUpdate();
		}
		else
		{
			label.text = text;
		}
	}
	//! \brief Adjust label color
	public void setColor(Color color)
	{
		init();
		
		if(useSysFont)
		{
			sysFontLabel.color = color;
		}
		else
		{
			label.color = color;
		}
	}

	public void addText(string text)
	{
		init();

		if(useSysFont)
		{
			sysFontLabel.Text += text;
		}
		else
		{
			label.text += text;
		}
	}
}
