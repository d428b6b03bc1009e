/*
 * Vehicle component that hides this object's renderer on init, then shows or hides it again
 * whenever the component is enabled or disabled.
 */
using UnityEngine;

public class WbHideFritzComponent : WbVehicleComponent
{
	private Renderer fritzRender;
	
	#region Implements WbVehicleComponent
	public override void initComponent()
	{
		fritzRender = this.renderer;
		
		fritzRender.enabled = false;
	}
	
	public override void enableComponent( bool enabled )
	{
		if ( enabled )
		{
			fritzRender.enabled = true;
		}
		else
		{
			fritzRender.enabled = false;
		}
	}
	#endregion
}
