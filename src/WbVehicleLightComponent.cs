/*
 * Drives a vehicle's brake, back and indicator lights, each a ParticleSystem, from the vehicle
 * control's gear and brake inputs and from the active function group. initComponent gathers the
 * indicator systems under the left and right parent objects and hides every light, so nothing
 * shows until enableComponent(true) reactivates them. updateComponent then plays or stops the
 * lights on each call, and enableComponent(false) clears and hides them again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WbVehicleLightComponent : WbVehicleComponent
{
	public ParticleSystem breakLightLeft;
	public ParticleSystem breakLightRight;
	public ParticleSystem backLightLeft;
	public ParticleSystem backLightRight;
	public GameObject directionLightsLeft;
	public GameObject directionLightsRight;
	public bool directionLightsOnBackwards;
	public bool directionLightsOnFunctionGroup;
	public string directionLightsFunctionGroup = "";
	public GameObject touchTarget;
	public WbTrailer trailer;
	private WbVehicleControl vehicleControl;
	/// <summary>
	/// These lists start empty, so the loops below do nothing when a parent object is unassigned.
	/// </summary>
	private List<ParticleSystem> rightDirectionIndicators = new List<ParticleSystem>();
	private List<ParticleSystem> leftDirectionIndicators = new List<ParticleSystem>();
	
	public override void initComponent ()
	{
		if (directionLightsLeft != null)
		{
			leftDirectionIndicators = directionLightsLeft.GetComponentsInChildren<ParticleSystem>().ToList();
		}
		
		if (directionLightsRight != null)
		{
			rightDirectionIndicators = directionLightsRight.GetComponentsInChildren<ParticleSystem>().ToList();
		}
		
		foreach (ParticleSystem light in leftDirectionIndicators)
		{
			light.gameObject.SetActive(false);
		}
		
		foreach (ParticleSystem light in rightDirectionIndicators)
		{
			light.gameObject.SetActive(false);
		}
		
		if (breakLightLeft != null)
		{
			// Clear removes particles already emitted, so no light lingers once its object is
			// reactivated.
			breakLightLeft.Clear();
			breakLightLeft.Stop();
			breakLightLeft.gameObject.SetActive(false);
		}
		
		if (breakLightRight != null)
		{
			breakLightRight.Clear();
			breakLightRight.Stop();
			breakLightRight.gameObject.SetActive(false);
		}
		
		if (backLightRight != null)
		{
			backLightRight.Clear();
			backLightRight.Stop();
			backLightRight.gameObject.SetActive(false);
		}
		
		if (backLightLeft != null)
		{
			backLightLeft.Clear();
			backLightLeft.Stop();
			backLightLeft.gameObject.SetActive(false);
		}
	}

	public override void updateComponent ()
	{
		// Re-read on every update rather than cached at init.
		vehicleControl = vehicle.vehicleControl;
		
		// Brake lights need both a nonzero gearInput and a brake input above 0.1, so braking with
		// gearInput 0 leaves them off.
		if (vehicleControl.gearInput != 0 && vehicleControl.brakeInput > 0.1f)
		{
			// Play is only called on stopped systems, while Stop below is called unconditionally.
			if (breakLightLeft != null && !breakLightLeft.isPlaying)
			{
				breakLightLeft.Play();
			}
			
			if (breakLightRight != null && !breakLightRight.isPlaying)
			{
				breakLightRight.Play();
			}
		}
		else
		{
			if (breakLightLeft != null)
			{
				breakLightLeft.Stop();
			}
			
			if (breakLightRight != null)
			{
				breakLightRight.Stop();
			}
		}
		
		// A negative gearInput plays the back lights. The indicators join them only when
		// directionLightsOnBackwards is set; otherwise they keep whatever state they had.
		if (vehicleControl.gearInput < 0)
		{
			if (backLightLeft != null && !backLightLeft.isPlaying)
			{
				backLightLeft.Play();
			}
			
			if (backLightRight != null && !backLightRight.isPlaying)
			{
				backLightRight.Play();
			}
			
			if (directionLightsOnBackwards)
			{
				playDirectionIndicators();
			}
		}
		else
		{
			if (backLightLeft != null)
			{
				backLightLeft.Stop();
			}
			
			if (backLightRight != null)
			{
				backLightRight.Stop();
			}
			
			// Outside negative gear, the indicators play only while the vehicle's current function
			// group name equals directionLightsFunctionGroup.
			if (directionLightsOnFunctionGroup)
			{
				if (vehicle.getCurrentComponentGroupName() == directionLightsFunctionGroup)
				{
					playDirectionIndicators();
				}
				else
				{
					stopDirectionIndicators();
				}
			}
			else
			{
				stopDirectionIndicators();
			}
		}
	}

	/// <summary>
	/// Starts each indicator system that is not already playing; the left and right sets always
	/// play together.
	/// </summary>
	private void playDirectionIndicators()
	{
		foreach (ParticleSystem light in leftDirectionIndicators)
		{
			if (!light.isPlaying)
			{
				light.Play();
			}
		}
		
		foreach (ParticleSystem light in rightDirectionIndicators)
		{
			if (!light.isPlaying)
			{
				light.Play();
			}
		}
	}
	
	private void stopDirectionIndicators()
	{
		foreach (ParticleSystem light in leftDirectionIndicators)
		{
			light.Stop();
		}
		
		foreach (ParticleSystem light in rightDirectionIndicators)
		{
			light.Stop();
		}
	}
	
	public void toggleLight (GameObject go)
	{
	}
	
	public override void enableComponent (bool enabled)
	{
		// Disabling repeats the hiding done in initComponent.
		if (!enabled)
		{
			foreach (ParticleSystem light in leftDirectionIndicators)
			{
				light.gameObject.SetActive(false);
			}
			
			foreach (ParticleSystem light in rightDirectionIndicators)
			{
				light.gameObject.SetActive(false);
			}
			
			if (breakLightLeft != null)
			{
				breakLightLeft.Clear();
				breakLightLeft.Stop();
				breakLightLeft.gameObject.SetActive(false);
			}
			
			if (breakLightRight != null)
			{
				breakLightRight.Clear();
				breakLightRight.Stop();
				breakLightRight.gameObject.SetActive(false);
			}
			
			if (backLightRight != null)
			{
				backLightRight.Clear();
				backLightRight.Stop();
				backLightRight.gameObject.SetActive(false);
			}
			
			if (backLightLeft != null)
			{
				backLightLeft.Clear();
				backLightLeft.Stop();
				backLightLeft.gameObject.SetActive(false);
			}
		}
		else
		{
			foreach (ParticleSystem light in leftDirectionIndicators)
			{
				light.gameObject.SetActive(true);
			}
			
			foreach (ParticleSystem light in rightDirectionIndicators)
			{
				light.gameObject.SetActive(true);
			}
			
			// Brake and back lights are only reactivated here and stay stopped until
			// updateComponent plays them. Indicators follow the same function-group rule as in
			// updateComponent.
			if (breakLightLeft != null)
			{
				breakLightLeft.gameObject.SetActive(true);
			}
			
			if (breakLightRight != null)
			{
				breakLightRight.gameObject.SetActive(true);
			}
			
			if (backLightLeft != null)
			{
				backLightLeft.gameObject.SetActive(true);
			}
			
			if (backLightRight != null)
			{
				backLightRight.gameObject.SetActive(true);
			}
			
			if (directionLightsOnFunctionGroup)
			{
				if (vehicle.getCurrentComponentGroupName() == directionLightsFunctionGroup)
				{
					playDirectionIndicators();
				}
				else
				{
					stopDirectionIndicators();
				}
			}
			else
			{
				stopDirectionIndicators();
			}
		}
	}
}
