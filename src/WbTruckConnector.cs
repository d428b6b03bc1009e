/*
 * Lets a truck find, couple and uncouple a trailer. initComponent adds a trigger box at
 * triggerPosition. While in trailer mode and uncoupled, fixedUpdateComponent clears the remembered
 * connector and OnTriggerStay sets it again whenever a connector overlaps, so the reference lapses
 * once contacts stop refreshing it. updateComponent mirrors that state in the special-function
 * button, and processInputs couples or uncouples when that button is released, after speed and
 * alignment checks.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]

public class WbTruckConnector : WbVehicleComponent
{
	public Transform triggerPosition;
	public Vector3 connectorTriggerSize;
	
	/// <summary>
	/// Kept while coupled, since both the trigger refresh and the clearing run only when uncoupled.
	/// </summary>
	private WbTrailerConnector trailerConnector;
	
	private bool isConnected;
	private bool trailerMode;
	
	#region Handle trailer
	public void OnTriggerStay( Collider other )
	{
		if ( trailerMode && !isConnected && other.gameObject.GetComponent<WbTrailerConnector>() != null )
		{
			trailerConnector = other.gameObject.GetComponent<WbTrailerConnector>();
		}
	}

	#endregion
	

	#region Implements WbVehicleComponent
	public override void initComponent()
	{
		BoxCollider collider = gameObject.AddComponent<BoxCollider>();
		collider.isTrigger = true;
		collider.center = triggerPosition.localPosition;
		collider.size = connectorTriggerSize;
	}
	
	public override void fixedUpdateComponent()
	{
		if ( trailerMode && !isConnected )
		{
			trailerConnector = null;
		}
	}
	
	public override void updateComponent()
	{
		if ( trailerConnector != null )
		{
			WbGUIManager.showSpecialVehicleFunction( true, WbSpecialVehicleFunction.Trailer );
			
			if ( isConnected )
			{
				WbGUIManager.setSpecialVehicleFunctionActive( true );
			}
			else
			{
				WbGUIManager.setSpecialVehicleFunctionActive( false );
			}			
		}
		else
		{
			WbGUIManager.showSpecialVehicleFunction( false, WbSpecialVehicleFunction.Trailer );
		}
	}
	
	public override void processInputs()
	{
		if ( WbInputManager.getInputUp( "specialVehicleFunction" ) )
		{
			if ( trailerConnector != null )
			{
				// DISCONNECT TRAILER
				if ( isConnected )
				{				
					// Speeds above 0.25 in either direction block both coupling and uncoupling.
					if ( Mathf.Abs( vehicle.getVehicleSpeed() ) > 0.25f )
					{
						WbDialogueManager.showMessageWindow( "tooFastToDisconnectTrailer", 5.0f, false, false, -1 );
						return;
					}
	
					disconnectFromTrailer( true );
				}
				// CONNECT TRAILER
				else
				{
					if ( Mathf.Abs( vehicle.getVehicleSpeed() ) > 0.25f )
					{
						WbDialogueManager.showMessageWindow( "tooFastToConnectTrailer", 5.0f, false, false, -2 );
						return;
					}
					
					// Before coupling, the up vectors must agree within about 26 degrees (dot 0.9)
					// and the forward vectors within 60 degrees (dot 0.5).
					if ( Vector3.Dot( transform.up, trailerConnector.transform.up ) < 0.9f )
					{
						WbDialogueManager.showMessageWindow( "tooTiltedToConnectTrailer", 5.0f, false, false, -3 );
						return;
					}
					
					if ( Vector3.Dot( transform.forward, trailerConnector.transform.forward ) < 0.5f )
					{
						WbDialogueManager.showMessageWindow( "tooTiltedToConnectTrailer", 5.0f, false, false, -4 );
						return;
					}

					connectToTrailer( true );
				}
			}
		}
	}
	
	public override void enableComponent( bool enabled )
	{
		// Trailer mode follows enabling only while the vehicle's active component group is this
		// component's functionGroup; a coupled trailer is enabled or disabled either way.
		if ( vehicle.getCurrentComponentGroupName() == functionGroup )
		{
			switchVehicleMode( enabled );
		}
		
		if ( isConnected && trailerConnector != null )
		{
			trailerConnector.trailer.enableTrailer( enabled, null );
		}
	}	
	
	public override void switchVehicleMode( bool enabled )
	{
		trailerMode = enabled;
		
		if ( enabled )
		{
			// When enabled, the button is shown only for a coupled trailer.
			WbGUIManager.showSpecialVehicleFunction( isConnected && trailerConnector != null, WbSpecialVehicleFunction.Trailer );
			
			if ( isConnected && trailerConnector != null )
			{
				WbGUIManager.setSpecialVehicleFunctionActive( true );
			}
			else
			{
				WbGUIManager.showSpecialVehicleFunction( false, WbSpecialVehicleFunction.Trailer );
			}			
		}
		else
		{
			WbGUIManager.showSpecialVehicleFunction( false, WbSpecialVehicleFunction.Trailer );
		}
	}
	
	public override void setVehicle( Vector3 position, Quaternion rotation, bool reset = false )
	{
		// CHECK FOR CONENCTED TRAILER
		if ( isConnected && trailerConnector != null )
		{
			// A coupled trailer is moved along to the hitch's current world position with the
			// truck's new rotation.
			trailerConnector.jumpWithTruck( triggerPosition.position, rotation, reset );
		}
	}
	#endregion
	
	
	#region Functions
	public void connectToTrailer( bool fireEvent = true )
	{
		// The connector receives the truck, the hitch's world position and the truck's rigidbody;
		// vehicle.trailer then points at the coupled trailer.
		trailerConnector.connectToTruck( vehicle, triggerPosition.position, rigidbody );

		isConnected = true;
		vehicle.trailer = trailerConnector.trailer;

		WbGUIManager.setSpecialVehicleFunctionActive( true );

		WbEventParameter param = new WbEventParameter();
		param.addParameter( "truckVehicleComponent", vehicle );
		param.addParameter( "trailerConnectorComponent", trailerConnector );
		WbEventManager.fireEvent( "trailerConnect", param );
	}

	public void disconnectFromTrailer( bool fireEvent = true )
	{
		trailerConnector.disconnectFromTruck();

		isConnected = false;
		vehicle.trailer = null;

		WbGUIManager.setSpecialVehicleFunctionActive( false );

		// The event passes the truck and the connector, which stays referenced after uncoupling.
		if ( fireEvent )
		{
			WbEventParameter param = new WbEventParameter();
			param.addParameter( "truckVehicleComponent", vehicle );
			param.addParameter( "trailerConnectorComponent", trailerConnector );
			WbEventManager.fireEvent( "trailerDisconnect", param );		
		}
	}
	#endregion
}
