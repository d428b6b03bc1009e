/*
 * Pumps concrete from this vehicle into a listed vehicle found by a raycast, while the player has
 * switched pumping on. The pump button is shown while a target is hit. Pumping reverses the drum
 * and plays particles, and each second moves 1/unloadTime of a load out while adding fillUpAmount
 * times as much to the target. updateComponent handles this while the component is enabled. Update
 * repeats the transfer without input or GUI after enableComponent(false), as long as pumping stays
 * on and the target is still hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class WbConcreteFlowComponent : WbVehicleComponent
{
	private Vector3 raycastOrigin;
	
	public Vector3 raycastDirection = Vector3.down;
	
	public Vector3 raycastOffset = Vector3.zero;
	
	public float raycastLength = 10f;
	
	public LayerMask fillupLayers;
	
	public float unloadTime = 10f;
	
	public float fillUpAmount = 1.5f;
	public List<string> vehicleIDs;
	private RaycastHit raycastHit;
	private WbVehicle currentVehicle;
	
	public ParticleSystem particles;
	private WbVehicle thisVehicle;
	
	public bool isEnabled;
	
	public bool debug;
	
	public WbContinuousRotationWithFillStateComponent drumRotationComponent;
	private bool vehicleActive;

	public override void initComponent()
	{
		// Update uses this stored vehicle to tell whether initComponent has run.
		this.thisVehicle = vehicle;
	}

	public override void updateComponent()
	{
		// This only stops particles; the raycast below still runs.
		if ((double)this.vehicle.getFillState() == 0.0 || !this.isEnabled)
		{
			if (this.particles)
				this.particles.Stop();
		}
		this.raycastOrigin = this.transform.TransformPoint(this.raycastOffset);
		if (this.debug)
			Debug.DrawRay(this.raycastOrigin, this.transform.rotation * this.raycastDirection * this.raycastLength, Color.green);
		// The ray direction and offset follow the object's rotation, so the pump aims with the
		// vehicle.
		if (Physics.Raycast(this.raycastOrigin, this.transform.rotation * this.raycastDirection, out this.raycastHit, this.raycastLength, (int)this.fillupLayers))
		{
			WbVehicle vehicle = this.raycastHit.collider.gameObject.GetComponent<WbVehicleFillTrigger>().vehicle;
			WbConcretePumpComponent concretePumpComponent = this.raycastHit.collider.gameObject.GetComponent<WbVehicleFillTrigger>().concretePumpComponent;
			if (this.vehicleIDs.Contains(vehicle.vehicleID))
			{
				WbGUIManager.showSpecialVehicleFunction(true, WbSpecialVehicleFunction.Pump);
				// The button toggles pumping only while this vehicle holds some concrete.
				if (WbInputManager.getInputUp("specialVehicleFunction") && (double)this.vehicle.getFillState() > 0.0)
					this.isEnabled = !this.isEnabled;
				if (this.isEnabled)
				{
					if (this.particles && this.vehicle.getFillState() > 0.0)
					{
						this.particles.gameObject.SetActive(true);
						this.particles.Play();
					}
					this.currentVehicle = vehicle;
					// Below 5 percent the drain stops and this vehicle's rest is set to 0.
					if ((double)this.vehicle.getFillState() > 0.05)
					{
						// With unloadTime 10 and fillUpAmount 1.5, this vehicle loses 0.1 per
						// second and the target gains 0.15 per second.
						float unloadRate = 1f / this.unloadTime;
						if (concretePumpComponent)
						{
							// The transfer stops once the target is full, while the drum stays
							// reversed.
							if ((double)vehicle.getFillState() < 1.0)
							{
								vehicle.setFillState(vehicle.getFillState() + Time.deltaTime * unloadRate * this.fillUpAmount, false);
								this.vehicle.setFillState(this.vehicle.getFillState() - Time.deltaTime * unloadRate, true);
							}
							if (this.drumRotationComponent)
								this.drumRotationComponent.rotationDirection = -1f;
						}
						else
						{
							Debug.Log("Concrete Pump Component not in Filltrigger");
						}
						WbGUIManager.setSpecialVehicleFunctionActive(true);
					}
					else
					{
						this.vehicle.setFillState(0.0f, true);
						if (this.drumRotationComponent)
							this.drumRotationComponent.rotationDirection = 1f;
						WbGUIManager.setSpecialVehicleFunctionActive(false);
						if (this.particles)
							this.particles.Stop();
					}
				}
				else
				{
					WbGUIManager.setSpecialVehicleFunctionActive(false);
					this.particles.Stop();
					if (this.drumRotationComponent)
						this.drumRotationComponent.rotationDirection = 1f;
					if (this.currentVehicle != null)
						this.currentVehicle = null;
				}
			}
		}
		else
		{
			// Losing the target hides the button and switches pumping off. Pumping must then be
			// toggled on again.
			WbGUIManager.showSpecialVehicleFunction(false, WbSpecialVehicleFunction.Pump);
			if (this.drumRotationComponent)
				this.drumRotationComponent.rotationDirection = 1f;
			this.particles.Stop();
			this.isEnabled = false;
			if (this.currentVehicle != null)
				this.currentVehicle = null;
		}
	}

	public override void enableComponent(bool enabled)
	{
		if (enabled)
		{
			// Both branches hide the pump button and clear its active state; they differ only in
			// the function type passed.
			WbGUIManager.showSpecialVehicleFunction(false, WbSpecialVehicleFunction.Pump);
			WbGUIManager.setSpecialVehicleFunctionActive(false);
		}
		else
		{
			WbGUIManager.showSpecialVehicleFunction(false, WbSpecialVehicleFunction.None);
			WbGUIManager.setSpecialVehicleFunctionActive(false);
		}
		// While this is true, Update does nothing and updateComponent handles pumping.
		this.vehicleActive = enabled;
		this.particles.gameObject.SetActive(enabled);
	}

	private void Update()
	{
		// Runs only after init, while pumping is on and the component is disabled.
		if (this.thisVehicle == null || !this.isEnabled || this.vehicleActive)
			return;
		if ((double)this.thisVehicle.getFillState() == 0.0)
		{
			if (this.particles)
				this.particles.Stop();
		}
		this.raycastOrigin = this.transform.TransformPoint(this.raycastOffset);
		if (Physics.Raycast(this.raycastOrigin, this.transform.rotation * this.raycastDirection, out this.raycastHit, this.raycastLength, (int)this.fillupLayers))
		{
			WbVehicle vehicle = this.raycastHit.collider.gameObject.GetComponent<WbVehicleFillTrigger>().vehicle;
			WbConcretePumpComponent concretePumpComponent = this.raycastHit.collider.gameObject.GetComponent<WbVehicleFillTrigger>().concretePumpComponent;
			if (this.vehicleIDs.Contains(vehicle.vehicleID))
			{
				if (this.particles && (double)this.thisVehicle.getFillState() > 0.0)
				{
					this.particles.gameObject.SetActive(true);
					this.particles.Play();
				}
				this.currentVehicle = vehicle;
				if ((double)this.thisVehicle.getFillState() > 0.05)
				{
					float unloadRate = 1f / this.unloadTime;
					if (concretePumpComponent)
					{
						if ((double)vehicle.getFillState() < 1.0)
						{
							vehicle.setFillState(vehicle.getFillState() + Time.deltaTime * unloadRate * this.fillUpAmount, true);
							this.vehicle.setFillState(this.vehicle.getFillState() - Time.deltaTime * unloadRate, false);
						}
						if (this.drumRotationComponent)
							this.drumRotationComponent.rotationDirection = -1f;
					}
					else
					{
						Debug.Log("Concrete Pump Component not in Filltrigger");
					}
				}
				else
				{
					if (this.drumRotationComponent)
						this.drumRotationComponent.rotationDirection = 1f;
					if (this.particles)
						this.particles.Stop();
				}
			}
		}
		else
		{
			this.particles.Stop();
			if (this.drumRotationComponent)
				this.drumRotationComponent.rotationDirection = 1f;
			// Missing the target here ends background pumping for good, until it is switched on
			// again.
			this.isEnabled = false;
			if (this.currentVehicle != null)
				this.currentVehicle = null;
		}
	}
}
