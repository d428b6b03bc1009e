/*
 * Places a vehicle at a world or site-relative pose and sets chosen parts of it to given states.
 * The vehicle is either an unlocked one or a locked one created for this action. initAction runs
 * setVehicle at once or as the loading screen's callback. setVehicle clears a location, collects
 * name/state pairs into parallel lists, places and stops the vehicle, and calls setComponents.
 * onEndSubMission sends static unlocked vehicles home or removes the locked vehicle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class WbActionSetVehicle : WbMissionAction
{
	public string vehicleId = string.Empty;
	/// <summary>
	/// When true, position and rotation are taken relative to the mission site instead of world
	/// space.
	/// </summary>
	public bool setToLocalStage;
	public Vector3 position = Vector3.zero;
	public Vector3 rotation = Vector3.zero;
	/// <summary>
	/// Read only in onRestore: when false, a restored action does not move the vehicle again.
	/// </summary>
	public bool restoreVehicleTransform = true;
	public bool showLoadingScreen;
	/// <summary>
	/// Chooses a locked vehicle that initLockedVehicle creates for this action instead of an
	/// unlocked one from the player's fleet.
	/// </summary>
	public bool setLockedVehicle;
	public string clearLocationId = string.Empty;

	/// <summary>
	/// Sixteen name/state pairs, A to P. A pair is used only when its name is not empty, and the
	/// name is matched against the GameObject names of the vehicle's WbVehicleComponent children.
	/// </summary>
	public string componentAGameobjectName = string.Empty;
	public float componentAState = 0.0f;

	public string componentBGameobjectName = string.Empty;
	public float componentBState = 0.0f;

	public string componentCGameobjectName = string.Empty;
	public float componentCState = 0.0f;

	public string componentDGameobjectName = string.Empty;
	public float componentDState = 0.0f;

	public string componentEGameobjectName = string.Empty;
	public float componentEState = 0.0f;

	public string componentFGameobjectName = string.Empty;
	public float componentFState = 0.0f;

	public string componentGGameobjectName = string.Empty;
	public float componentGState = 0.0f;

	public string componentHGameobjectName = string.Empty;
	public float componentHState = 0.0f;

	public string componentIGameobjectName = string.Empty;
	public float componentIState = 0.0f;

	public string componentJGameobjectName = string.Empty;
	public float componentJState = 0.0f;

	public string componentKGameobjectName = string.Empty;
	public float componentKState = 0.0f;

	public string componentLGameobjectName = string.Empty;
	public float componentLState = 0.0f;

	public string componentMGameobjectName = string.Empty;
	public float componentMState = 0.0f;

	public string componentNGameobjectName = string.Empty;
	public float componentNState = 0.0f;

	public string componentOGameobjectName = string.Empty;
	public float componentOState = 0.0f;

	public string componentPGameobjectName = string.Empty;
	public float componentPState = 0.0f;

	/// <summary>
	/// Parallel lists: entry i of the names goes with entry i of the states, so both are always
	/// added to together.
	/// </summary>
	private List< string > componentsGameObjectNames = new List< string >();
	private List< float > componentsStates = new List< float >();
	
	/// <summary>
	/// Set at the end of setVehicle. Because doAction returns it, the action waits for the loading
	/// screen callback when one is used.
	/// </summary>
	private bool isDone;

	public override void initAction()
	{
		if ( showLoadingScreen )
		{
			// setVehicle asks for the loading screen to be hidden at its end in both branches.
			WbLoadingScreen.showLoadingScreen( true, setVehicle, true, false, false );
		}
		else
		{
			setVehicle();
		}
	}

	private void setVehicle()
	{
		if ( clearLocationId != string.Empty )
		{
			WbLocationManager.clearLocation( clearLocationId, vehicleId );
		}
		
		// Pairs are added in A to P order, and empty names are skipped. For example, if only A and
		// C have names, the lists become [A, C] and [componentAState, componentCState].
		if ( componentAGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentAGameobjectName );
			componentsStates.Add( componentAState );
		}
		if ( componentBGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentBGameobjectName );
			componentsStates.Add( componentBState );
		}
		if ( componentCGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentCGameobjectName );
			componentsStates.Add( componentCState );
		}
		if ( componentDGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentDGameobjectName );
			componentsStates.Add( componentDState );
		}
		if ( componentEGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentEGameobjectName );
			componentsStates.Add( componentEState );
		}
		if ( componentFGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentFGameobjectName );
			componentsStates.Add( componentFState );
		}
		if ( componentGGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentGGameobjectName );
			componentsStates.Add( componentGState );
		}
		if ( componentHGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentHGameobjectName );
			componentsStates.Add( componentHState );
		}
		if ( componentIGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentIGameobjectName );
			componentsStates.Add( componentIState );
		}
		if ( componentJGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentJGameobjectName );
			componentsStates.Add( componentJState );
		}
		if ( componentKGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentKGameobjectName );
			componentsStates.Add( componentKState );
		}
		if ( componentLGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentLGameobjectName );
			componentsStates.Add( componentLState );
		}
		if ( componentMGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentMGameobjectName );
			componentsStates.Add( componentMState );
		}
		if ( componentNGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentNGameobjectName );
			componentsStates.Add( componentNState );
		}
		if ( componentOGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentOGameobjectName );
			componentsStates.Add( componentOState );
		}
		if ( componentPGameobjectName != string.Empty )
		{
			componentsGameObjectNames.Add( componentPGameobjectName );
			componentsStates.Add( componentPState );
		}
		
		if ( !setLockedVehicle )
		{
			// An unlocked-mode vehicle that is not unlocked is not touched, but isDone is still
			// set below.
			if ( WbVehicleManager.isVehicleUnlocked( vehicleId ) )
			{
				if ( !setToLocalStage )
				{
					WbVehicleManager.getVehicle( vehicleId ).setVehicle( position, Quaternion.Euler( rotation ), false );
					// The vehicle is stopped after every placement in unlocked mode; the locked
					// branch does not call stopVehicle.
					WbVehicleManager.getVehicle( vehicleId ).stopVehicle();
				}
				else
				{
					Vector3 newPosition;

					if ( mission.getSiteTransform() != null )
					{
						// The y value is divided by the site's y scale before TransformPoint
						// multiplies it back, so the height offset ignores that scale. Example:
						// with scale y 2 and position y 3, the local value is 1.5, which ends up 3
						// units along the site's up axis.
						Vector3 siteScale = new Vector3( position.x, position.y / mission.getSiteTransform().localScale.y, position.z );
						newPosition = mission.getSiteTransform().TransformPoint( siteScale );
					}
					else
					{
						newPosition = position;
					}
					// The action and site Euler angles are added per axis before Quaternion.Euler.
					WbVehicleManager.getVehicle( vehicleId ).setVehicle( newPosition, Quaternion.Euler( rotation + mission.getSiteRotation() ), false );
					WbVehicleManager.getVehicle( vehicleId ).stopVehicle();
				}
				setComponents();
			}
		}
		else
		{
			// The locked vehicle is created and then parented under this action's transform, so it
			// lives in the action's hierarchy until onEndSubMission removes it.
			WbVehicleManager.initLockedVehicle( vehicleId );
			WbVehicleManager.getLockedVehicle( vehicleId ).transform.parent = transform;
			
			if ( !setToLocalStage )
			{
				WbVehicleManager.getLockedVehicle( vehicleId ).setVehicle( position, Quaternion.Euler( rotation ), false );
			}
			else
			{
				Vector3 newPosition;

				if ( mission.getSiteTransform() != null )
				{
					// Same scale compensation as in the unlocked branch: y is divided by the
					// site's y scale so TransformPoint gives it back unscaled.
					Vector3 siteScale = new Vector3( position.x, position.y / mission.getSiteTransform().localScale.y, position.z );
					newPosition = mission.getSiteTransform().TransformPoint( siteScale );
				}
				else
				{
					newPosition = position;
				}
				WbVehicleManager.getLockedVehicle( vehicleId ).setVehicle( newPosition, Quaternion.Euler( rotation + mission.getSiteRotation() ), false );
			}
			
			setComponents();
		}
		
		isDone = true;
		WbLoadingScreen.showLoadingScreen( false, null, true, false, false );
	}

	public override bool doAction()
	{
		return isDone;
	}

	public override void onRestore()
	{
		state = getParameter<WbMissionActionState>( "state" );
		
		// Only state is stored, so the vehicle is placed again and its component states applied
		// again when the action was running or had ended inside an active sub-mission.
		if ( state == WbMissionActionState.Started || ( state == WbMissionActionState.Ended && subMission.state == WbMissionState.Active ) )
		{
			if ( restoreVehicleTransform )
			{
				setVehicle();
			}
		}
	}

	public override void onStore()
	{
		addParameter( "state", state );
	}

	public override void onEndSubMission()
	{
		if ( !setLockedVehicle )
		{
			// Only an unlocked vehicle of type Static is sent back to its home base and reset;
			// other unlocked vehicles stay where they are.
			if ( WbVehicleManager.isVehicleUnlocked( vehicleId ) && WbVehicleManager.getVehicle( vehicleId ).vehicleType == WbVehicleType.Static )
			{
				WbVehicleManager.instance.resetToHomebase( vehicleId, true );
				WbVehicleManager.getVehicle( vehicleId ).resetVehicle( false );
			}
		}
		else
		{
			// A locked vehicle from initLockedVehicle is removed by id when the sub-mission ends.
			WbVehicleManager.removeLockedVehicle( vehicleId );
		}
	}
	
	/// <summary>
	/// Components are read from the locked or unlocked vehicle depending on setLockedVehicle. Each
	/// requested name is compared with every component, so all components that share a name get the
	/// same state.
	/// </summary>
	private void setComponents()
	{
		if ( componentsGameObjectNames.Count > 0 )
		{
			WbVehicleComponent[] components;
			if ( setLockedVehicle )
			{
				components = WbVehicleManager.getLockedVehicle( vehicleId ).GetComponentsInChildren<WbVehicleComponent>();
			}
			else
			{
				components = WbVehicleManager.getVehicle( vehicleId ).GetComponentsInChildren<WbVehicleComponent>();
			}
			if ( components == null )
			{
				return;
			}
			
			for ( int i = 0; i < componentsGameObjectNames.Count; i++ )
			{
				for ( int j = 0; j < components.Length; j++ )
				{
					if ( components[ j ].gameObject.name == componentsGameObjectNames[ i ] )
					{
						// This is an exact type check, so only WbRotationFreeComponent itself gets
						// setRotation with the state directly. Subclasses and all other components
						// go through their public fields by reflection.
						if ( components[ j ].GetType() == typeof( WbRotationFreeComponent ) )
						{
							( (WbRotationFreeComponent)components[ j ] ).setRotation( componentsStates[ i ] );
						}
						else
						{
							// Fields are handled by name. rotationState and translationState get
							// the state, moveUp is forced to true, and the start fields only
							// trigger updateComponent. A WbRotationLimitComponent also runs
							// setRotation.
							foreach ( FieldInfo componentField in components[ j ].GetType().GetFields() )
							{
								if ( componentField.Name == "rotationState" )
								{
									componentField.SetValue( components[ j ], componentsStates[ i ] );
									components[ j ].updateComponent();
									if ( components[ j ].GetType() == typeof( WbRotationLimitComponent ) )
									{
										( (WbRotationLimitComponent)components[ j ] ).setRotation();
									}
								}
								else if ( componentField.Name == "startRotationState" )
								{
									components[ j ].updateComponent();
								}
								else if ( componentField.Name == "moveUp" )
								{
									componentField.SetValue( components[ j ], true );
									components[ j ].updateComponent();
								}
								else if ( componentField.Name == "translationState" )
								{
									// A component with a public translationState field is cast to
									// WbTranslationComponent next, so it must be of that type.
									componentField.SetValue( components[ j ], componentsStates[ i ] );
									components[ j ].updateComponent();
									( (WbTranslationComponent)components[ j ] ).setTranslation();
								}
								else if ( componentField.Name == "startTranslationState" )
								{
									components[ j ].updateComponent();
								}
							}
						}
					}
				}
				// After each requested name, every component runs one input, update and
				// fixed-update step. With n names the vehicle is stepped n times, and later names
				// see the earlier states already applied.
				for ( int j = 0; j < components.Length; j++ )
				{
					components[ j ].processInputs();
					components[ j ].updateComponent();
					components[ j ].fixedUpdateComponent();
				}
			}
			
			WbVehicleBatchComponent batchComponent;
			if ( setLockedVehicle )
			{
				batchComponent = WbVehicleManager.getLockedVehicle( vehicleId ).GetComponent<WbVehicleBatchComponent>();
			}
			else
			{
				// Only a locked vehicle's WbVehicleBatchComponent gets forceReset; in unlocked
				// mode no batch component is reset.
				batchComponent = null;
			}
			if ( batchComponent != null )
			{
				batchComponent.forceReset();
			}
		}
	}
}
