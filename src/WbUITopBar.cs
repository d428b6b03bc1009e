/*
 * On phone platforms, shows and wires an exit button that calls showTablet(null); on other
 * platforms the button is hidden. The flag makes init run only once.
 */
using UnityEngine;

public class WbUITopBar : MonoBehaviour 
{
	public UIButton buttonExitTablet;
	
	private bool initialized = false;
	
	
	public void init()
	{
		if(!initialized)
		{
			if(WbSystemSettings.wbPlatform.isPhone)
			{
				buttonExitTablet.gameObject.SetActive(true);
				UIEventListener.Get(buttonExitTablet.gameObject).onClick += onCloseTablet;
			}
			else
			{
				buttonExitTablet.gameObject.SetActive(false);
			}

			initialized = true;
		}
	}
	
	
	public void onCloseTablet(GameObject go)
	{
		WbGUIManager.instance.showTablet(null);
	}
}
