using UnityEngine;
using System;

/// <summary>
/// Start screen that shows three profile slots, lets the player create or delete a profile and
/// hands the chosen slot to WbAdministration for loading.
/// </summary>
public class WbUIStartScreen : MonoBehaviour
{
	public GameObject spriteLogoDE;
	public GameObject spriteLogoEN;
	
	public GameObject anchorGooglePlus;
	public UIButton buttonGooglePlus;
	
	public GameObject profileSelectionGroup;
	public UIButton buttonProfile0;
	public WbUILabel labelProfile0;
	public UIButton buttonProfile1;
	public WbUILabel labelProfile1;
	public UIButton buttonProfile2;
	public WbUILabel labelProfile2;
	
	public UIButton buttonDeleteProfile0;
	public UIButton buttonDeleteProfile1;
	public UIButton buttonDeleteProfile2;
	
	public GameObject profileInputGroup;
	public UIButton buttonAcceptInput;
	public UIButton buttonCancelInput;
	public WbUILabel labelEnterProfileName;
	public UIInput inputProfileName;
	
	public GameObject logoGroup;
	
	/// <summary>
	/// The sprite that indicates the light version if active.
	/// </summary>
	public GameObject lightVersionBar;
	
	public GameObject loadingIndicator;
	public Transform loadingSpinner;
	
	public UISprite spriteSeperator;
	public UISprite spriteBackground;
	
	public AnimationCurve aniCurve;
	
	public float loadingSpinnerRotationSpeed = 2F;
	public float aniSpeedFactor = 2F;
	
	/// <summary>
	/// Variable to control the background fill amount of all gui elements.
	/// </summary>
	private float aniValue = 1F;
	
	/// <summary>
	/// Disables background animations on phone, since they are too big for
	/// that resolution and create rendering artefacts.
	/// </summary>
	private bool animateBackground = true;
	
	/// <summary>
	/// Whether a profile has been chosen.
	/// </summary>
	private bool profileSelected = false;
	
	/// <summary>
	/// The profile slot to load. This will be processed in the update() method.
	/// </summary>
	private int profileSlotToLoad = -1;
	
	/// <summary>
	/// Whether the selected profile is waiting to be loaded in the update() method.
	/// </summary>
	private bool readyToLoadProfile = false;
	
	/// <summary>
	/// The slot a new profile is entered for.
	/// </summary>
	private int selectedSlot = -1;
	
	/// <summary>
	/// The slot whose profile is about to be deleted.
	/// </summary>
	private int deleteProfileSlot = -1;
	
	/// <summary>
	/// Whether the loading of the start screen is complete.
	/// </summary>
	private bool loadingComplete = false;
	
	/// <summary>
	/// Whether the profile selection will be shown or not. The idea is
	/// to first show the WbActivityIndicator on the screen before gui elements.
	/// This variable indicates whether we already showed it.
	/// </summary>
	private bool showingProfiles = false;
	
	/// <summary>
	/// Whether this object has been initialized.
	/// </summary>
	private bool initialized = false;
	
	public void Update()
	{
		// Does nothing before init has run, and stops for good once the game has been started.
		if (!initialized || loadingComplete)
			return;
		
		//hide google plus if already signed in
		if (GPGSUnityPlugin.IsSignedIn())
			anchorGooglePlus.SetActive(false);
		
		// Checked before readyToLoadProfile, so a finished load always starts the game before any
		// other branch runs.
		if (WbAdministration.profileLoaded)
		{
			//start game
			loadingComplete = true;
			startGame();
		}
		else if (readyToLoadProfile)
		{
			//load the selected profile
			readyToLoadProfile = false;
			// The flag is cleared before calling, so the load is requested only once per
			// selection.
			WbAdministration.loadProfileData(profileSlotToLoad);
		}
		else if (WbAdministration.sceneLoaded)
		{
			//exit on back-button
			if (Input.GetKeyDown(KeyCode.Escape))
				Application.Quit();
			
			//show profiles after activity indicator has started
			if (!showingProfiles && !profileSelected)
			{
				// Profiles are shown only after the scene has loaded and just once; aniValue is
				// reset to 0 so the background animation plays from the start.
				Handheld.StopActivityIndicator();
				
				showProfileButtons();
				showingProfiles = true;
				
				aniValue = 0F;
			}
			
			//do background animation
			if (showingProfiles && animateBackground && aniValue <= 1.2F)
			{
				spriteBackground.fillAmount = aniCurve.Evaluate(aniValue);
				
				// The separator widens from 870 to 1440 as aniValue goes from 0 to 1, for example
				// 1155 at 0.5.
				float scale = Mathf.Lerp(870F, 1440F, aniValue);
				spriteSeperator.transform.localScale = new Vector2(scale, spriteSeperator.transform.localScale.y);
				
				// Frames longer than 0.15 s are skipped rather than advanced, so a hitch during
				// loading does not jump the animation forward.
				if (WbAdministration.deltaTime < 0.15F)
					aniValue += WbAdministration.deltaTime * aniSpeedFactor;
			}
		}
	}
	
	public void init()
	{
		//set light version bar
		lightVersionBar.SetActive(WbAdministration.isFullversion ? false : true);
		
		//set logo
		if (WbSystemSettings.systemLanguage == SystemLanguage.German)
			spriteLogoDE.SetActive(true);
		else
			spriteLogoEN.SetActive(true);
		
		//scale custom elements on phone
		if (WbSystemSettings.wbPlatform.isPhone)
		{
			// All three groups are scaled by the same 1.2 factor on phones.
			transform.localScale = new Vector3(1.2F, 1.2F, 1.2F);
			profileSelectionGroup.transform.localScale = new Vector3(1.2F, 1.2F, 1.2F);
			profileInputGroup.transform.localScale = new Vector3(1.2F, 1.2F, 1.2F);
			
			spriteSeperator.transform.localPosition = new Vector3(0, -196, 0);
			logoGroup.transform.localPosition = new Vector3(0, 52, 0);
			
			labelEnterProfileName.setColor(Color.white);
			
			//disable camera
			WbCameraManager.instance.activeCamera.camera.enabled = false;
			
			//disable backgorund animation
			animateBackground = false;
		}
		
		//hide elements
		profileInputGroup.SetActive(false);
		profileSelectionGroup.SetActive(false);

		// Call StartPlay early to get invitations handled early.
		GPGSUnityPlugin.StartPlay(true);
		GPGSUnityPlugin.StartConnections();
		
		//if there is a google play account, enable buttons and text
		if (!GPGSUnityPlugin.IsSignedIn())
		{
			anchorGooglePlus.SetActive(true);
			UIEventListener.Get(buttonGooglePlus.gameObject).onClick += onGooglePlusClicked;
		}
		else
		{
			anchorGooglePlus.SetActive(false);
		}
		
		UIEventListener.Get(buttonProfile0.gameObject).onClick += onProfile0Select;
		UIEventListener.Get(buttonProfile1.gameObject).onClick += onProfile1Select;
		UIEventListener.Get(buttonProfile2.gameObject).onClick += onProfile2Select;
		
		UIEventListener.Get(buttonDeleteProfile0.gameObject).onClick += onProfile0Delete;
		UIEventListener.Get(buttonDeleteProfile1.gameObject).onClick += onProfile1Delete;
		UIEventListener.Get(buttonDeleteProfile2.gameObject).onClick += onProfile2Delete;
		
		UIEventListener.Get(buttonAcceptInput.gameObject).onClick += onInputAccept;
		UIEventListener.Get(buttonCancelInput.gameObject).onClick += onInputCancel;
		
		initialized = true;
	}
	
	/// <summary>
	/// Shows the profile buttons, all text and resets the profile input.
	/// </summary>
	public void showProfileButtons()
	{
		//profile 0 button text
		WbProfile profile = WbProfileManager.getProfile(0);
		if (profile != null)
		{
			this.labelProfile0.setText(profile.getProfileName());
			this.buttonDeleteProfile0.gameObject.SetActive(true);
		}
		else
		{
			this.labelProfile0.setText(WbTextManager.getText("newProfile"));
			this.buttonDeleteProfile0.gameObject.SetActive(false);
		}
		
		//profile 1 button text
		profile = WbProfileManager.getProfile(1);
		if (profile != null)
		{
			this.labelProfile1.setText(profile.getProfileName());
			this.buttonDeleteProfile1.gameObject.SetActive(true);
		}
		else
		{
			this.labelProfile1.setText(WbTextManager.getText("newProfile"));
			this.buttonDeleteProfile1.gameObject.SetActive(false);
		}
		
		//profile 2 button text
		profile = WbProfileManager.getProfile(2);
		if (profile != null)
		{
			this.labelProfile2.setText(profile.getProfileName());
			this.buttonDeleteProfile2.gameObject.SetActive(true);
		}
		else
		{
			this.labelProfile2.setText(WbTextManager.getText("newProfile"));
			this.buttonDeleteProfile2.gameObject.SetActive(false);
		}
		
		//stop loading spinner & show
		WbActivityIndicator.StopActivityIndicator();
		profileSelectionGroup.SetActive(true);
	}

	public void setProfile(int profileSlot)
	{
		//show profile input, if there's no profile there
		if (WbProfileManager.getProfile(profileSlot) == null)
		{
			showProfileInput(profileSlot);
		}
		//start new game, if profile exists
		else
		{
			profileSelectionGroup.SetActive(false);
			
			//start loading spinner
			WbActivityIndicator.StartActivityIndicator(false);
			
			// Only flags are set here; the load itself happens in a later Update.
			profileSelected = true;
			profileSlotToLoad = profileSlot;
			readyToLoadProfile = true;
		}
	}
	
	/// <summary>
	/// Show the profile input field to enter a name
	/// for the new profile.
	/// </summary>
	public void showProfileInput(int profileSlot)
	{
		this.selectedSlot = profileSlot;
		
		profileSelectionGroup.SetActive(false);
		profileInputGroup.SetActive(true);
		
		// Gives focus to the name field so typing can begin at once.
		inputProfileName.selected = true;
	}
	
	/// <summary>
	/// Closes the profile input field.
	/// </summary>
	public void closeProfileInput()
	{
		//clear input text
		inputProfileName.text = string.Empty;
		
		//hide elements
		profileInputGroup.SetActive(false);
		showProfileButtons();
	}
	
	/// <summary>
	/// Starts the game.
	/// </summary>
	public void startGame()
	{
		WbAdministration.startGame();
	}
	
	/// <summary>
	/// Deletes the profile in the slot chosen for deletion.
	/// </summary>
	private void deleteProfile()
	{
		//delete profile, show buttons
		WbProfileManager.deleteProfile(deleteProfileSlot);
		
		// Reset to -1 after deletion so a later confirmation cannot act on a stale slot.
		deleteProfileSlot = -1;

		showProfileButtons();
	}
	
	private void cancelDeleteProfile()
	{
		deleteProfileSlot = -1;
	}
	
	#region GUI_EVENTS
	/// <summary>
	/// Handles use of first profile slot.
	/// </summary>
	public void onProfile0Select(GameObject go)
	{
		setProfile(0);
		
		//report event
		WbFlurryManager.reportEvent("profile", WbFlurryManager.createParameters(
			"slot", "0"));
	}
	
	/// <summary>
	/// Handles use of second profile slot.
	/// </summary>
	public void onProfile1Select(GameObject go)
	{
		setProfile(1);
		
		//report event
		WbFlurryManager.reportEvent("profile", WbFlurryManager.createParameters(
			"slot", "1"));
	}
	
	/// <summary>
	/// Handles use of third profile slot.
	/// </summary>
	public void onProfile2Select(GameObject go)
	{
		setProfile(2);
		
		//report event
		WbFlurryManager.reportEvent("profile", WbFlurryManager.createParameters(
			"slot", "2"));
	}
	
	/// <summary>
	/// The slot is stored in a field because the confirm callbacks take no arguments; whichever
	/// delete button was pressed last decides which slot gets deleted.
	/// </summary>
	public void onProfile0Delete(GameObject go)
	{
		deleteProfileSlot = 0;
		WbDialogueManager.showConfirmWindow("resetProfile", "resetProfileConfirmText",
			deleteProfile, cancelDeleteProfile);
	}
	
	public void onProfile1Delete(GameObject go)
	{
		deleteProfileSlot = 1;
		WbDialogueManager.showConfirmWindow("resetProfile", "resetProfileConfirmText",
			deleteProfile, cancelDeleteProfile);
	}
	
	public void onProfile2Delete(GameObject go)
	{
		deleteProfileSlot = 2;
		WbDialogueManager.showConfirmWindow("resetProfile", "resetProfileConfirmText",
			deleteProfile, cancelDeleteProfile);
	}
	
	public void onInputAccept(GameObject go)
	{
		// Names that are empty or only whitespace are ignored and the input stays open. The
		// trimmed name is what gets stored.
		if (!inputProfileName.text.Trim().Equals(string.Empty))
		{
			//create new profile
			WbProfileManager.setProfile(selectedSlot, WbProfileManager.createProfile(selectedSlot, inputProfileName.text.Trim()));
			closeProfileInput();
		}
	}
	
	public void onInputCancel(GameObject go)
	{
		closeProfileInput();
	}
	
	public void onGooglePlusClicked(GameObject go)
	{
		GPGSUnityPlugin.BeginUserInitiatedSignIn();
	}
	#endregion
}
