/// <summary>
/// Trigger states, with OnClick at 0 and OnPress at 1.
/// </summary>
public enum WbTriggerState
{
	OnClick,
	OnPress
}
