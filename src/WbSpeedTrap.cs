/*
 * Fines a vehicle that enters the trap faster than maxSpeed and records the speed-trap
 * achievements. One fine is given per pass.
 */
using UnityEngine;

public class WbSpeedTrap : MonoBehaviour
{
	private bool triggered;
	private WbVehicle vehicle;
	public int maxSpeed = 50;
	private float highestSpeed;
	public int moneyFine = 50;
	
	public void OnTriggerEnter(Collider col)
	{
		// triggered latches after a fine, so further entries do nothing until the fined vehicle
		// exits.
		if(triggered)
		{
			return;
		}
		
		if(col.attachedRigidbody != null)
		{
			if(col.attachedRigidbody.GetComponent<WbVehicle>() != null)
			{
				float velocity = col.attachedRigidbody.GetComponent<WbVehicle>().getVehicleDisplaySpeed();
				
				if(velocity > maxSpeed)
				{
					WbGUIManager.showRadarFlash();
					vehicle = col.attachedRigidbody.GetComponent<WbVehicle>();
					WbPlayerManager.addPlayerMoney(-moneyFine, true, "speedTrap", false);
					
					
					// highestSpeed belongs to this trap, so the speed achievement is only updated
					// when this trap sees a new maximum.
					if(velocity > highestSpeed)
					{
						highestSpeed = velocity;
						WbAchievementManager.updateAchievementValue("radarTrapSpeed", velocity, true);
					}
					
					WbAchievementManager.updateAchievementValue("radarTrapMoney", moneyFine, false);
					
					triggered = true;
				}
			}
		}
	}
	
	public void OnTriggerExit(Collider col)
	{
		if(triggered)
		{
			if(col.attachedRigidbody.GetComponent<WbVehicle>() != null)
			{
				// Only the exit of the vehicle that was fined clears the latch.
				if(col.attachedRigidbody.GetComponent<WbVehicle>() == vehicle)
				{
					triggered = false;
				}
			}
		}
	}
}
