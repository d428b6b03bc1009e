/// <summary>
/// Two hook events, with OnConnect at 0 and OnDisconnect at 1.
/// </summary>
public enum WbHookConnection
{ 
	OnConnect, 
	OnDisconnect 
}
