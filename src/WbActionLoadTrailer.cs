/*
 * Places cargo on a trailer for a sub-mission and removes it again when the sub-mission ends.
 * initAction finds the trailer, reads its cargo height, fills the three side-by-side slots and
 * then runs loadTrailer, either directly or through the loading screen. loadTrailer disconnects
 * the trailer, sets its frame and creates each named cargo object through loadCargoObject. onStore
 * and onRestore keep only the action state and the message flag, so the frame and cargo are
 * rebuilt after a restore.
 */
using UnityEngine;
using System;

public class WbActionLoadTrailer : WbMissionAction
{
	/// <summary>
	/// Local base position on the trailer for stacked cargo; the current cargoHeight is added to
	/// its y for each stacked object.
	/// </summary>
	private Vector3 centerCargoPosition = new Vector3( -0.009618759f, 0.05f, -6.8f );
	/// <summary>
	/// Filled in initAction: left and right slots at x ±0.837039 and a middle slot further back at
	/// z -7.07428, all 0.05 above cargoHeight. Only indices 0 to 2 exist.
	/// </summary>
	private Vector3[] cargoPositions01;

	public string trailerID = "lowLoaderTrailer_IOS";
	public string cargoObjectA = string.Empty;
	public Vector3 rotationA = Vector3.zero;
	public string cargoObjectB = string.Empty;
	public Vector3 rotationB = Vector3.zero;
	public string cargoObjectC = string.Empty;
	public Vector3 rotationC = Vector3.zero;
	public string cargoObjectD = string.Empty;
	public Vector3 rotationD = Vector3.zero;
	public string cargoObjectE = string.Empty;
	public Vector3 rotationE = Vector3.zero;
	
	/// <summary>
	/// Applied to the trailer in loadTrailer and set back to None in onEndSubMission.
	/// </summary>
	public WbTrailerFrameType frameType;
	/// <summary>
	/// When true, every cargo object goes to the center position, each 0.35 higher than the one
	/// before, instead of the three side slots.
	/// </summary>
	public bool stackCargoObjects;
	public bool showConnectMessage = true;
	
	private WbTrailer trailer;
	private GameObject objectA;
	private GameObject objectB;
	private GameObject objectC;
	private GameObject objectD;
	private GameObject objectE;
	/// <summary>
	/// Starts as the local y of the trailer's WbParentComponent child when one exists, and grows by
	/// 0.35 for each stacked object in loadCargoObject.
	/// </summary>
	private float cargoHeight;
	/// <summary>
	/// Stored with the state so a restore does not show the reconnect message again.
	/// </summary>
	private bool messageShown;

	public override void initAction()
	{
		trailer = WbVehicleManager.getTrailer( trailerID );
		
		if ( trailer.GetComponentInChildren<WbParentComponent>() )
		{
			cargoHeight = trailer.GetComponentInChildren<WbParentComponent>().transform.localPosition.y;
		}
		
		cargoPositions01 = new Vector3[ 3 ];
		cargoPositions01[ 0 ] = new Vector3( -0.837039f, cargoHeight + 0.05f, -6.8f );
		cargoPositions01[ 1 ] = new Vector3( 0.0f, cargoHeight + 0.05f, -7.07428f );
		cargoPositions01[ 2 ] = new Vector3( 0.837039f, cargoHeight + 0.05f, -6.8f );
		
		// If a loading screen is already up, loading happens at once. Otherwise loadTrailer is
		// handed to the loading screen as its callback, and a hide request follows straight after.
		if ( WbLoadingScreen.isActive() )
		{
			loadTrailer();
		}
		else
		{
			WbLoadingScreen.showLoadingScreen( true, loadTrailer, true, true, false );
			WbLoadingScreen.showLoadingScreen( false, null, true, true, false );
		}
	}

	public override bool doAction()
	{
		return true;
	}

	public override void onEndSubMission()
	{
		if ( trailer != null )
		{
			trailer.setTrailerFrame( WbTrailerFrameType.None );
		}
		
		if ( objectA != null )
		{
			UnityEngine.Object.Destroy( objectA );
		}
		if ( objectB != null )
		{
			UnityEngine.Object.Destroy( objectB );
		}
		if ( objectC != null )
		{
			UnityEngine.Object.Destroy( objectC );
		}
		if ( objectD != null )
		{
			UnityEngine.Object.Destroy( objectD );
		}
		if ( objectE != null )
		{
			UnityEngine.Object.Destroy( objectE );
		}
		// Lets Unity free the prefabs loaded with Resources.Load once the destroyed cargo no
		// longer uses them.
		Resources.UnloadUnusedAssets();
	}
	
	private void loadTrailer()
	{
		// The trailer is taken off its truck before frame and cargo change, and the message at the
		// end asks the player to reconnect.
		if ( trailer.connectedVehicle != null )
		{
			trailer.disconnectTrailer();
		}
		trailer.setTrailerFrame( frameType );
		
		if ( cargoObjectA != string.Empty )
		{
			objectA = loadCargoObject( cargoObjectA, rotationA, 0 );
		}
		if ( cargoObjectB != string.Empty )
		{
			objectB = loadCargoObject( cargoObjectB, rotationB, 1 );
		}
		if ( cargoObjectC != string.Empty )
		{
			objectC = loadCargoObject( cargoObjectC, rotationC, 2 );
		}
		// D and E are loaded only when stacking, because index 3 or 4 would be past the three side
		// slots in cargoPositions01.
		if ( cargoObjectD != string.Empty && stackCargoObjects )
		{
			objectD = loadCargoObject( cargoObjectD, rotationD, 3 );
		}
		if ( cargoObjectE != string.Empty && stackCargoObjects )
		{
			objectE = loadCargoObject( cargoObjectE, rotationE, 4 );
		}
		
		if ( !messageShown && showConnectMessage )
		{
			WbDialogueManager.showMessageWindow( "loadingCompleteReconnectToTrailer", 5.0f, false, false, 0 );
			messageShown = true;
		}
	}
	
	private GameObject loadCargoObject( string path, Vector3 rotation, int nr )
	{
		GameObject cargoObject;
		
		// The object is first parented to the trailer so its localPosition and rotation are set in
		// trailer space. It is then moved under this action's transform, which keeps its world
		// pose in Unity, so the action owns it and onEndSubMission can destroy it.
		if ( !stackCargoObjects )
		{
			cargoObject = (GameObject)Instantiate( Resources.Load( path ) );
			cargoObject.transform.parent = trailer.transform;
			cargoObject.transform.localPosition = cargoPositions01[ nr ];
			cargoObject.transform.localEulerAngles = rotation;
			cargoObject.transform.parent = transform;
		}
		else
		{
			cargoObject = (GameObject)Instantiate( Resources.Load( path ) );
			cargoObject.transform.parent = trailer.transform;
			cargoObject.transform.localPosition = centerCargoPosition + new Vector3( 0.0f, cargoHeight, 0.0f );
			cargoObject.transform.localEulerAngles = rotation;
			cargoObject.transform.parent = transform;
			
			// Example: with cargoHeight 0.5 the first stacked object sits at y 0.55, the second at
			// 0.9 and the third at 1.25.
			cargoHeight += 0.35f;
		}
		
		return cargoObject;
	}

	public override void onRestore()
	{
		state = getParameter< WbMissionActionState >( "state" );
		messageShown = getParameter< bool >( "messageShown" );
		
		// With resetOnRestore in an active sub-mission, an action that was not waiting restarts
		// from resetState and may show the message again.
		if ( resetOnRestore && subMission.state == WbMissionState.Active && state != WbMissionActionState.Wait )
		{
			state = resetState;
			messageShown = false;
		}
		// Only state and messageShown are saved, so initAction runs again to rebuild the frame and
		// cargo when the action was running or had ended inside a still active sub-mission.
		if ( state == WbMissionActionState.Started || ( state == WbMissionActionState.Ended && subMission.state == WbMissionState.Active ) )
		{
			initAction();
		}
	}

	public override void onStore()
	{
		addParameter( "state", state );
		addParameter( "messageShown", messageShown );
	}
}
