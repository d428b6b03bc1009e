using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills a matching vehicle below it with concrete and charges money as it goes.
/// </summary>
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

	private void Start()
	{
		// The offset is added in world space, unrotated, unlike the flow component.
		this.raycastOrigin = this.transform.position + this.raycastOffset;
		if ((bool)(Object)this.particles)
			((Component)this.particles).gameObject.SetActive(false);
	}

	private void OnDisable()
	{
		if (!(bool)(Object)this.particles)
			return;
		((Component)this.particles).gameObject.SetActive(false);
	}

	private void Update()
	{
		// Stops at exactly zero money; negative money still allows loading.
		if (WbPlayerManager.getPlayerMoney() == 0)
		{
			if ((bool)(Object)this.particles)
				this.particles.Stop();
		}
		else
		{
			this.raycastOrigin = this.transform.position + this.raycastOffset;
			if ((bool)(Object)this.particles)
			{
				((Component)this.particles).gameObject.SetActive(true);
				// Stopped every frame and restarted only while actually filling.
				this.particles.Stop();
			}
			if (!Physics.Raycast(this.raycastOrigin, this.raycastDirection, out this.raycastHit, this.raycastLength, this.fillupLayers.value))
				return;
			WbVehicle vehicle = this.raycastHit.collider.gameObject.GetComponent<WbVehicleFillTrigger>().vehicle;
			if (!this.vehicleIDs.Contains(vehicle.vehicleID))
				return;
			float num = 1f / this.fillupTime;
			if ((double)vehicle.getFillState() < 1.0)
			{
				if ((bool)(Object)this.particles)
					this.particles.Play();
				vehicle.setFillState(vehicle.getFillState() + Time.deltaTime * num, true);
				if ((double)this.fillupCosts <= 0.0)
					return;
				// Cost per frame is truncated to an int, so small per-frame amounts round to zero
				// and loading can cost nothing. For example, fillupCosts 100 over 10 seconds at 60
				// frames per second is about 0.17 per frame.
				WbPlayerManager.addPlayerMoney((int)((double)-Time.deltaTime * (double)num * (double)this.fillupCosts), false, string.Empty, false);
			}
			else
			{
				if (!(bool)(Object)this.particles)
					return;
				this.particles.Stop();
			}
		}
	}
}
