/// <summary>
/// Condition states numbered 0 to 3, running from Inactive to Done.
/// </summary>
public enum WbMissionConditionState
{
	Inactive = 0,
	Active = 1,
	Triggerd = 2,
	Done = 3
}
