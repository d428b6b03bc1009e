/*
 * Watches a trigger for the player's current vehicle when its id is in vehicleIds. On entry it
 * warns if the vehicle is already full or too fast. While the vehicle stays slow and unfilled, it
 * requests a loading screen whose callback moves the vehicle to position and rotation and enables
 * concreteLoaderScript. Once the fill reaches 1 it shows a message and stops tracking.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbSetVehicle : MonoBehaviour
{
  public Vector3 position;
  public Vector3 rotation;
  public WbConcreteLoader concreteLoaderScript;
  public List<string> vehicleIds = new List<string>();
  private WbVehicle currentVehicle;
  private bool loadingScreenStarted = false;

  public void OnTriggerEnter(Collider other)
  {
    if (other.attachedRigidbody != null && other.attachedRigidbody.GetComponent<WbVehicle>() && vehicleIds.Contains(other.attachedRigidbody.GetComponent<WbVehicle>().vehicleID) && WbVehicleManager.getCurrentVehicle() == other.attachedRigidbody.GetComponent<WbVehicle>())
    {
      currentVehicle = other.attachedRigidbody.GetComponent<WbVehicle>();
      if (currentVehicle.getFillState() >= 1.0f)
      {
        WbDialogueManager.showMessageWindow("vehicleAlreadyFilled", 4.0f, false, false, -8);
      }
      else if (currentVehicle.getVehicleSpeed() > currentVehicle.modeSwitchMinSpeed)
      {
        WbDialogueManager.showMessageWindow("slowDownToLoadVehicle", 4.0f, false, false, -9);
      }
    }
  }

  public void OnTriggerStay()
  {
    // Requires speed strictly below modeSwitchMinSpeed, while the entry warning needs strictly
    // above; at exactly the threshold neither happens.
    if (currentVehicle != null && !loadingScreenStarted && currentVehicle.getFillState() < 1.0f && currentVehicle.getVehicleSpeed() < currentVehicle.modeSwitchMinSpeed)
    {
      WbLoadingScreen.showLoadingScreen(true, onShowLoadingScreen, true, false, false);
      // Ensures the loading screen is requested only once per stay.
      loadingScreenStarted = true;
      if (concreteLoaderScript != null)
      {
        concreteLoaderScript.enabled = true;
      }
    }
    if (currentVehicle != null && currentVehicle.getFillState() >= 1.0f && loadingScreenStarted)
    {
      WbDialogueManager.showMessageWindow("vehicleFilled", 5.0f, false, false, 0);
      // Tracking stops after filling, so later stays do nothing until the vehicle enters again.
      currentVehicle = null;
      loadingScreenStarted = false;
    }
  }
  
  public void OnTriggerExit()
  {
    // Any collider leaving the trigger, not only the tracked vehicle, resets tracking and disables
    // the loader.
    currentVehicle = null;
    loadingScreenStarted = false;
    if (concreteLoaderScript != null)
    {
      concreteLoaderScript.enabled = false;
    }
  }
  
  public void onShowLoadingScreen()
  {
    if (currentVehicle != null)
    {
      currentVehicle.setVehicle(position, Quaternion.Euler(rotation), false);
      if (concreteLoaderScript != null)
      {
        concreteLoaderScript.enabled = true;
      }
    }
    // The screen is hidden even when no vehicle is tracked.
    WbLoadingScreen.showLoadingScreen(false, null, true, false, false);
  }
}
