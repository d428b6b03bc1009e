/*
 * Runs a trailer as a list of WbVehicleComponent instances sorted into named function groups; each
 * frame only components flagged alwaysUpdate or in the current group are updated. Components
 * arrive through addComponents. initTrailer initialises them with no vehicle and disabled, and
 * enableTrailer or setConnectedVehicle later hands them connectedVehicle. Update and FixedUpdate
 * do nothing until initialized, and an inactive trailer is frozen again on every physics step. The
 * pose is saved and restored as WbRestorableObject parameters: the control's reset pose once
 * updateTrailerResetValues has run, otherwise the inspector start pose.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WbTrailer : WbRestorableObject
{
    
    public WbTrailerType trailerType;

    // Settings
    public string vehicleID;
    public bool unlockedFromStart;
    public WbVehicleData vehicleData;

    /// <summary>
    /// Pose written by onStore until the trailer is initialized and its reset values updated; the
    /// rotation holds Euler angles in degrees.
    /// </summary>
    public Vector3 startPosition = Vector3.zero;
    public Vector3 startRotation = Vector3.zero;

    // Components
    public WbTrailerControl trailerControl;
    public WbTrailerVisuals trailerVisuals;

    // Trailer Components
    private List<WbVehicleComponent> vehicleComponents = new List<WbVehicleComponent>();
    /// <summary>
    /// Maps each function group name to its components; componentGroups keeps every name ever added
    /// in first-seen order, and currentComponentGroupIndex indexes into that list.
    /// </summary>
    private Dictionary<string, List<WbVehicleComponent>> groupedVehicleComponents = new Dictionary<string, List<WbVehicleComponent>>();
    private List<string> componentGroups = new List<string>();

    // Connected vehicle
    public WbVehicle connectedVehicle;

    // cargo
    public bool hasCargo = false;

    public WbTrailerFrameComponent[] trailerFrames;

    [HideInInspector]
    public bool initialized = false;

    /// <summary>
    /// Set only by updateTrailerResetValues; onStore reads it to choose between the start pose and
    /// the control's reset pose.
    /// </summary>
    [HideInInspector]
    public bool resetValuesUpdated = false;

    [HideInInspector]
    public bool isActive = false;

    [HideInInspector]
    public bool isStarted = false;

    // Variables
    private int currentComponentGroupIndex;
    /// <summary>
    /// Taken in Awake from the legacy rigidbody property; while null, wakeUp returns at once.
    /// </summary>
    private Rigidbody rb;


    public void Awake()
    {
        rb = rigidbody;
    }

    public void Update()
    {
		// The active flag is set last in enableTrailer, so components are only updated after all
		// of them have been enabled.
		if (!initialized || !isActive)
			return;
		
		int vehicleComponentsCount = vehicleComponents.Count;
		for (int i = 0; i < vehicleComponentsCount; i++)
		{
			// Indexing componentGroups is reached only when components exist, and every added
			// component has put its group name in that list.
			if (vehicleComponents[i].alwaysUpdate || vehicleComponents[i].functionGroup.Equals(this.componentGroups[this.currentComponentGroupIndex]))
			{
				vehicleComponents[i].updateComponent();
				vehicleComponents[i].processInputs();
			}
		}
    }

    public void FixedUpdate()
    {
		if (!initialized)
			return;
		
		// While inactive this passes true, so a sleeping body is woken only once the freeze has
		// made it kinematic.
		wakeUp(!isActive);
		
		if (!isActive)
		{
			// Repeated every physics step while inactive, so the trailer stays frozen even if
			// something moves it.
			freezeTrailer(true);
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
		
		// A non-kinematic body is left asleep while waiting; after freezeTrailer turns it
		// kinematic, it is woken.
		if (waitForFreeze && !rb.isKinematic)
		{
			return;
		}
		
		if (rb.IsSleeping() == true)
		{
			rb.WakeUp();
		}
    }

    public void freezeTrailer(bool freeze, bool forceFreeze = false)
    {
		if (trailerControl != null)
			trailerControl.freezeTrailer(freeze, forceFreeze);
    }

    // init
    public void initTrailer()
    {
		// Makes repeated calls harmless; enableTrailer and onRestore both call this.
		if (initialized == true)
			return;
		
		// An empty ID falls back to the GameObject name, e.g. a trailer object named "Trailer01"
		// gets that ID.
		if (vehicleID == String.Empty)
			vehicleID = gameObject.name;
		
		gatherComponents();
		
		foreach (WbVehicleComponent component in vehicleComponents)
		{
			component.vehicle = null;
			component.initComponent();
			// Components start disabled and without a vehicle; enableTrailer turns them on and
			// sets the truck.
			component.enableComponent(false);
		}
		
		// Without a "drive" group the index keeps its default of 0, i.e. the first group seen;
		// with groups ["tilt","drive"] it becomes 1.
		if (componentGroups.Contains(WbVehicle.DEFAULT_VEHICLE_MODE))
		{
			this.currentComponentGroupIndex = componentGroups.IndexOf(WbVehicle.DEFAULT_VEHICLE_MODE);
		}
		
		initialized = true;
    }

    public void gatherComponents()
    {
		if (trailerControl == null)
			trailerControl = GetComponent<WbTrailerControl>();
		
		if (trailerVisuals == null)
			trailerVisuals = GetComponent<WbTrailerVisuals>();
    }

    public void enableTrailer(bool enable, WbVehicle vehicle = null)
    {
		// Initialises lazily on the first enable; disabling an uninitialised trailer skips init
		// but still disables components.
		if (initialized == false && enable == true)
			initTrailer();
		
		if (vehicle != null)
			setConnectedVehicle(vehicle);
		
		foreach (WbVehicleComponent component in vehicleComponents)
		{
			component.enableComponent(enable);
		}
		
		if (WbSystemSettings.wbPlatform.isMobile)
		{
			if (enable)
				WbGUIManager.instance.showVehicleControls(vehicleID, getCurrentComponentGroupName(),false);
			else
				WbGUIManager.instance.hideVehicleControls(vehicleID);
		}
		
		// Written after components and GUI so Update and FixedUpdate see a fully switched trailer.
		this.isActive = enable;
    }

    public void disconnectTrailer()
    {
		if (connectedVehicle != null)
		{
			// Disconnecting goes through the truck's connector, so this does nothing when no
			// vehicle is connected or it lacks WbTruckConnector.
			if (connectedVehicle.GetComponent<WbTruckConnector>() != null)
				connectedVehicle.GetComponent<WbTruckConnector>().disconnectFromTrailer(true);
		}
    }

    public void resetTrailer(bool forceModeSwitch = false)
    {
		// No group changes here; the flag only widens the reset from the current group to every
		// component.
		if (forceModeSwitch)
		{
			foreach (WbVehicleComponent component in this.vehicleComponents)
			{
				// Exact type match, so a subclass of WbTrailerControl is still reset.
				if (component.GetType() == typeof(WbTrailerControl))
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
    }

    // Replacing the vehicle
    public void setTrailer(Vector3 position, Quaternion rotation)
    {
		// Every component except the control is reset before moving.
		resetTrailer(true);
		
		foreach (WbVehicleComponent component in vehicleComponents)
		{
			// Each component gets initSetVehicle while the transform still holds the old pose and
			// setVehicle after the move, always with reset false.
			component.initSetVehicle();
		}
		
		transform.position = position;
		transform.rotation = rotation;
		
		foreach (WbVehicleComponent component in vehicleComponents)
		{
			component.setVehicle(position, rotation, false);
		}
    }

    public bool checkTrailerBounds(Bounds bounds)
    {
		if (trailerControl == null)
			return false;
		
		return this.trailerControl.checkTrailerBounds(bounds);
    }

    public void setTrailerFrame(WbTrailerFrameType frameType)
    {
		if (trailerFrames != null)
		{
			foreach (WbTrailerFrameComponent trailerFrame in trailerFrames)
			{
				// Enables every frame whose type matches and disables all others; with no match,
				// all frames end up disabled.
				if (trailerFrame.frameType == frameType)
					trailerFrame.enableFrame(true);
				else
					trailerFrame.enableFrame(false);
			}
		}
    }

    public void enableTrailerFrameCollider(bool enable)
    {
		if (trailerFrames != null)
		{
			foreach (WbTrailerFrameComponent trailerFrame in trailerFrames)
			{
				// Frames inactive in the hierarchy keep their collider state untouched.
				if (trailerFrame.gameObject.activeInHierarchy)
				{
					trailerFrame.enableFrameCollider(enable);
				}
			}
		}
    }

    public void addComponents(string name, GameObject parent)
    {
		// GetComponentsInChildren also picks up components on parent itself.
		List<WbVehicleComponent> addingComponents = new List<WbVehicleComponent>(parent.GetComponentsInChildren<WbVehicleComponent>());
		
		// Ascending componentPriority, so priority 1 is registered, initialised and updated before
		// priority 2.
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
				// The first definition of each inputDescriptionId in priority order wins; later
				// duplicates are dropped.
				if (!vehicleComponentInputNames.Contains(inputDefinition.inputDescriptionId))
				{
					vehicleComponentInputNames.Add(inputDefinition.inputDescriptionId);
					vehicleComponentInputs.Add(inputDefinition);
				}
			}
		}
		
		// Input definitions are registered under name before the components are grouped or
		// initialised.
		WbInputManager.addInputDefinitions(name, vehicleComponentInputs.ToArray());
		
		foreach (WbVehicleComponent component in addingComponents)
		{
			// An empty function group falls back to "drive", which the component then carries, and
			// groups are kept in first-seen order, which sets the group index.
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
		
		// Components added after init are initialised and enabled immediately, with the connected
		// vehicle, even if the trailer is inactive.
		if (initialized == true)
		{
			foreach (WbVehicleComponent component in addingComponents)
			{
				component.vehicle = connectedVehicle;
				component.initComponent();
				component.enableComponent(true);
			}
		}
		
		// Appended last, so Update and FixedUpdate reach the new components only after they are
		// grouped and initialised.
		this.vehicleComponents.AddRange(addingComponents);
    }

    public void removeComponents(GameObject parent)
    {
		List<WbVehicleComponent> removalComponents = new List<WbVehicleComponent>(parent.GetComponentsInChildren<WbVehicleComponent>());
		
		List<string> emptyGroupData = new List<string>();
		// Group lists that become empty are collected first and removed after the loop, because
		// the dictionary cannot change while it is enumerated.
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
		
		// Every component under parent is disabled, whether or not it was registered here.
		foreach (WbVehicleComponent component in removalComponents)
		{
			if (vehicleComponents.Contains(component))
				vehicleComponents.Remove(component);
			
			component.enableComponent(false);
		}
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
		// Throws ArgumentOutOfRangeException when no component group has been added yet.
		return this.componentGroups[currentComponentGroupIndex];
    }

    public void updateTrailerResetValues()
    {
		if (trailerControl != null)
		{
			// Only set when a control exists, so without one onStore keeps writing the start pose.
			this.resetValuesUpdated = true;
			this.trailerControl.updateResetValues();
		}
    }

    public WbVehicle getConnectedVehicle()
    {
		return this.connectedVehicle;
    }

    public void setConnectedVehicle(WbVehicle vehicle, bool updateComponents = true)
    {
		this.connectedVehicle = vehicle;
		if (updateComponents)
		{
			foreach (WbVehicleComponent component in vehicleComponents)
			{
				component.vehicle = vehicle;
			}
		}
    }

    public BoxCollider getVehicleTrigger()
    {
		if (trailerControl != null)
			return trailerControl.vehicleTrigger;
		else
			return null;
    }

    public bool getHasCargo()
    {
		return hasCargo;
    }

    public string getTrailerName()
    {
		return vehicleData.vehicleName;
    }

    public string getTrailerNameTech()
    {
		return vehicleData.vehicleNameTech;
    }

    public int getTrailerPrice()
    {
		return this.vehicleData.vehiclePrice;
    }

    public string getTrailerInfo()
    {
		return this.vehicleData.vehicleInfo;
    }

    public string getTrailerRenderingSmall()
    {
		return this.vehicleData.vehicleRenderingSmall;
    }

    public string getTrailerRenderingBig()
    {
		return this.vehicleData.vehicleRenderingBig;
    }

    public override void onRestore()
    {
		initTrailer();
		// The parameter keys match those written in onStore; the rotation is applied as Euler
		// angles.
		this.transform.position = this.getParameter<Vector3>("trailerPosition");
		this.transform.eulerAngles = this.getParameter<Vector3>("trailerRotation");
		
		// Taking the reset values after the move makes the restored pose the new reset pose before
		// the current group is reset.
		updateTrailerResetValues();
		resetTrailer(false);
    }

    public override void onStore()
    {
		// Before initialisation or any reset-value update, trailerControl may be unset, so the
		// inspector start pose is saved instead.
		if (!initialized || !this.resetValuesUpdated)
		{
			addParameter("trailerPosition", this.startPosition);
			addParameter("trailerRotation", this.startRotation);
		}
		else
		{
			addParameter("trailerPosition", this.trailerControl.getResetPosition());
			addParameter("trailerRotation", this.trailerControl.getResetRotation().eulerAngles);
		}
    }
}
