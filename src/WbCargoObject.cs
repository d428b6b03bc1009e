/*
 * Keeps a physics cargo object awake and tracks whether it is connected, and lets the player right
 * it again once it tips over. Each instance joins the static cargoObjects list in Awake and leaves
 * it in OnDestroy. Update fades the shared hook-target material and shows parentIndicator while
 * connected. If the object is tilted and unconnected, Update spawns a spinning reset button. A HUD
 * click then runs resetCargoObject, which raycasts from the touch and uprights the cargo if that
 * button was hit. setConnected can defer a disconnect until LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbCargoObject : MonoBehaviour 
{
  public static List<WbCargoObject> cargoObjects = new List<WbCargoObject>();
  public bool isHeavy = false;
  public string cargoId = string.Empty;
  public float fillLevel = 1.0f;
  public GameObject parentIndicator;
  public bool ignoreRotationOnParenting = false;
  public static bool showHookTarget = false;
  public Vector3 center = new Vector3(0, 1, 0);
  public Vector3 reseterOffset = new Vector3(0, 2.5f, 0);
  public float resetRotatingSpeed = 100;
  public bool showReseter = true;
  private bool isConnected = false;
  private GameObject resetObject;
  private Rigidbody rb;
  
  private bool cancelConnection = false;

  /// <summary>
  /// Set by the first Start that finds a renderer named "IndicatorPlane", then shared by all
  /// instances; every instance's Update lerps it, so several cargo objects make the fade step
  /// several times per frame.
  /// </summary>
  private static Material hookTargetMaterial = null;

  public void Awake()
  {
    cargoObjects.Add(this);

    rb = rigidbody;
    // Caps spin at 2 radians per second.
    rb.maxAngularVelocity = 2.0f;
		rb.useConeFriction = false;
  }

  public void Start()
  {
    if (hookTargetMaterial == null)
    {
      foreach (MeshRenderer renderer in GetComponentsInChildren<MeshRenderer>())
      {
        if (renderer.gameObject.name == "IndicatorPlane")
        {
          hookTargetMaterial = renderer.sharedMaterial;
        }
      }
    }

    // Only instances that can show the reset button listen for HUD clicks.
    if (!ignoreRotationOnParenting && showReseter) 
    {
      UIEventListener.Get(WbGUIManager.instance.hudPanel.gameObject).onClick += resetCargoObject;
    }
  }

  public void Update()
  {
    if (hookTargetMaterial != null)
    {
      // Alpha moves toward 1 or 0 by a deltaTime fraction of the gap; at 0.02 s a frame, an alpha
      // of 0 rises to 0.02 toward 1.
      hookTargetMaterial.color = new Color(0, 0, 0, Mathf.Lerp(hookTargetMaterial.color.a, showHookTarget ? 1 : 0, Time.deltaTime));
    }

    if (parentIndicator != null)
    {
      parentIndicator.SetActive(isConnected);
    }
    
    if (!ignoreRotationOnParenting)
    {
      // The button appears only while up is more than 45 degrees from world up and the cargo is
      // unconnected; otherwise the else branch destroys it.
      if (Vector3.Angle(transform.up, Vector3.up) > 45f && !isConnected && showReseter)
      {
        if (resetObject == null)
        {
          resetObject = Instantiate(Resources.Load("Objects/Cargo/ResetButton")) as GameObject;
          if (resetObject != null)
          {
            resetObject.transform.parent = this.transform;
            resetObject.transform.position = transform.position + reseterOffset;
          }
          else
          {
            Debug.Log("Could not find Objects/Cargo/ResetButton.prefab");
          }
        }
        else
        {
          resetObject.transform.position = transform.TransformPoint(center) + reseterOffset;
          // Only yaw is kept; at speed 100 and 60 frames per second it turns about 1.7 degrees per
          // frame.
          resetObject.transform.rotation = Quaternion.Euler(new Vector3(0, resetObject.transform.rotation.eulerAngles.y + Time.deltaTime * resetRotatingSpeed, 0));
        }
      }
      else
      {
        if (resetObject != null)
        {
          GameObject.Destroy(resetObject);
          resetObject = null;
        }
      }
    }
  }

  public void FixedUpdate()
  {
    // Runs every physics step, so the rigidbody never stays asleep.
    wakeUp();
  }

  public void LateUpdate()
  {
    // A delayed disconnect lands here, so getConnected still returns true for the rest of the
    // frame it was requested in.
    if (cancelConnection)
    {
		  isConnected = false;
      cancelConnection = false;
    }
  }

	public void OnDestroy()
	{
		if(cargoObjects.Contains(this))
		{
			cargoObjects.Remove(this);
		}
	}

  public void wakeUp()
  {
    //wake up sleeping physics object
    if (rb != null && rb.IsSleeping())
    {
      rb.WakeUp();
    }
  }

  public void resetCargoObject(GameObject go)
  {
    if (resetObject == null)
    {
      return;
    }
    Ray ray = Camera.main.ScreenPointToRay(UICamera.currentTouch.pos);
    RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction * 20.0f);
    foreach (RaycastHit hit in hits)
    {
      // Other hits are ignored; identity rotation clears tilt and yaw alike.
      if (hit.collider.gameObject == resetObject)
      {
        if (resetObject != null)
        {
          GameObject.Destroy(resetObject);
          resetObject = null;
        }
        transform.rotation = Quaternion.identity;
      }
    }

  }

  /// <summary>
  /// true applies at once; false applies at once unless delayed, which waits for LateUpdate.
  /// </summary>
  public void setConnected(bool connected, bool delayed = false)
  {
    if (connected)
    {
      isConnected = true;
    }
    else if (delayed)
    {
      cancelConnection = true;
    }
    else
    {
      isConnected = false;
    }
  }
  public bool getConnected()
  {
    return isConnected;
  }
}
