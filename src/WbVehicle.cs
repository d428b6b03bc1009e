/*
 * Runs a player vehicle as a list of WbVehicleComponent instances grouped into function groups
 * that act as vehicle modes. switchVehicleMode cycles through them in first-seen order, with speed
 * and blocker checks. Update and FixedUpdate run only components flagged alwaysUpdate or in the
 * current mode. enableVehicle ties the vehicle to the HUD, camera targets, mobile controls and an
 * analytics event that reports time spent in it. setVehicle and resetVehicle put the vehicle back
 * in the default mode and reposition it. Pose, fill state and accumulated time are saved and
 * restored as WbRestorableObject parameters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WbVehicle : WbRestorableObject
{
    
    public WbVehicleType vehicleType;

    /// <summary>
    /// Group name given to components with an empty functionGroup and chosen at init when present;
    /// getVehicleDisplaySpeed is nonzero only in this mode.
    /// </summary>
    public const string DEFAULT_VEHICLE_MODE = "drive";

    // Settings
    public string vehicleID;
    public bool unlockedFromStart;
    public WbVehicleData vehicleData;

    /// <summary>
    /// Compared with the absolute vehicleInput speed, so reversing at -3 is blocked just like
    /// driving at 3.
    /// </summary>
    public float modeSwitchMinSpeed = 2.5F;
    public const float VEHICLE_SWITCH_MIN_SPEED = 1.5F;

    public Vector3 startPosition = Vector3.zero;
    public Vector3 startRotation = Vector3.zero;

    public bool showFillState = true;
    public bool canBeParented = true;
    public bool vehicleSetted = false;
    /// <summary>
    /// Time.time of the last setVehicle; vehicleSetted is cleared two seconds later.
    /// </summary>
    private float vehicleSettedTime = 0;

    // Components
    public WbVehicleControl vehicleControl;
    public WbVehicleSettings vehicleSettings;
    public WbVehicleVisuals vehicleVisuals;
    public WbVehicleInput vehicleInput;
    public WbVehicleSound vehicleSound;

    // Vehicle Components
    private List<WbVehicleComponent> vehicleComponents = new List<WbVehicleComponent>();
    private Dictionary<string, List<WbVehicleComponent>> groupedVehicleComponents = new Dictionary<string, List<WbVehicleComponent>>();
    private List<string> componentGroups = new List<string>();

    [HideInInspector]
    public bool initialized = false;

    [HideInInspector]
    public bool resetValuesUpdated = false;

    [HideInInspector]
    public bool isActive = false;

    [HideInInspector]
    public bool isStarted = false;

    [HideInInspector]
    public WbTrailer trailer;

    // Variables

    [HideInInspector]
    public bool isParented = false;

    [HideInInspector]
    public bool isLocked = false;

    private float fillState = 0.0F;
    /// <summary>
    /// Grows only while the vehicle is initialized and active; enableVehicle compares it with
    /// startTime for the analytics event.
    /// </summary>
    private float timeInVehicle = 0.0F;
    private float startTime = 0.0F;

    /// <summary>
    /// Only one blocker is held; setting another replaces it.
    /// </summary>
    private WbBlockModeSwitchComponent blockModeSwitchComponent = null;

    /// <summary>
    /// Sorted by cameraType in initCameraTargets and handed to the camera manager on each enable.
    /// </summary>
    private List<WbCameraTarget> cameraTargets;
    private int currentComponentGroupIndex;
    private Rigidbody rb;


    // simple update cycle
    public void Update()
    {
		if (!initialized || !isActive)
			return;
		
		int vehicleComponentsCount = vehicleComponents.Count;
		for (int i = 0; i < vehicleComponentsCount; i++)
		{
			// Indexing componentGroups is reached only when components exist, and each added
			// component has put its group in that list.
			if (vehicleComponents[i].alwaysUpdate || vehicleComponents[i].functionGroup.Equals(this.componentGroups[this.currentComponentGroupIndex]))
			{
				vehicleComponents[i].updateComponent();
				vehicleComponents[i].processInputs();
			}
		}
		
		//Wir zählen hier ein bissel runter
		//Zumindest bis das alle Komponenten reagiert haben
		if(vehicleSetted && Time.time > vehicleSettedTime+2)
		{
			// Runs only while active, because of the early return above; set at 10.0, it clears on
			// the first active frame after 12.0.
			vehicleSetted = false;
		}
		
		timeInVehicle += Time.deltaTime;
    }

    public void FixedUpdate()
    {
		if (!initialized)
			return;
		
		// While inactive, a sleeping body is woken only once freezeVehicle has made it kinematic.
		wakeUp(!isActive);
		
		if (!isActive)
		{
			freezeVehicle(true);
			return;
		}
		
		int vehicleComponentsCount = vehicleComponents.Count;
		for (int i = 0; i < vehicleComponentsCount; i++)
		{
			if (vehicleComponents[i].alwaysUpdate || vehicleComponents[i].functionGroup.Equals(this.componentGroups[this.currentComponentGroupIndex]))
			{
				vehicleComponents[i].fixedUpdateComponent();
			}
		}
    }

    public void wakeUp(bool waitForFreeze)
    {
		if (rb == null)
			return;
		
		if (waitForFreeze && !rb.isKinematic)
		{
			return;
		}
		
		if (rb.IsSleeping() == true)
		{
			rb.WakeUp();
		}
    }

    // init
    public void initVehicle()
    {
		if (initialized == true)
			return;
		
		if (vehicleID == String.Empty)
			vehicleID = gameObject.name;
		
		// The rigidbody is taken here rather than in Awake, so wakeUp does nothing before init.
		rb = rigidbody;
		
		initCameraTargets();
		gatherComponents();
		
		foreach (WbVehicleComponent component in vehicleComponents)
		{
			component.vehicle = this;
			component.initComponent();
			// Components start enabled only if the vehicle manager already has this vehicle as
			// current.
			component.enableComponent((WbVehicleManager.instance.currentVehicle == this) ? true : false);
		}
		
		if (componentGroups.Contains(WbVehicle.DEFAULT_VEHICLE_MODE))
		{
			this.currentComponentGroupIndex = componentGroups.IndexOf(WbVehicle.DEFAULT_VEHICLE_MODE);
		}
		
		initialized = true;
    }

    public void enableVehicle(bool enable = true)
    {
		if (initialized == false && enable == true)
			initVehicle();
		
		// HUD updates run on disable too, so the fill display follows showFillState and the stored
		// fill value either way.
		WbGUIManager.showSpecialVehicleFunction(false, WbSpecialVehicleFunction.None);
		WbGUIManager.showFillState(showFillState);
		WbGUIManager.setFillState(this.fillState);
		
		foreach (WbVehicleComponent component in vehicleComponents)
		{
			component.enableComponent(enable);
		}
		
		if (WbSystemSettings.wbPlatform.isMobile)
		{
			if (enable)
				WbGUIManager.instance.showVehicleControls(vehicleID, getCurrentComponentGroupName(), false);
			else
				WbGUIManager.instance.hideVehicleControls(vehicleID);
		}
		
		if (enable)
		{
			// Marks the start of this session; e.g. with timeInVehicle at 120 now and 185 on
			// disable, the event reports "65".
			startTime = timeInVehicle;
			
			WbCameraManager.setCameraTargets(this.cameraTargets, this.getCurrentComponentGroupName());
			// The mode button appears only when there is more than one group to cycle through.
			if (this.getVehicleComponentGroupCount() > 1)
			{
				WbGUIManager.showVehicleModeButton(true);
			}
			else
			{
				WbGUIManager.showVehicleModeButton(false);
			}
			
			WbGUIManager.instance.setVehicleIcon(vehicleID, getCurrentComponentGroupName());
		}
		else
		{
			WbFlurryManager.reportEvent("switchVehicle", WbFlurryManager.createParameters("vehicleId", vehicleID.ToString(), "deltaTimeInVehicle", (timeInVehicle - startTime).ToString()));
		}
		
		this.isActive = enable;
    }

    public void addComponents(string name, GameObject parent)
    {
		// Ascending componentPriority decides registration, init and update order; the first input
		// definition per inputDescriptionId wins.
		List<WbVehicleComponent> addingComponents = new List<WbVehicleComponent>(parent.GetComponentsInChildren<WbVehicleComponent>());
		
		addingComponents.Sort(
			delegate(WbVehicleComponent c1, WbVehicleComponent c2) 
			{
				return c1.componentPriority.CompareTo(c2.componentPriority);
			}
		);
		
		List<WbInputDefinition> vehicleComponentInputs = new List<WbInputDefinition>();
		
		List<string> vehicleComponentInputNames = new List<string>();
		foreach (WbVehicleComponent component in addingComponents)
		{
			foreach (WbInputDefinition inputDefinition in component.inputDefinitions)
			{
				if (!vehicleComponentInputNames.Contains(inputDefinition.inputDescriptionId))
				{
					vehicleComponentInputNames.Add(inputDefinition.inputDescriptionId);
					vehicleComponentInputs.Add(inputDefinition);
				}
			}
		}
		
		WbInputManager.addInputDefinitions(name, vehicleComponentInputs.ToArray());
		
		foreach (WbVehicleComponent component in addingComponents)
		{
			// Empty groups are logged but still filed under the default mode, which the component
			// then carries.
			if (component.functionGroup == string.Empty)
			{
				Debug.LogError(vehicleID + ": Missing function name --> " + component.name);
			}
			
			string functionGroupName = (component.functionGroup == String.Empty) ? WbVehicle.DEFAULT_VEHICLE_MODE : component.functionGroup;
			component.functionGroup = functionGroupName;
			if (!this.groupedVehicleComponents.ContainsKey(functionGroupName))
			{
				this.groupedVehicleComponents.Add(functionGroupName, new List<WbVehicleComponent>());
				if (!this.componentGroups.Contains(functionGroupName))
					this.componentGroups.Add(functionGroupName);
			}
			
			this.groupedVehicleComponents[functionGroupName].Add(component);
		}
		
		// Components added after init are bound to this vehicle and enabled at once, even if the
		// vehicle is inactive.
		if (initialized == true)
		{
			foreach (WbVehicleComponent component in addingComponents)
			{
				component.vehicle = this;
				component.initComponent();
				component.enableComponent(true);
			}
		}
		
		this.vehicleComponents.AddRange(addingComponents);
    }

    public void removeComponents(GameObject parent)
    {
		// Emptied group lists leave the dictionary, but componentGroups keeps their names, so the
		// current index stays valid.
		List<WbVehicleComponent> removalComponents = new List<WbVehicleComponent>(parent.GetComponentsInChildren<WbVehicleComponent>());
		
		List<string> emptyGroupData = new List<string>();
		foreach (KeyValuePair<string, List<WbVehicleComponent>> groupData in groupedVehicleComponents)
		{
			foreach (WbVehicleComponent removalComponent in removalComponents)
			{
				if (groupData.Value.Contains(removalComponent))
					groupData.Value.Remove(removalComponent);
			}
			
			if (groupData.Value.Count == 0)
				emptyGroupData.Add(groupData.Key);
		}
		
		foreach (string emptyGroup in emptyGroupData)
		{
			groupedVehicleComponents.Remove(emptyGroup);
		}
		
		foreach (WbVehicleComponent component in removalComponents)
		{
			if (vehicleComponents.Contains(component))
				vehicleComponents.Remove(component);
			
			component.enableComponent(false);
		}
    }

    public void gatherComponents()
    {
		if (vehicleControl == null)
			vehicleControl = GetComponent<WbVehicleControl>();
		
		if (vehicleSettings == null)
			vehicleSettings = GetComponent<WbVehicleSettings>();
		
		if (vehicleVisuals == null)
			vehicleVisuals = GetComponent<WbVehicleVisuals>();
		
		if (vehicleInput == null)
			vehicleInput = GetComponent<WbVehicleInput>();
		
		if (vehicleSound == null)
			vehicleSound = GetComponent<WbVehicleSound>();
    }

    public void initCameraTargets()
    {
		this.cameraTargets = new List<WbCameraTarget>(GetComponentsInChildren<WbCameraTarget>());
		this.cameraTargets.Sort(delegate(WbCameraTarget c1, WbCameraTarget c2) 
		{
			return c1.cameraType.CompareTo(c2.cameraType);
		});
    }

    // vehicle mode
    public void switchVehicleMode(bool forceModeSwitch = false)
    {
		// no mode available
		if ((currentComponentGroupIndex + 1) % componentGroups.Count == currentComponentGroupIndex)
			return;
		
		// Reaching here needs at least two groups: the guard returns only when (index + 1) % count
		// equals index, e.g. count 1 gives 1 % 1 = 0.
		if (!forceModeSwitch)
		{
			if (Mathf.Abs(getVehicleSpeed()) > modeSwitchMinSpeed)
			{
				WbDialogueManager.showMessageWindow("tooFastToChangeMode", 3.0F, false, false, -5);
				return;
			}
			else if (blockModeSwitchComponent != null)
			{
				if (!blockModeSwitchComponent.isModeSwitchPossible())
				{
					WbDialogueManager.showMessageWindow(blockModeSwitchComponent.message, 4.0F, false, false, -6);
					return;
				}
			}
			
			// Only an unforced switch stops the vehicle; a forced switch from resetVehicle relies
			// on the stopVehicle call at its end.
			stopVehicle();
		}
		
		// The leaving group is told before the index moves, because the group name is read inside
		// the loop.
		foreach (WbVehicleComponent component in this.vehicleComponents)
		{
			if (this.getCurrentComponentGroupName() == component.functionGroup)
				component.switchVehicleMode(false);
		}
		
		// Wraps around, e.g. with three groups index 2 becomes 0.
		currentComponentGroupIndex = (currentComponentGroupIndex + 1) % componentGroups.Count;	  
		
		// Mobile controls, camera and icon are updated only for the vehicle currently in use.
		if (isActive)
		{
			if (WbSystemSettings.wbPlatform.isMobile)
			{
				WbGUIManager.instance.resetMobileInput();
				WbGUIManager.instance.showVehicleControls(vehicleID, getCurrentComponentGroupName(), true);
			}
			
			WbCameraManager.updateVehicleMode(getCurrentComponentGroupName());
			
			WbGUIManager.instance.setVehicleIcon(vehicleID, getCurrentComponentGroupName());
		}
		
		// Only components whose group matches are told; alwaysUpdate components in other groups
		// get neither call.
		foreach (WbVehicleComponent component in this.vehicleComponents)
		{
			if (this.getCurrentComponentGroupName() == component.functionGroup)
				component.switchVehicleMode(true);
		}
    }

    public void resetVehicle(bool forceModeSwitch = false)
    {
		if (forceModeSwitch)
		{
			// Advances a single step; with two groups that step always lands on the default mode.
			if (getCurrentComponentGroupName() != WbVehicle.DEFAULT_VEHICLE_MODE)
			{
				switchVehicleMode(true);
			}
			
			// Resets every component except those of exact type WbVehicleControl, whatever their
			// group.
			foreach (WbVehicleComponent component in this.vehicleComponents)
			{
				if (component.GetType() == typeof(WbVehicleControl))
				{
					continue;
				}
				else
				{
					component.resetComponent();
				}
			}
		}
		else
		{
			foreach (WbVehicleComponent component in this.vehicleComponents)
			{
				if (component.alwaysUpdate || component.functionGroup.Equals(this.componentGroups[this.currentComponentGroupIndex]))
				{
					component.resetComponent();
				}
			}
		}
		
		// Runs on both paths, so any reset ends with the control stopping the vehicle.
		stopVehicle();
    }

    // Replacing the vehicle
    public void setVehicle(Vector3 position, Quaternion rotation, bool reset = false)
    {
		// Raised before the reset and move, and cleared by Update two seconds later.
		vehicleSetted = true;
		vehicleSettedTime = Time.time;
		
		resetVehicle(true);
		
		foreach (WbVehicleComponent component in vehicleComponents)
		{
			// initSetVehicle sees the old pose; setVehicle runs after the transform has moved and
			// receives the caller's reset flag.
			component.initSetVehicle();
		}
		
		transform.position = position;
		transform.rotation = rotation;
		
		foreach (WbVehicleComponent component in vehicleComponents)
		{
			component.setVehicle(position, rotation, reset);
		}
    }

    public void stopVehicle()
    {
		if (vehicleControl != null)
			vehicleControl.stopVehicle();
    }

    public bool checkVehicleBounds(Bounds bounds)
    {
		if (vehicleControl == null)
			return false;
		
		return vehicleControl.checkVehicleBounds(bounds);
    }

    public void setFillState(float value, bool updateHud = true)
    {
		// Clamped to 0..1, e.g. 1.4 becomes 1 and -0.2 becomes 0.
		fillState = Mathf.Clamp01(value);
		
		// Inactive vehicles only store the value; enableVehicle pushes it to the HUD when they
		// become active.
		if (updateHud && isActive)
		{
			WbGUIManager.setFillState(fillState);
		}
    }

    public float getFillState()
    {
		return fillState;
    }

    public float getVehicleSpeed()
    {
		if (vehicleInput != null)
			return vehicleInput.vehicleSpeed;
		
		return 0.0F;
    }

    public float getVehicleDisplaySpeed()
    {
		// Unlike getVehicleSpeed, this reads vehicleInput without a null check when in the default
		// mode.
		if (getCurrentComponentGroupName().Equals(WbVehicle.DEFAULT_VEHICLE_MODE))
		{
			return vehicleInput.vehicleDisplaySpeed;
		}
		
		return 0.0F;
    }

    public void enableWheelCollider(bool enable)
    {
		if (vehicleControl != null)
			vehicleControl.enableWheelCollider(enable);
    }

    public void freezeVehicle(bool freeze, bool forceFreeze = false)
    {
		if (vehicleControl != null)
			vehicleControl.freezeVehicle(freeze, forceFreeze);
    }

    // getter
    public List<WbCameraTarget> getCameraTargets()
    {
		return this.cameraTargets;
    }

    public int getVehicleComponentGroupCount()
    {
		return this.componentGroups.Count;
    }

    public int getCurrentComponentGroupIndex()
    {
		return currentComponentGroupIndex;
    }

    public string getCurrentComponentGroupName()
    {
		return this.componentGroups[currentComponentGroupIndex];
    }

    public void updateVehicleResetValues()
    {
		if (vehicleControl != null)
		{
			this.vehicleControl.updateResetValues(true);
		}
    }

    public string getVehicleName()
    {
		return this.vehicleData.vehicleName;
    }

    public string getVehicleNameTech()
    {
		return this.vehicleData.vehicleNameTech;
    }

    public int getVehiclePrice()
    {
		return this.vehicleData.vehiclePrice;
    }
	
	public int getVehicleDeliveryCosts(){
		return this.vehicleData.vehicleDeliveryCosts;	
	}

    public string getVehicleInfo()
    {
		return this.vehicleData.vehicleInfo;
    }

    public string getVehicleRenderingSmall()
    {
		return this.vehicleData.vehicleRenderingSmall;
    }

    public string getVehicleRenderingBig()
    {
		return this.vehicleData.vehicleRenderingBig;
    }

    public void setBlockModeSwitchComponent(WbBlockModeSwitchComponent blockModeComponent)
    {
		this.blockModeSwitchComponent = blockModeComponent;
    }

    public void removeBlockModeSwitchComponent(WbBlockModeSwitchComponent blockModeComponent)
    {
		// Only the same instance clears the slot, so a blocker that was replaced cannot remove its
		// successor.
		if (this.blockModeSwitchComponent == blockModeComponent)
		{
			this.blockModeSwitchComponent = null;
		}
    }

    // store and restore
    public override void onRestore()
    {
		initVehicle();
		
		// Init runs first so vehicleControl is gathered; if the stored pose is blocked, the
		// manager sends the vehicle to its home base instead of placing it there.
		if (this.vehicleControl != null && this.vehicleControl.isResetPositionBlocked(getParameter<Vector3>("vehiclePosition") , Quaternion.Euler(getParameter<Vector3>("vehicleRotation"))))
		{
			WbVehicleManager.instance.resetToHomebase(this.vehicleID, true);
		}
		else
		{
			this.transform.position = this.getParameter<Vector3>("vehiclePosition");
			this.transform.eulerAngles = this.getParameter<Vector3>("vehicleRotation");
		}
		
		// Runs after positioning, so the restored or home-base pose becomes the reset pose.
		updateVehicleResetValues();
		
		// Restored straight into the fields without a HUD update; enableVehicle shows the fill
		// value later.
		this.fillState = this.getParameter<float>("fillState");
		this.timeInVehicle = this.getParameter<float>("timeInVehicle");
    }

    public override void onStore()
    {
		// Before initialisation or reset-value tracking, the inspector start pose is saved; with
		// no control, the live transform is used instead.
		if (!initialized || !resetValuesUpdated)
		{
			addParameter("vehiclePosition", this.startPosition);
			addParameter("vehicleRotation", this.startRotation);
		}
		else if (this.vehicleControl != null)
		{
			addParameter("vehiclePosition", this.vehicleControl.getResetPosition());
			addParameter("vehicleRotation", this.vehicleControl.getResetRotation().eulerAngles);
		}
		else
		{
			addParameter("vehiclePosition", transform.position);
			addParameter("vehicleRotation", transform.eulerAngles);
		}
		
		// Fill state and session time are saved on every branch, matching the keys read by
		// onRestore.
		addParameter("fillState", this.fillState);
		addParameter("timeInVehicle", this.timeInVehicle);
    }
}
