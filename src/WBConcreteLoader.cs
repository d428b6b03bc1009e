/*
 * Each frame while the player has money, casts a ray from this object to find a vehicle fill
 * trigger. If the vehicle's ID is listed and the vehicle is not full, it raises the vehicle's fill
 * state over fillupTime seconds, plays particles and charges fillupCosts per full load. The ray
 * origin is recomputed every frame, so the loader can move.
 */
using System.Collections.Generic;
using UnityEngine;

public class WbConcreteLoader : MonoBehaviour
{
	
	public Vector3 raycastDirection = Vector3.down;
	
	public Vector3 raycastOffset = Vector3.zero;
	private Vector3 raycastOrigin;
	
	public float raycastLength = 10f;
	
	public LayerMask fillupLayers;
	private RaycastHit raycastHit;
	
	public ParticleSystem particles;
	
	public float fillupTime = 10f;
	
	public float fillupCosts;
	public List<string> vehicleIDs;
	private float costDue;

	private void Start()
	{
		this.raycastOrigin = this.transform.position + this.raycastOffset;
		if (this.particles)
			this.particles.gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		if (!this.particles)
			return;
		this.particles.gameObject.SetActive(false);
	}

	private void Update()
	{
		// With no money the particles stop and nothing is filled.
		if (WbPlayerManager.getPlayerMoney() == 0)
		{
			if (this.particles)
				this.particles.Stop();
		}
		else
		{
			this.raycastOrigin = this.transform.position + this.raycastOffset;
			if (this.particles)
			{
				// Particles are activated and stopped every frame, so they play only on frames
				// where filling happens.
				this.particles.gameObject.SetActive(true);
				this.particles.Stop();
			}
			if (!Physics.Raycast(this.raycastOrigin, this.raycastDirection, out this.raycastHit, this.raycastLength, this.fillupLayers.value))
				return;
			// Any collider on fillupLayers is expected to carry a WbVehicleFillTrigger.
			WbVehicle vehicle = this.raycastHit.collider.gameObject.GetComponent<WbVehicleFillTrigger>().vehicle;
			if (!this.vehicleIDs.Contains(vehicle.vehicleID))
				return;
			// For example, a fillupTime of 10 gives 0.1 per second, so an empty vehicle fills in
			// 10 seconds.
			float fillRate = 1f / this.fillupTime;
			if ((double)vehicle.getFillState() < 1.0)
			{
				if (this.particles)
					this.particles.Play();
				vehicle.setFillState(vehicle.getFillState() + Time.deltaTime * fillRate, true);
				if (this.fillupCosts <= 0.0)
					return;
				// Money is whole, so the cost per frame is gathered and charged in whole units.
				this.costDue += Time.deltaTime * fillRate * this.fillupCosts;
				// For example, a cost of 50 with a fillupTime of 10 gives 5 per second. At 60
				// frames per second that is about 0.083 per frame, so 1 is charged roughly every
				// 12 frames and the fraction carries over.
				WbPlayerManager.addPlayerMoney(-(int)this.costDue, false, string.Empty, false);
				this.costDue -= (int)this.costDue;
			}
			else
			{
				if (!this.particles)
					return;
				this.particles.Stop();
			}
		}
	}
}
