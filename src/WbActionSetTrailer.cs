/*
 * Moves a trailer to a world or site-relative pose and sets chosen parts of it to given states.
 * initAction can first detach the trailer from its truck, then runs setTrailer either at once or
 * as the loading screen's callback. setTrailer clears a location, collects up to sixteen
 * name/state pairs into two parallel lists, places the trailer and hands the lists to
 * setComponents. doAction waits on isDone, and onRestore runs setTrailer again, because only state
 * is stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class WbActionSetTrailer : WbMissionAction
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
    /// Read only in onRestore: when false, a restored action leaves the trailer where it is.
    /// </summary>
    public bool restoreVehicleTransform = true;
    public bool showLoadingScreen;
    /// <summary>
    /// Passed with vehicleId to WbLocationManager.clearLocation before the trailer is placed.
    /// </summary>
    public string clearLocationId = string.Empty;
    public bool disconnectTrailer;

    /// <summary>
    /// Sixteen name/state pairs, A to P. A pair is used only when its name is not empty, and the
    /// name is matched against the GameObject names of the trailer's WbVehicleComponent children.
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
	/// Set at the end of setTrailer. Because doAction returns it, the action waits for the loading
	/// screen callback when one is used.
	/// </summary>
	private bool isDone;

    public override void initAction()
    {
		// With disconnectTrailer, the truck pulling the trailer is detached through its
		// WbTruckConnector. If there is no trailer or no truck, this step is skipped.
		if ( disconnectTrailer )
		{
			if ( WbVehicleManager.getTrailer( vehicleId ) != null && WbVehicleManager.getTrailer( vehicleId ).connectedVehicle != null )
			{
				WbVehicleManager.getTrailer( vehicleId ).connectedVehicle.GetComponent< WbTruckConnector >().disconnectFromTrailer( false );
			}
		}
    	
        // With a loading screen, setTrailer runs as its callback; otherwise it runs at once.
        // setTrailer itself asks for the screen to be hidden when it ends.
        if ( showLoadingScreen )
        {
            WbLoadingScreen.showLoadingScreen( true, setTrailer, true, false, false );
        }
        else
        {
            setTrailer();
        }
    }

    private void setTrailer()
    {
        if ( clearLocationId != string.Empty )
        {
            WbLocationManager.clearLocation( clearLocationId, vehicleId );
        }

        // Pairs are added in A to P order, and empty names are skipped. For example, if only B and
        // E have names, the lists become [B, E] and [componentBState, componentEState].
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
		
        // A trailer that is not unlocked is neither moved nor given component states, yet isDone
        // is still set below.
        if ( WbVehicleManager.isVehicleUnlocked( vehicleId ) )
        {
            if ( !setToLocalStage )
            {
                WbVehicleManager.getTrailer( vehicleId ).setTrailer( position, Quaternion.Euler( rotation ) );
            }
            else
            {
                Vector3 newPosition;

                if ( mission.getSiteTransform() != null )
                {
                    // The y value is divided by the site's y scale before TransformPoint
                    // multiplies it back, so the height offset ignores that scale while x and z
                    // are scaled. Example: with scale y 2 and position y 3, the local value is
                    // 1.5, which ends up 3 units up along the site's up axis.
                    Vector3 siteScale = new Vector3( position.x, position.y / mission.getSiteTransform().localScale.y, position.z );
                    newPosition = mission.getSiteTransform().TransformPoint( siteScale );
                }
                else
                {
                    // Without a site transform, the position is used as world coordinates, but the
                    // rotation below still adds getSiteRotation.
                    newPosition = position;
                }
                // The Euler angles are added per axis before Quaternion.Euler, so the action and
                // site rotations combine as summed angles.
                WbVehicleManager.getTrailer( vehicleId ).setTrailer( newPosition, Quaternion.Euler( rotation + mission.getSiteRotation() ) );
            }
            setComponents();
        }

        isDone = true;
        // Asked for in every case, even when no loading screen was requested in initAction.
        WbLoadingScreen.showLoadingScreen( false, null, true, false, false );
    }

    public override bool doAction()
    {
    	return isDone;
    }

    public override void onRestore()
    {
        state = getParameter<WbMissionActionState>( "state" );
		 
        // The trailer is placed again and its component states applied again when the action was
        // running or had ended inside an active sub-mission.
        if ( state == WbMissionActionState.Started || ( state == WbMissionActionState.Ended && subMission.state == WbMissionState.Active ) )
        {
            if ( restoreVehicleTransform )
            {
                setTrailer();
            }
        }
    }

    public override void onStore()
    {
        addParameter( "state", state );
    }

    public override void onEndSubMission()
    {
    }

    /// <summary>
    /// Each requested name is compared with every WbVehicleComponent under the trailer, so all
    /// components that share a name get the same state. A name with no match changes nothing.
    /// </summary>
    private void setComponents()
    {
        if ( componentsGameObjectNames.Count > 0 )
        {
			WbVehicleComponent[] components = WbVehicleManager.getTrailer( vehicleId ).GetComponentsInChildren<WbVehicleComponent>();
			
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
	                        // the state, moveUp is forced to true, and the two start fields only
	                        // trigger updateComponent. A component with none of these fields is
	                        // left as it was.
	                        foreach ( FieldInfo componentField in components[ j ].GetType().GetFields() )
	                        {
	                            if ( componentField.Name == "rotationState" )
	                                {
	                                componentField.SetValue( components[ j ], componentsStates[ i ] );
	                                components[ j ].updateComponent();
	                                // Also an exact type check: a WbRotationLimitComponent
	                                // additionally runs setRotation after its rotationState is
	                                // written.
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
                // fixed-update step. With n names the trailer is stepped n times, and later names
                // see the earlier states already applied.
                for ( int j = 0; j < components.Length; j++ )
                {
                    components[ j ].processInputs();
                    components[ j ].updateComponent();
                    components[ j ].fixedUpdateComponent();
                }
            }

            // After all names are applied, a WbVehicleBatchComponent on the trailer root, if there
            // is one, is reset.
            WbVehicleBatchComponent batchComponent = WbVehicleManager.getTrailer( vehicleId ).GetComponent< WbVehicleBatchComponent >();
            if ( batchComponent != null )
            {
                batchComponent.resetComponent();
            }
        }
    }
}
