/*
 * Opens the configured tablet screen when its object receives a click.
 */
using UnityEngine;

public class WbUIButtonActivate : MonoBehaviour
{
	public WbScreenType screenToOpen;

	public void OnClick()
	{
		WbUITabletController.openScreen(screenToOpen);
	}
}
