/*
 * Shows the localized tooltip for the text key on hover, and clears it otherwise.
 */
using UnityEngine;

public class WbUITooltip : MonoBehaviour 
{
	public string text = "Tooltip";
	
	
	public void OnTooltip (bool show)
	{
		if(show)
			UITooltip.ShowText( WbTextManager.getText(text) );
		else
			UITooltip.ShowText(null);
	}
}
