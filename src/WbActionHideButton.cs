/*
 * Sets one GUI button's visibility to show and finishes immediately. When the sub-mission ends,
 * the button is made visible again whatever show was.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionHideButton : WbMissionAction
{
	public string id;
	public bool show;
	GameObject button;

	public override void initAction()
	{
		if(id != string.Empty)
		{
			button = WbConditionGUIHelper.getButton(id);
			if(button != null)
			{
				button.SetActive(show);
			}
		}
	}

	public override void onEndSubMission()
	{
		if(button != null)
		{
			button.SetActive(true);
		}
	}

	public override bool doAction()
	{
		return true;
	}
}
