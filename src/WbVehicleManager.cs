/*
 * Keeps static registries of vehicles and trailers keyed by ID, plus lists of purchased IDs. init
 * fills the registries from the inspector arrays. Unlocked entries are instantiated, parented here
 * and registered for saving; locked ones keep the prefab reference until a purchase replaces it
 * through initNewVehicle or initNewTrailer. The manager switches the active vehicle and moves
 * vehicles or trailers to map markers, often through a loading screen callback that reads state
 * stored in fields beforehand. onStore and onRestore persist one bool per ID and the current
 * vehicle's ID. Static methods rely on the instance set in Awake.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WbVehicleManager : WbRestorableObject
{
	public static WbVehicleManager instance;
	
	/// <summary>
	/// Holds a live instance for unlocked IDs and the prefab itself for locked ones.
	/// </summary>
	public static Dictionary<string, WbVehicle> vehicleList;	
	public static List<string> purchasedVehicles;
	/// <summary>
	/// Holds separate instances flagged isLocked, created by initLockedVehicle and destroyed by
	/// removeLockedVehicle.
	/// </summary>
	public static Dictionary<string, WbVehicle> lockedVehicleList;
	
	public WbVehicle[] vehicles;
	
	public WbVehicle currentVehicle;
	
	public static Dictionary<string, WbTrailer> trailerList;	
	public static List<string> purchasedTrailers;
	
	public WbTrailer[] trailers;	
	
	/// <summary>
	/// When true, vehicles keep their instantiated transform instead of their start pose and are
	/// not registered as restorable; trailers are unaffected.
	/// </summary>
	public bool useTransformPositions;
	
	/// <summary>
	/// jumpLocation and jumpCosts are set by initJump or initJumpForVehicle and read later by
	/// jumpToMarker or setToMarker.
	/// </summary>
	private Transform jumpLocation; 
	private int jumpCosts;
	/// <summary>
	/// The value "default" means no saved vehicle; onRestore may overwrite it.
	/// </summary>
	private string storedVehicleId = "default";
	
	/// <summary>
	/// Set by initVehicleSwitch or setVehicle and cleared by switchVehicle once it is used.
	/// </summary>
	private WbVehicle nextVehicle;

	/// <summary>
	/// An empty string means no marker move is pending for setToMarker.
	/// </summary>
	private string vehicleSetToMarker = string.Empty;
	private bool vehicleSetToMarkerTrailer = false;
	
	#region Monobehaviour methods
	public void Awake ()
	{
		instance = this;
	}
	
	public void Update ()
	{
		if(WbAdministration.gameStarted)
		{
			processInputs();
		}
	}
	#endregion
	
	#region public methods
	/// <summary>
	/// The lists are recreated empty here. purchasedVehicles and storedVehicleId are filled only by
	/// onRestore and by the unlockedFromStart step below, so the loops see saved purchases only if
	/// onRestore has run after this reset.
	/// </summary>
	public void init ()
	{		
		vehicleList = new Dictionary<string, WbVehicle>();
		purchasedVehicles = new List<string>();
		
		lockedVehicleList = new Dictionary<string, WbVehicle>();
		
		trailerList = new Dictionary<string, WbTrailer>();	
		purchasedTrailers = new List<string>();
		
		registerObject();
		
		foreach (WbVehicle curVehicle in vehicles)
		{
			if (curVehicle != null)
			{
				// Skips with a warning both a repeated ID and the same vehicle object listed
				// twice.
				if (vehicleList.ContainsKey(curVehicle.vehicleID) || vehicleList.ContainsValue(curVehicle))
				{
					Debug.LogWarning("Couldn't add vehicle (" + curVehicle.vehicleID + ") to the vehicle list, vehicleID or vehicle exists already.");
					
					continue;
				}
				
				// Vehicles unlocked from the start are counted as purchased, so
				// getVehiclesAvailable leaves them out.
				if (purchasedVehicles.Contains(curVehicle.vehicleID) || curVehicle.unlockedFromStart)
				{
					if (curVehicle.unlockedFromStart && !purchasedVehicles.Contains(curVehicle.vehicleID))
					{
						purchasedVehicles.Add(curVehicle.vehicleID);						
					}
				
					WbVehicle newVehicle = Instantiate(curVehicle) as WbVehicle;
					vehicleList.Add(newVehicle.vehicleID, newVehicle);
					
					newVehicle.transform.parent = transform;
					newVehicle.transform.localScale = Vector3.one;
					
					if (!useTransformPositions)
					{					
						newVehicle.transform.position = newVehicle.startPosition;
						newVehicle.transform.rotation = Quaternion.Euler(newVehicle.startRotation);
					}
					
					newVehicle.addComponents(newVehicle.vehicleID, newVehicle.gameObject);
					newVehicle.initVehicle();
					
					// The restorable ID defaults to the vehicle ID, and registration happens after
					// initVehicle.
					if (!useTransformPositions)
					{			
						if (newVehicle.restorableObjectId == string.Empty)
						{
							newVehicle.restorableObjectId = newVehicle.vehicleID;
						}				
			
						newVehicle.registerObject();
					}
					
					// With no saved choice the first unlocked vehicle becomes current. Otherwise
					// the instance whose ID matches storedVehicleId wins; if none matches,
					// currentVehicle keeps its earlier value, which may be null.
					if (currentVehicle == null && storedVehicleId == "default")
					{
						currentVehicle = newVehicle;
					}
					else if (newVehicle.vehicleID == storedVehicleId)
					{
						currentVehicle = newVehicle;
					}
				}
				else
				{
					// Locked vehicles stay uninstantiated; the registry keeps the prefab.
					vehicleList.Add(curVehicle.vehicleID, curVehicle);
				}
			}
		}
	
		// Trailers follow the same rules as vehicles, except they always take their start pose and
		// are always registered as restorable.
		foreach (WbTrailer curTrailer in trailers)
		{
			if (curTrailer != null)
			{
				if (trailerList.ContainsKey(curTrailer.vehicleID) || trailerList.ContainsValue(curTrailer))
				{
					Debug.LogWarning("Couldn't add trailer (" + curTrailer.vehicleID + ") to the trailer list, ID or trailer exists already.");
					
					continue;
				}
				
				if (purchasedTrailers.Contains(curTrailer.vehicleID) || curTrailer.unlockedFromStart)
				{
					if (curTrailer.unlockedFromStart && !purchasedTrailers.Contains(curTrailer.vehicleID))
					{
						purchasedTrailers.Add(curTrailer.vehicleID);
					}
				
					WbTrailer newTrailer = Instantiate(curTrailer) as WbTrailer;
					trailerList.Add(newTrailer.vehicleID, newTrailer);
					
					newTrailer.transform.parent = transform;
					newTrailer.transform.localScale = Vector3.one;
					
					newTrailer.transform.position = newTrailer.startPosition;
					newTrailer.transform.rotation = Quaternion.Euler(newTrailer.startRotation);
					
					newTrailer.addComponents(newTrailer.vehicleID, newTrailer.gameObject);
					newTrailer.initTrailer();
					
					if (newTrailer.restorableObjectId == string.Empty)
					{
						newTrailer.restorableObjectId = newTrailer.vehicleID;
					}
					
					newTrailer.registerObject();
				}
				else
				{
					trailerList.Add(curTrailer.vehicleID, curTrailer);	
				}
			}
		}
	}
	#endregion
	
	#region private methods
	private void processInputs()
	{
		if (WbInputManager.getInputDown("switchVehicleMode"))
		{
			currentVehicle.switchVehicleMode();
		}
		
		if (WbInputManager.getInputDown("resetVehicle"))
		{
			WbFlurryManager.reportEvent("resetVehicle", WbFlurryManager.createParameters("vehicleId", currentVehicle.vehicleID, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
			
			// resetVehicle is handed to the loading screen as its callback; it resets the current
			// vehicle and then hides the screen again.
			WbLoadingScreen.showLoadingScreen(true, resetVehicle);
		}
	}
	
	public void resetVehicle ()
	{
		if (WbSystemSettings.wbPlatform.isMobile)
		{
			WbGUIManager.instance.resetMobileInput();
		}
		
		currentVehicle.resetVehicle();
		
		WbLoadingScreen.showLoadingScreen(false);
	}
	
	/// <summary>
	/// Refuses to switch while the current vehicle moves faster than VEHICLE_SWITCH_MIN_SPEED in
	/// either direction. vehicleID must be a key of vehicleList, because the indexer throws for
	/// unknown keys; the switch itself runs from the loading screen callback.
	/// </summary>
	public void initVehicleSwitch (string vehicleID)
	{
		if (Mathf.Abs(currentVehicle.getVehicleSpeed()) > WbVehicle.VEHICLE_SWITCH_MIN_SPEED)
		{		
			WbDialogueManager.showMessageWindow("tooFastToChangeVehicle", 4.0f, false, false, -15);
			
			return;
		}
		
		nextVehicle = vehicleList[vehicleID];
		
		WbLoadingScreen.showLoadingScreen(true, switchVehicleCallback);
	}
	
	/// <summary>
	/// Switches at once, with no speed check and no loading screen shown first.
	/// </summary>
	public void setVehicle (string vehicleID, bool hideLoadingScreen = true)
	{
		nextVehicle = vehicleList[vehicleID];
		
		switchVehicle(hideLoadingScreen);
	}
	
	public void switchVehicleCallback ()
	{
		switchVehicle();
	}
	
	/// <summary>
	/// The old vehicle is disabled before the new one is enabled. If the tablet is open it is shown
	/// again and the loading screen is left alone; otherwise the screen is hidden only when asked.
	/// The event fires in both cases.
	/// </summary>
	private void switchVehicle(bool hideLoadingScreen = true)
	{
		if (nextVehicle == null)
		{
			Debug.LogWarning("Couldn't switch vehicle, new vehicle not set");
			
			return;
		}
		
		if (currentVehicle != null)
		{
			currentVehicle.enableVehicle(false);
		}
		
		currentVehicle = nextVehicle;
		nextVehicle = null;
		
		if (WbSystemSettings.wbPlatform.isMobile)
		{
			WbGUIManager.instance.resetMobileInput();
		}
		
		currentVehicle.enableVehicle(true);
		
		if (WbGUIManager.instance.isTabletActive())
		{
			WbGUIManager.instance.showTablet(true);
		}
		else if (WbLoadingScreen.isActive() && hideLoadingScreen)
		{
			WbLoadingScreen.showLoadingScreen(false);
		}
		
		WbEventParameter parameter = new WbEventParameter();
		parameter.addParameter("vehicleId", currentVehicle.vehicleID);
		WbEventManager.fireEvent("vehicleEnter", parameter);
	}
	
	/// <summary>
	/// The trailer flag picks a jump location that fits the whole rig. The cost is fixed now and
	/// charged later in jumpToMarker. If a loading screen is already up the jump runs at once,
	/// otherwise it runs from the callback. The achievement counts as soon as a location is found.
	/// </summary>
	public void initJump (WbMapMarker mapMarker)
	{
		jumpLocation = mapMarker.getJumpLocation(currentVehicle.vehicleID, currentVehicle.trailer != null);
		
		if (jumpLocation == null)
		{
			WbDialogueManager.showPopupWindow("jumpAreaBlockedHead", "jumpAreaBlockedText", true); 
		}
		else
		{
			jumpCosts = mapMarker.freeOfCharge ? 0 : currentVehicle.getVehicleDeliveryCosts();
			
			if (WbLoadingScreen.isActive())
			{
				jumpToMarker();
			}
			else
			{
				WbLoadingScreen.showLoadingScreen(true, jumpToMarker);
			}
			
			WbAchievementManager.increaseAchievementQuantity("vehicleJump");
		}
	}
	
	/// <summary>
	/// Parented vehicles and connected trailers are never moved alone. The move is free, and a
	/// blocked marker falls back to the homebase.
	/// </summary>
	public void initJumpForVehicle (WbMapMarker mapMarker, string vehicleID, bool trailer = false)
	{
		if (!trailer && getVehicle(vehicleID).isParented)
		{
			return;
		}
		
		if (trailer && getTrailer(vehicleID).connectedVehicle != null)
		{
			return;
		}
		
		jumpLocation = mapMarker.getJumpLocation(vehicleID, trailer);

		if (jumpLocation != null)
		{
			vehicleSetToMarker = vehicleID;
			vehicleSetToMarkerTrailer = trailer;
			
			jumpCosts = 0;
			
			setToMarker();		
		}
		else 
		{ 
			resetToHomebase(vehicleID); 
		}
	}
	
	/// <summary>
	/// Only unlocked IDs are moved, to the marker named "homebase".
	/// </summary>
	public void resetToHomebase(string vehicleID, bool preventLoadingScreen = false)
	{
		if (isVehicleUnlocked(vehicleID))
		{
			setToLocation("homebase", vehicleID, preventLoadingScreen);
		}
	}
	
	public void setToLocation (string locationID, string vehicleID, bool preventLoadingScreen = false, bool setToHomebaseIfBlocked = false)
	{
		WbMapMarker mapMarker = WbMapManager.instance.getMapMarker(locationID);
		
		if (!mapMarker)
		{
			Debug.LogWarning("Warning couldn't reset Vehicle, MapMarker non-existant.");
		}
		else
		{
			// Only the current vehicle, when a loading screen is allowed, goes through initJump
			// and may be charged. Every other ID is moved at once for free, and an ID in neither
			// registry is left where it is.
			if (currentVehicle != null && currentVehicle.vehicleID.Equals(vehicleID) && !preventLoadingScreen)
			{
				initJump(mapMarker);
			}
			else
			{
				Transform location;
				
				if (vehicleList.ContainsKey(vehicleID))
				{
					if (getVehicle(vehicleID).isParented)
					{
						return;
					}
					
					location = mapMarker.getJumpLocation(vehicleID, getVehicle(vehicleID).trailer != null);
					
					if(location == null)
					{
						if (setToHomebaseIfBlocked)
						{
							resetToHomebase(vehicleID, preventLoadingScreen);
						}
						else
						{
							WbDialogueManager.showPopupWindow("jumpAreaBlockedHead", "jumpAreaBlockedText", true);
						}
					}
					else if (getVehicle(vehicleID).vehicleControl != null)
					{
						getVehicle(vehicleID).setVehicle(location.position, location.rotation, false);
					}
					else
					{
						// A vehicle without vehicleControl returns to its start pose instead of
						// the marker.
						getVehicle(vehicleID).setVehicle(getVehicle(vehicleID).startPosition, Quaternion.Euler(getVehicle(vehicleID).startRotation), false);
					}
				}
				else if (trailerList.ContainsKey(vehicleID))
				{
					if (getTrailer(vehicleID).connectedVehicle != null)
					{
						return;
					}
					
					location = mapMarker.getJumpLocation(vehicleID, true);
					
					if (location == null)
					{
						WbDialogueManager.showPopupWindow("jumpAreaBlockedHead", "jumpAreaBlockedText", true); 
					}
					else
					{
						getTrailer(vehicleID).setTrailer(location.position, location.rotation);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The charge is applied after the move, and jumpCosts is zeroed so a repeated call does not
	/// charge twice.
	/// </summary>
	public void jumpToMarker ()
	{
		if (WbSystemSettings.wbPlatform.isMobile)
		{
			WbGUIManager.instance.resetMobileInput();
		}
		
		currentVehicle.setVehicle(jumpLocation.position, jumpLocation.rotation, false);
		
		if (WbGUIManager.instance.isTabletActive())
		{
			WbGUIManager.instance.showTablet(true);
		}
		else if (WbLoadingScreen.isActive())
		{
			WbLoadingScreen.showLoadingScreen(false);
		}
		
		if (jumpCosts != 0)
		{
			WbPlayerManager.addPlayerMoney(-jumpCosts, true, "vehicleDelivery");
			jumpCosts = 0;
		}
	}
	
	/// <summary>
	/// Needs both a pending ID and a location; the pending state is cleared at the end, so each
	/// request moves at most once.
	/// </summary>
	public void setToMarker ()
	{
		if (vehicleSetToMarker == string.Empty)
		{
			return;
		}
		
		if (jumpLocation == null)
		{
			return;
		}
		
		if (WbSystemSettings.wbPlatform.isMobile)
		{
			WbGUIManager.instance.resetMobileInput();
		}
		
		if (!vehicleSetToMarkerTrailer)
		{
			getVehicle(vehicleSetToMarker).setVehicle(jumpLocation.position, jumpLocation.rotation, false);
		}
		else
		{
			getTrailer(vehicleSetToMarker).setTrailer(jumpLocation.position, jumpLocation.rotation);
		}
		
		if (WbLoadingScreen.isActive())
		{
			WbLoadingScreen.showLoadingScreen(false);
		}
		
		vehicleSetToMarker = string.Empty;
		vehicleSetToMarkerTrailer = false;
	}
	#endregion

	#region static methods
	/// <summary>
	/// Unknown IDs give null instead of throwing, unlike the indexer uses above.
	/// </summary>
	public static WbVehicle getVehicle (string vehicleID)
	{
		if (vehicleList.ContainsKey(vehicleID))
		{
			return vehicleList[vehicleID];
		}
		else
		{
			return null;
		}
	}
	
	public static WbVehicle getLockedVehicle (string vehicleID)
	{
		if (lockedVehicleList.ContainsKey(vehicleID))
		{
			return lockedVehicleList[vehicleID];
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Destroys the locked instance and removes its entry; an entry holding null is left in place.
	/// </summary>
	public static void removeLockedVehicle (string vehicleID)
	{		
		if (lockedVehicleList.ContainsKey(vehicleID))
		{
			WbVehicle removeVehicle = lockedVehicleList[vehicleID];
			
			if (removeVehicle != null)
			{
				lockedVehicleList.Remove(vehicleID);
				Destroy(removeVehicle.gameObject);
			}
		}
	}
	
	public static WbTrailer getTrailer (string vehicleID)
	{
		if (trailerList.ContainsKey(vehicleID))
		{
			return trailerList[vehicleID];
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Walks the keys in the dictionary's enumeration order. With keys A, B, C: next(A) is B, and
	/// next(C) or an unknown ID wraps to A. An empty registry gives null.
	/// </summary>
	public static WbVehicle getNextVehicle (string vehicleID)
	{
		bool firstSet = false;
		bool found = false;
		WbVehicle first = null;
		
		foreach (string key in vehicleList.Keys)
		{
			if (!firstSet)
			{
				first = vehicleList[key];
				firstSet = true;
			}
			
			if (found)
			{
				return vehicleList[key];
			}
			
			if (key == vehicleID)
			{
				found = true;
			}
		}
		
		return first;
	}
	
	/// <summary>
	/// With keys A, B, C: previous(B) is A. previous(A) sets found on the first key and runs to the
	/// end, returning C; an unknown ID also returns the last entry, C.
	/// </summary>
	public static WbVehicle getPreviousVehicle (string vehicleID)
	{
		WbVehicle previous = null;
		var found = false;
		
		foreach (string key in vehicleList.Keys)
		{			
			if (key == vehicleID && !found)
			{
				if (previous == null)
				{
					found = true;
				}
				else
				{
					return previous;
				}
			}
			
			previous = vehicleList[key];
		}
		
		return previous;
	}
	
	public static WbVehicle getCurrentVehicle ()
	{
		return instance.currentVehicle;
	}
	
	public static float getVehicleDisplaySpeed ()
	{
		if (instance.currentVehicle != null)
		{
			return instance.currentVehicle.getVehicleDisplaySpeed();
		}
		else
		{
			return 0f;
		}
	}
	
	/// <summary>
	/// Replaces the registry entry, usually the prefab, with a fresh instance, then registers and
	/// initialises it. updateVehicleResetValues runs only after resetToHomebase has moved the
	/// vehicle; because vehicleID is already in purchasedVehicles at that point, the move is not
	/// skipped.
	/// </summary>
	public static void initNewVehicle (string vehicleID)
	{
		if (vehicleList.ContainsKey(vehicleID))
		{
			WbVehicle newVehicle = Instantiate(vehicleList[vehicleID]) as WbVehicle;
			vehicleList[vehicleID] = newVehicle;
			
			newVehicle.transform.parent = instance.transform;
			newVehicle.transform.localScale = Vector3.one;
			
			newVehicle.addComponents(newVehicle.vehicleID, newVehicle.gameObject);
			
			newVehicle.restorableObjectId = newVehicle.vehicleID;
			newVehicle.registerObject();			
			
			newVehicle.initVehicle();
			
			instance.resetToHomebase(vehicleID);			
			newVehicle.updateVehicleResetValues();
		}
	}
	
	public static void initNewTrailer (string vehicleID)
	{
		if (trailerList.ContainsKey(vehicleID))
		{
			WbTrailer newTrailer = Instantiate(trailerList[vehicleID]) as WbTrailer;
			trailerList[vehicleID] = newTrailer;
			
			newTrailer.transform.parent = instance.transform;
			newTrailer.transform.localScale = Vector3.one;
			
			newTrailer.addComponents(newTrailer.vehicleID, newTrailer.gameObject);

			newTrailer.restorableObjectId = newTrailer.vehicleID;
			newTrailer.registerObject();			
			
			newTrailer.initTrailer();

			instance.resetToHomebase(vehicleID);
			newTrailer.updateTrailerResetValues();
		}
	}
	
	/// <summary>
	/// Creates a separate flagged instance in lockedVehicleList; vehicleList and the save
	/// registration are untouched.
	/// </summary>
	public static void initLockedVehicle (string vehicleID)
	{
		if (vehicleList.ContainsKey(vehicleID))
		{
			WbVehicle newVehicle = Instantiate(vehicleList[vehicleID]) as WbVehicle;
			lockedVehicleList[vehicleID] = newVehicle;
			
			newVehicle.isLocked = true;			
			
			newVehicle.transform.parent = instance.transform;
			newVehicle.transform.localScale = Vector3.one;
			newVehicle.addComponents(newVehicle.vehicleID, newVehicle.gameObject);
			newVehicle.initVehicle();
			
			newVehicle.updateVehicleResetValues();
		}
	}
	
	/// <summary>
	/// Checks vehicles first, then trailers, so a trailer ID answers here too; IDs in neither
	/// registry are locked.
	/// </summary>
	public static bool isVehicleUnlocked (string vehicleID)
	{
		if (vehicleList.ContainsKey(vehicleID))
		{
			if (purchasedVehicles.Contains(vehicleID) || vehicleList[vehicleID].unlockedFromStart)
			{
				return true;
			}
		}
		
		if (trailerList.ContainsKey(vehicleID))
		{
			if (purchasedTrailers.Contains(vehicleID) || trailerList[vehicleID].unlockedFromStart)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public static void purchaseVehicle (string vehicleID)
	{
		if (!vehicleList.ContainsKey(vehicleID))
		{
			Debug.LogError("WbVehicleManager: Can't purchase vehicle, ID unknown!");
			return;
		}
		
		// Checks run in order: unknown ID, not enough money, already purchased. Money is deducted
		// only when all three pass.
		if (WbPlayerManager.getPlayerMoney() < vehicleList[vehicleID].getVehiclePrice())
		{
			Debug.LogWarning("WbVehicleManager: Player has not enough money to purchase vehicle!");
			return;
		}
		
		if (purchasedVehicles.Contains(vehicleID))
		{
			Debug.LogWarning("Vehicle (" + vehicleID + ") already purchased!");
			return;
		}
		
		// The ID is added to purchasedVehicles before initNewVehicle, which its homebase move
		// depends on, and the profile is saved before the analytics events are sent.
		WbPlayerManager.addPlayerMoney(-vehicleList[vehicleID].getVehiclePrice(), true, vehicleList[vehicleID].getVehicleName());
		purchasedVehicles.Add(vehicleID); 	
		initNewVehicle(vehicleID);
		WbAchievementManager.increaseAchievementQuantity("vehiclesBought");
		
		WbEventParameter parameter = new WbEventParameter();
		parameter.addParameter("vehicleId", vehicleID);
		WbEventManager.fireEvent("newVehiclePurchased", parameter);
		
		WbProfileManager.saveProfile();
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("vehicleID", vehicleID);
		parameters.Add("playerTime", WbPlayerManager.getPlayTime().ToString());
		parameters.Add("playerMoney", WbPlayerManager.getPlayerMoney().ToString());
		parameters.Add("coinPackage", WbPlayerManager.getCoinPackageBought().ToString());
		
		WbFlurryManager.reportEvent("vehicleBought", parameters);
		WbFlurryManager.reportEvent(vehicleID + "-bought", parameters);
	}
	
	/// <summary>
	/// Same checks and order as purchaseVehicle, without the achievement, game event or analytics.
	/// </summary>
	public static void purchaseTrailer (string vehicleID)
	{
		if (!trailerList.ContainsKey(vehicleID))
		{
			Debug.LogError("WbVehicleManager: Can't purchase trailer, ID unknown!");
			return;
		}
		
		if (WbPlayerManager.getPlayerMoney() < trailerList[vehicleID].getTrailerPrice())
		{
			Debug.LogWarning("WbVehicleManager: Player has not enough money to purchase trailer!");
			return;
		}
		
		if (purchasedTrailers.Contains(vehicleID))
		{
			Debug.LogWarning("Trailer (" + vehicleID + ") already purchased!");
			return;
		}
		
		WbPlayerManager.addPlayerMoney(-trailerList[vehicleID].getTrailerPrice(), true, trailerList[vehicleID].getTrailerName());
		purchasedTrailers.Add(vehicleID);
		initNewTrailer(vehicleID);
		
		WbProfileManager.saveProfile();
	}
	
	/// <summary>
	/// Returns every registered vehicle not yet in purchasedVehicles.
	/// </summary>
	public static List<WbVehicle> getVehiclesAvailable ()
	{
		List<WbVehicle> list = new List<WbVehicle>();
		
		foreach (KeyValuePair<string, WbVehicle> veh in vehicleList)
		{
			if (purchasedVehicles.Contains(veh.Value.vehicleID))
			{
				// vehicle is already purchased or unlocked from start
				continue;
			}
			
			list.Add(veh.Value);
		}
		
		return list;
	}
	#endregion

	#region WbRestorableObject methods
	/// <summary>
	/// Rebuilds the purchased lists from one stored bool per ID in the inspector arrays;
	/// unlockedFromStart entries are always added.
	/// </summary>
	public override void onRestore ()
	{
		purchasedVehicles = new List<string>();
		purchasedTrailers = new List<string>();
		
		foreach (WbVehicle vehicle in vehicles)
		{
			if (vehicle == null)
			{
				continue;
			}
			
			bool value = base.getParameter<bool>(vehicle.vehicleID);
			
			if (value || vehicle.unlockedFromStart)
			{
				purchasedVehicles.Add(vehicle.vehicleID);	
			}
		}
		
		foreach (WbTrailer trailer in trailers)
		{
			if (trailer == null)
			{
				continue;
			}
			
			bool value = base.getParameter<bool>(trailer.vehicleID);
			
			if (value || trailer.unlockedFromStart)
			{
				purchasedTrailers.Add(trailer.vehicleID);	
			}
		}
			
		// storedVehicleId is read here and used by init to choose the current vehicle.
		storedVehicleId = getParameter<string>("currentVehicle");	
	}
	
	public override void onStore ()
	{
		if (purchasedVehicles != null)
		{
			// Writes one bool per registry key, true when that ID is purchased.
			foreach (string key in vehicleList.Keys)
			{
				addParameter(key, purchasedVehicles.Contains(key));
			}
		}
		
		if (purchasedTrailers != null)
		{
			foreach (string key in trailerList.Keys)
			{
				addParameter(key, purchasedTrailers.Contains(key));
			}
		}
		
		if (currentVehicle != null)
		{
			addParameter("currentVehicle", currentVehicle.vehicleID);
		}
		else
		{
			// "default" matches the value init treats as no saved choice.
			addParameter("currentVehicle", "default");
		}
	}
	#endregion
}
