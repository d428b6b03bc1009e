/*
 * Mission step that highlights up to five GUI buttons, shows an explanation window next to them,
 * and counts as done once the player dismisses it. initAction raises the buttons to depth z, opens
 * the window through WbDialogueManager and arms one completion path: the close button's
 * popUpClosed event, a click caught by WbActionButtonExplanationHelper, a screenEnabled event or a
 * named event. Each handler puts the buttons back through setButton and sets popUpClosed. doAction
 * reports that flag, or waitFinished when waitTime is positive, which Update sets after the delay.
 * endAction removes the subscriptions, the helper and any button copy.
 */
using UnityEngine;
using System.Xml.Serialization;

public class WbActionButtonExplanation : WbMissionAction
{
	/// <summary>
	/// Key passed to WbConditionGUIHelper.getButton. Only this button gets the collider, helper and
	/// copy handling; idB to idE are only raised and lowered along with it.
	/// </summary>
	public string id = string.Empty;
	public string idB = string.Empty;
	public string idC = string.Empty;
	public string idD = string.Empty;
	public string idE = string.Empty;
	public string title = string.Empty;
	public string text = string.Empty;
	public bool showCloseButton = false;
	public bool pauseGame = false;
	public bool buttonActivated = false;
	public bool colliderActivated = false;
	public bool flipHape = false;
	public bool updateScreen = false;
	/// <summary>
	/// Seconds to wait after dismissal before doAction reports done. At zero the window is closed
	/// at once; otherwise it is hidden, and endAction closes it.
	/// </summary>
	public float waitTime = 0.0f;
	public bool waitOnScreenOpend = false;
	public bool registerButton = true;
	/// <summary>
	/// Local depth the raised buttons are moved to; setButton puts them back at world depth 0.
	/// </summary>
	public int z = -18;
	public float alpha = 0.8f;
	public int offsetX = 0;
	public int offsetY = 0;
	public WbScreenType screenType = WbScreenType.Unknown;
	public string eventName = string.Empty;

	private bool popUpClosed = false;
	private bool colliderWasEnabled = false;
	private bool buttonWasEnabled = false;
	private GameObject newButton;
	private GameObject originalButton;
	private UIButton uinewButton;

	private float time = 0.0f;
	private bool waitFinished = false;

	/// <summary>
	/// Foreground alpha that setButton saves when a slider is raised. One field serves all five
	/// ids, so the value restored is the one saved last.
	/// </summary>
	private float sliderAlpha = 0.0f;

	public override void initAction()
	{
		if(id != string.Empty)
		{
			// Events drive completion in these modes, so no click helper is attached and endAction
			// won't look for one.
			if(this.waitOnScreenOpend || this.eventName != string.Empty)
			{
				this.registerButton = false;
			}

			GameObject button = WbConditionGUIHelper.getButton(id);
			// Returning here also skips the reset of time and waitFinished at the end of the
			// method.
			if(button == null)
			{
				Debug.Log("WbActionButtonExplanation: No Button found.");
				return;
			}

			UIButton buttonDummy = button.GetComponent<UIButton>();

			// Remembered so that endAction reactivates the original only if it was visible before.
			if(button.activeInHierarchy)
			{
				this.buttonWasEnabled = true;
			}

			if(showCloseButton)
			{
				if(buttonActivated)
				{
					// A copy is shown in front at depth z while the real button is deactivated, so
					// the original's state stays untouched; endAction destroys the copy and shows the
					// real button again if it was active.
					newButton = Instantiate(button, button.transform.position, button.transform.rotation) as GameObject;

					newButton.SetActive(true);
					newButton.transform.parent = button.transform.parent;

					newButton.transform.localPosition = button.transform.localPosition;
					newButton.transform.localScale = button.transform.localScale;

					newButton.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y, z);
					
					// The copy is only for display, so its colliders are switched off: the root
					// collider if there is one, otherwise every child collider.
					if(newButton.collider != null)
					{
						newButton.collider.enabled = false;
					}
					else
					{
						Collider[] colliders = newButton.GetComponentsInChildren<Collider>();
						foreach(Collider child in colliders)
						{
							child.enabled = false;
						}
					}

					uinewButton = newButton.GetComponent<UIButton>();
					// All tint states are set to white so the copy shows in its normal colour
					// rather than a hover or disabled tint.
					if(uinewButton != null)
					{
						uinewButton.defaultColor = Color.white;
						uinewButton.disabledColor = Color.white;
						uinewButton.hover = Color.white;
						uinewButton.pressed = Color.white;
						uinewButton.UpdateColor(true, true);
						uinewButton.tweenTarget.GetComponent<UISprite>().color = Color.white;
					}
					originalButton = button;
					button.SetActive(false);
				}
				else
				{
					// The buttons are raised with their colliders off, so the highlighted buttons
					// cannot be used while the window waits for its close button.
					setButton(id, true, true, false);
					setButton(idB, true, true, false);
					setButton(idC, true, true, false);
					setButton(idD, true, true, false);
					setButton(idE, true, true, false);
				}

				WbDialogueManager.showExplanationWindow(title, text, true, alpha, flipHape, showCloseButton, offsetX, offsetY);

				WbEventManager.subscribeEvent("popUpClosed", this.closeButtonPressed);
			}
			else
			{
				// Here the buttons are raised with their colliders left as they are; the main
				// button's collider is then switched on so it can be clicked.
				setButton(id, true, false);
				setButton(idB, true, false);
				setButton(idC, true, false);
				setButton(idD, true, false);
				setButton(idE, true, false);
				
				button.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y, z);

				WbDialogueManager.showExplanationWindow(title, text, false, alpha, flipHape, pauseGame, offsetX, offsetY);

				if(button.collider != null)
				{
					button.collider.enabled = true;
				}

				// Exactly one completion path is armed, checked in this order; endAction
				// unsubscribes in the same order.
				if(registerButton)
				{
					WbActionButtonExplanationHelper helper = button.AddComponent<WbActionButtonExplanationHelper>();
					helper.action = this;
				}
				else if(waitOnScreenOpend)
				{
					WbEventManager.subscribeEvent("screenEnabled", this.eventHappend);
				}
				else if(eventName != string.Empty)
				{
					WbEventManager.subscribeEvent(eventName, this.eventHappend);
				}
				else
				{
					WbEventManager.subscribeEvent("popUpClosed", this.closeButtonPressed);
				}
			}
		}
		else
		{
			Debug.Log("WbActionButtonExplanation: No Id defined.");
		}
		time = 0.0f;
		waitFinished = false; 
	}

	private void Update()
	{
		// Nothing happens until the window is dismissed. After that, time grows by
		// WbAdministration.deltaTime until it reaches waitTime; e.g. waitTime 2 with 0.5 per frame
		// sets waitFinished on the fifth frame.
		if(popUpClosed)
		{
			if(waitTime > 0.0f)
			{
				if(time >= waitTime)
				{
					waitFinished = true;
				}
				else
				{
					time += WbAdministration.deltaTime;
				}
			}

			// While the action is still Started, it also ticks its sub-mission and starts the
			// mission's next one once the sub-mission is Done.
			if(state == WbMissionActionState.Started)
			{
				subMission.updateSubMission();

				if(subMission.state == WbMissionState.Done)
				{
					mission.startNextSubmission();
				}
			}
		}
	}
	
	/// <summary>
	/// Moves one button forward (toFront) or back, optionally sets its colliders, and refreshes its
	/// colour. An empty id is ignored and an unknown one is logged.
	/// </summary>
	void setButton(string id, bool toFront = true, bool setCollider = false, bool colliderEnabled = true)
	{
		if(id != string.Empty)
		{
			GameObject button = WbConditionGUIHelper.getButton(id);

			if(button == null)
			{
				Debug.Log("WbActionButtonExplanation: Button '" + id + "' not found.");
				return;
			}

			// For sliders, the foreground sprite is forced opaque while raised, and its old alpha
			// is kept in sliderAlpha.
			if(toFront)
			{
				button.transform.localPosition = new Vector3(button.transform.localPosition.x, button.transform.localPosition.y, z);
				UISlider dummySlider = button.GetComponent<UISlider>();
				if(dummySlider != null && dummySlider.foreground != null && dummySlider.foreground.GetComponent<UISprite>() != null)
				{
					this.sliderAlpha = dummySlider.foreground.GetComponent<UISprite>().alpha;
					dummySlider.foreground.GetComponent<UISprite>().alpha = 1.0f;
				}
			}
			else
			{
				// Lowering resets world z to 0. The saved slider alpha is restored only if it is
				// above zero.
				button.transform.position = new Vector3(button.transform.position.x, button.transform.position.y, 0.0f);
				UISlider dummySlider = button.GetComponent<UISlider>();
				if(dummySlider != null && dummySlider.foreground != null && dummySlider.foreground.GetComponent<UISprite>() != null)
				{
					if(this.sliderAlpha > 0.0f)
					{
						dummySlider.foreground.GetComponent<UISprite>().alpha = this.sliderAlpha;
					}
				}
			}
			
			if(setCollider)
			{
				// WbUIButton handles its own enabling; other buttons get their root collider and
				// all child colliders set directly.
				WbUIButton buttonScript = button.GetComponent<WbUIButton>();
				if(buttonScript != null)
				{
					buttonScript.enableButton(colliderEnabled, false);
				}
				else
				{
					if(button.collider != null)
					{
						button.collider.enabled = colliderEnabled;
					}

					Collider[] colliders = button.gameObject.GetComponentsInChildren<Collider>();

					foreach(Collider child in colliders)
					{
						child.enabled = colliderEnabled;
					}
				}
			}

			UIButton buttonScri = button.GetComponent<UIButton>();
			if(buttonScri != null)
			{
				buttonScri.UpdateColor(true, true);
			}
		}
	}

	/// <summary>
	/// Restores every button with colliders on, so the buttons come back even if no dismissal
	/// handler ran.
	/// </summary>
	public override void onEndSubMission()
	{
		setButton(id, false, true, true);
		setButton(idB, false, true, true);
		setButton(idC, false, true, true);
		setButton(idD, false, true, true);
		setButton(idE, false, true, true);
		
		if(updateScreen)
		{
			WbUITabletController.updateActiveScreen();
		}
	}

	public override bool doAction()
	{
		if(waitTime > 0.0f)
		{
			return waitFinished;
		}

		return popUpClosed;
	}

	/// <summary>
	/// Handler for screenEnabled or the named event. In screen mode, an event for another
	/// screenType is ignored, while an event carrying no screenType passes.
	/// </summary>
	public void eventHappend(WbEventParameter parameter)
	{
		if(waitOnScreenOpend)
		{
			if(parameter.hasValue("screenType"))
			{
				WbScreenType screen = parameter.getValue<WbScreenType>("screenType");
				if(screenType != screen)
				{
					return;
				}
			}
		}

		GameObject button = WbConditionGUIHelper.getButton(id);
		
		if(!buttonActivated)
		{
			if(button.collider != null)
			{
				button.collider.enabled = colliderWasEnabled;
			}
		}

		button.transform.position = new Vector3(button.transform.position.x, button.transform.position.y, 0.0f);
		
		setButton(id, false, true, true);
		setButton(idB, false, true, true);
		setButton(idC, false, true, true);
		setButton(idD, false, true, true);
		setButton(idE, false, true, true);
		popUpClosed = true;
		// With no delay the window closes now; otherwise it is only hidden, and endAction closes
		// it.
		if(waitTime == 0.0f)
		{
			WbDialogueManager.closeExplanationWindow(true);
		}
		else
		{
			WbDialogueManager.hideExplanationWindow(true);
		}

		if(updateScreen)
		{
			WbUITabletController.updateActiveScreen();
		}
	}

	/// <summary>
	/// Handler for popUpClosed. It restores the buttons and marks dismissal without touching the
	/// window.
	/// </summary>
	public void closeButtonPressed(WbEventParameter parameter)
	{
		GameObject button = WbConditionGUIHelper.getButton(id);
		if(!buttonActivated)
		{
			if(button.collider != null)
			{
				button.collider.enabled = colliderWasEnabled;
			}
		}

		button.transform.position = new Vector3(button.transform.position.x, button.transform.position.y, 0.0f);
		
		setButton(id, false, true, true);
		setButton(idB, false, true, true);
		setButton(idC, false, true, true);
		setButton(idD, false, true, true);
		setButton(idE, false, true, true);

		popUpClosed = true;
	}

	public void buttonPressed(GameObject go)
	{
		// The guard makes repeated clicks act only once.
		if(!popUpClosed)
		{
			GameObject button = WbConditionGUIHelper.getButton(id);

			popUpClosed = true;

			button.transform.position = new Vector3(button.transform.position.x, button.transform.position.y, 0.0f);
			
			setButton(id, false, true, true);
			setButton(idB, false, true, true);
			setButton(idC, false, true, true);
			setButton(idD, false, true, true);
			setButton(idE, false, true, true);
			if(waitTime == 0.0f)
			{
				WbDialogueManager.closeExplanationWindow(true);
			}
			else
			{
				WbDialogueManager.hideExplanationWindow(true);
			}

			if(updateScreen)
			{
				WbUITabletController.updateActiveScreen();
			}
		}
	}
	
	public override void endAction()
	{
		if(showCloseButton)
		{
			WbEventManager.unsubscribeEvent("popUpClosed", null);
		}

		setButton(id, false, true, true);
		setButton(idB, false, true, true);
		setButton(idC, false, true, true);
		setButton(idD, false, true, true);
		setButton(idE, false, true, true);

		if(waitTime > 0.0f)
		{
			WbDialogueManager.closeExplanationWindow(true);
		}

		// Undoes whichever completion path initAction armed, using the same order of checks.
		if(registerButton)
		{
			GameObject button = WbConditionGUIHelper.getButton(id);
			
			WbActionButtonExplanationHelper helper = button.GetComponent<WbActionButtonExplanationHelper>();
			if(helper != null)
			{
				Destroy(helper);
			}
		}
		else if(waitOnScreenOpend)
		{
			WbEventManager.unsubscribeEvent("screenEnabled", this.eventHappend);
		}
		else if(eventName != string.Empty)
		{
			WbEventManager.unsubscribeEvent(eventName, this.eventHappend);
		}
		else
		{
			WbEventManager.unsubscribeEvent("popUpClosed", this.closeButtonPressed);
		}

		// Removes the display copy, and shows the real button again only if it was active when the
		// action began.
		if(buttonActivated)
		{
			Destroy(newButton);
			if(originalButton != null && buttonWasEnabled)
			{
				originalButton.SetActive(true);
			}
		}
	}

	public override void onStore()
	{
		addParameter("state", state);
	}

	public override void onRestore()
	{
		// Only the state is stored, so a restored Started action reruns initAction to rebuild the
		// highlight and its subscriptions.
		state = getParameter<WbMissionActionState>("state");
		if(state == WbMissionActionState.Started)
		{
			initAction();
		}
	}
}
