/*
 * Counts colliders inside its trigger when checkArea is set and reports isOccupied while any
 * remain; exits clamp the count at zero.
 */
using UnityEngine;

public class WbElementTargetObject : MonoBehaviour 
{
  public string elementCargoId = string.Empty;
  public bool checkArea = false;
  public bool isOccupied = false;
  private int triggerCounter = 0;

  public void OnTriggerEnter(Collider col)
  {
    if (checkArea)
    {
      triggerCounter++;
      if (triggerCounter > 0)
      {
        isOccupied = true;
      }
    }
  }
  public void OnTriggerExit(Collider col)
  {
    if (checkArea)
    {
      triggerCounter--;
      if (triggerCounter <= 0)
      {
        triggerCounter = 0;
        isOccupied = false;
      }
    }
  }
}
