using UnityEngine;

/// <summary>
/// Simple joystick behavior. Attach to a panel. Make sure the panel has "Anchor" property set to "Left/Bottom"
/// </summary>

[AddComponentMenu("NGUI/Mobile/Thumbstick")]
public class WbUIThumbstick : IgnoreTimeScale
{
	/// <summary>
	/// Delegate function format is delegate (GameObject go, bool pressed, bool clicked, Vector2 axes)
	/// </summary>
	public delegate void ThumbstickDelegate(GameObject go, bool pressed, bool clicked, Vector2 axes);
	
	/// <summary>
	/// The joystick's 'foreground'. This transform will be moved around.
	/// </summary>
	public Transform target;

	/// <summary>
	/// _Optional_ icon to animate when the joystick is pressed.
	/// </summary>
	public GameObject iconGroup;
		
	/// <summary>
	/// The background sprite of the joystick.
	/// </summary>
	public UISprite circleBackground;

	/// <summary>
	/// The thumbstick's scale relative to the background.
	/// </summary>
	public Vector3 scale = Vector3.one;
	
	/// <summary>
	/// The radius of the thumbstick's swipe, in pixels.
	/// </summary>
	public float radius = 64f;
	
	/// <summary>
	/// Good with thumbsticks is to allow dead zones (values below which the thumbstick will be inactive)
	/// </summary>
	public float deadZoneValue = 0.6f;

	/// <summary>
	/// The thumb stick has a maximum value, gets limited at this distance from its initial starting positions
	/// </summary>
	public float thresholdMaxInput = 0.8f;

	/// <summary>
	/// Whether the thumbstick should be kept where it ended up when released or if it should return to its origin.
	/// </summary>
	public bool returnToCenter = true;
	
	/// <summary>
	/// Input links
	/// </summary>
	public string inputUp;
	public string inputDown;
	public string inputLeft;
	public string inputRight;

	/// <summary>
	/// Declared for listeners, but this class never invokes it; input reaches the game through the
	/// linked input definitions.
	/// </summary>
	public ThumbstickDelegate isUpdated;

	private WbInputDefinition inputDefinitionUp;
	private WbInputDefinition inputDefinitionDown;
	private WbInputDefinition inputDefinitionLeft;
	private WbInputDefinition inputDefinitionRight;
	
	// Last touch was a press or a drag
	private bool wasDragged = false;
	
	private Vector2 axes = Vector2.zero;
	/// <summary>
	/// How far the joystick's foreground got dragged
	/// </summary>
	[HideInInspector]
	public Vector2 Axes { get { return axes; } }

	/// <summary>
	/// To track the finger that originally pressed the thumbstick
	/// </summary>
	Plane mPlane;
	Vector2 initialPoint;
	Vector2 thumbstickPoint;
	Vector2 fingerOffset;
	/// <summary>
	/// Only initialises once the input manager exists and is ready; otherwise init must be called
	/// later, as the definitions are looked up from it.
	/// </summary>
	public void Start()
	{
		if(!initialized && WbInputManager.instance != null && WbInputManager.instance.initialized)
		{
			init();
		}
	}
	bool initialized = false;
	public void init()
	{
		if(initialized)
			return;
		
		if(WbSystemSettings.wbPlatform.isPhone)
		{
			BoxCollider collider = GetComponent<BoxCollider>();
			// On phones the touch area is widened to 150 by 150 units so the stick is easier to
			// hit with a thumb.
			collider.size = new Vector3(150,150,0);
			
			if(iconGroup != null)
				iconGroup.SetActive(true);
		}
				
		resetThumbstick();
		
		// An empty ID leaves that direction unlinked; its definition stays null and sendUpdate
		// skips it.
		if(inputUp != string.Empty)
			initDirection(inputUp, ref inputDefinitionUp);
		if(inputDown != string.Empty)
			initDirection(inputDown, ref inputDefinitionDown);
		if(inputLeft != string.Empty)
			initDirection(inputLeft, ref inputDefinitionLeft);
		if(inputRight != string.Empty)
			initDirection(inputRight, ref inputDefinitionRight);
		
		initialized = true;
	}
	
	public void initDirection(string inputID, ref WbInputDefinition inputDefinition)
	{
		if (WbInputManager.inputDefinitions.ContainsKey(inputID) == false)
		{
			Debug.LogError("UIInputDefinition " + inputID + ": Input ID missing, event handling disabled!");
			return;
		}

		inputDefinition = WbInputManager.inputDefinitions[inputID];
		// 0.5 is the neutral value for each direction; sendUpdate maps pushes onto the range 0.5
		// to 1.
		inputDefinition.defaultUIValue = 0.5f;
		inputDefinition.lastUIValue = 0.5f;
		inputDefinition.uiValue = 0.5f;
	}
	
	/// <summary>
	/// Moves the joystick to its origin and resets its input.
	/// </summary>
	public void resetThumbstick()
	{
		target.localPosition = Vector3.zero;
		axes = Vector2.zero;		
		// Before init the input definitions are not linked, so only the visual position is reset.
		if (initialized)
			sendUpdate(false, false, axes);
	}

	/// <summary>
	/// Updates the linked input definitions from the given axes.
	/// </summary>
	public void sendUpdate(bool pressed, bool clicked, Vector2 vec)
	{
		// Each axis is handled independently: past the dead zone the pushed side scales from its
		// default up to 1 while the opposite side is held at 0.5. With deadZoneValue 0.6 and
		// thresholdMaxInput 0.8, x = -0.7 gives InverseLerp 0.5 and a left value of 0.75; anything
		// from -0.8 outward clamps to 1.
		if(vec.x < -deadZoneValue)
		{
			if(inputDefinitionLeft != null)
			{
				inputDefinitionLeft.lastUIValue = inputDefinitionLeft.uiValue;
				inputDefinitionLeft.uiValue = Mathf.Lerp(inputDefinitionLeft.defaultUIValue, 1.0f, Mathf.InverseLerp(deadZoneValue, thresholdMaxInput, -vec.x));
			}
			
			if(inputDefinitionRight != null)
			{
				inputDefinitionRight.lastUIValue = inputDefinitionRight.uiValue;
				inputDefinitionRight.uiValue = 0.5f;
			}
		}
		else if(vec.x > deadZoneValue)
		{
			if(inputDefinitionLeft != null)
			{
				inputDefinitionLeft.lastUIValue = inputDefinitionLeft.uiValue;
				inputDefinitionLeft.uiValue = 0.5f;
			}
			
			if(inputDefinitionRight != null)
			{
				inputDefinitionRight.lastUIValue = inputDefinitionRight.uiValue;
				inputDefinitionRight.uiValue = Mathf.Lerp(inputDefinitionRight.defaultUIValue, 1.0f, Mathf.InverseLerp(deadZoneValue, thresholdMaxInput, vec.x));
			}
		}
		else
		{
			if(inputDefinitionLeft != null)
			{
				inputDefinitionLeft.lastUIValue = inputDefinitionLeft.uiValue;
				inputDefinitionLeft.uiValue = 0.5f;
			}
			
			if(inputDefinitionRight != null)
			{
				inputDefinitionRight.lastUIValue = inputDefinitionRight.uiValue;
				inputDefinitionRight.uiValue = 0.5f;
			}
		}
				
		if(vec.y < -deadZoneValue)
		{
			if(inputDefinitionDown != null)
			{
				inputDefinitionDown.lastUIValue = inputDefinitionDown.uiValue;
				inputDefinitionDown.uiValue = Mathf.Lerp(inputDefinitionDown.defaultUIValue, 1.0f, Mathf.InverseLerp(deadZoneValue, thresholdMaxInput, -vec.y));
			}
			
			if(inputDefinitionUp != null)
			{
				inputDefinitionUp.lastUIValue = inputDefinitionUp.uiValue;
				inputDefinitionUp.uiValue = 0.5f;
			}
		}
		else if(vec.y > deadZoneValue)
		{
			if(inputDefinitionDown != null)
			{
				inputDefinitionDown.lastUIValue = inputDefinitionDown.uiValue;
				inputDefinitionDown.uiValue = 0.5f;
			}
			
			if(inputDefinitionUp != null)
			{
				inputDefinitionUp.lastUIValue = inputDefinitionUp.uiValue;
				inputDefinitionUp.uiValue = Mathf.Lerp(inputDefinitionUp.defaultUIValue, 1.0f, Mathf.InverseLerp(deadZoneValue, thresholdMaxInput, vec.y));
			}
		}
		else
		{
			if(inputDefinitionDown != null)
			{
				inputDefinitionDown.lastUIValue = inputDefinitionDown.uiValue;
				inputDefinitionDown.uiValue = 0.5f;
			}
			
			if(inputDefinitionUp != null)
			{
				inputDefinitionUp.lastUIValue = inputDefinitionUp.uiValue;
				inputDefinitionUp.uiValue = 0.5f;
			}
		}
	}

	public void OnPress (bool pressed)
	{
	    if (enabled && NGUITools.GetActive(gameObject) && target != null)
		{
	        if (pressed)
			{
				circleBackground.alpha = 1.0f;
				if(!WbSystemSettings.wbPlatform.isPhone && iconGroup != null)
					iconGroup.SetActive(true);
	 
	            wasDragged = false;
	            Transform trans = UICamera.currentCamera.transform;
			    // The drag plane faces the UI camera through the hit point, so later drags can be
			    // projected back onto the stick's plane.
			    mPlane = new Plane(trans.rotation * Vector3.back, UICamera.lastHit.point);
			    initialPoint = UICamera.currentTouch.pos;
			    Vector3 thumbstickScreenPoint = UICamera.currentCamera.WorldToScreenPoint(target.position);
			    thumbstickPoint.x = thumbstickScreenPoint.x;
			    thumbstickPoint.y = thumbstickScreenPoint.y;
				// Keeping the offset between finger and knob stops the knob jumping under the
				// finger when the drag starts off-centre.
				fingerOffset = thumbstickPoint - initialPoint;
				
				sendUpdate(true, false, axes);
	        }
			else
			{
				// The finger has been lifted off the thumbstick.
					
				if(!WbSystemSettings.wbPlatform.isPhone)
				{
					if(iconGroup != null)
						iconGroup.SetActive(false);
				}
				// A released stick is dimmed to quarter opacity; pressing restores it to full.
				circleBackground.alpha = 0.25f;
					
				// With returnToCenter off the axes keep their last value, so the linked inputs
				// stay held after release.
				if (returnToCenter)
				{
	                target.localPosition = Vector3.zero;
					axes = Vector2.zero;
				}
					
				sendUpdate(false, false, axes);
	        }
	    }
	}


	/// <summary>
	/// Thumbstick going up when you click it - silly but necessary
	/// </summary>
	public void OnClick()
	{
	    // Only a tap without movement reports a click.
	    if (!wasDragged)
			sendUpdate(false, true, axes);
	}


	/// <summary>
	/// If the joystick has been dragged.
	/// </summary>
	public void OnDrag (Vector2 delta)
	{
	    if (enabled && NGUITools.GetActive(gameObject) && target != null)
		{
	        wasDragged = true;
			// Drag movement decides whether the release still counts as a click.
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

			Ray mRay = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos + fingerOffset);
			float dist = 0f;

			if (mPlane.Raycast(mRay, out dist))
			{
				Vector3 pos = mRay.GetPoint(dist);
				pos = transform.InverseTransformPoint(pos);
				pos.z = 0f;
		
				dist = Vector3.Distance(pos, Vector3.zero);
		
				// Clamping to the radius keeps both axes within -1 to 1; e.g. with radius 64 a
				// point at (128, 0) becomes (64, 0) and axes (1, 0).
				if (dist > radius)
				{
					pos = pos.normalized * radius;
				}

				target.localPosition = pos;
				axes.x = target.localPosition.x / radius;
				axes.y = target.localPosition.y / radius;
				
				sendUpdate(false, false, axes);
			}
	    }
	}

	
	/// <summary>
	/// Disabling mid-drag would otherwise leave inputs stuck at their last pushed value.
	/// </summary>
	public void OnDisable()
	{
		if(initialized)
			resetThumbstick();
	}
}
