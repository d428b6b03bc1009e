/// <summary>
/// Trigger directions, with OnEnter at 0 and OnExit at 1.
/// </summary>
public enum WbTriggerDirection
{
	OnEnter,
	OnExit
}
