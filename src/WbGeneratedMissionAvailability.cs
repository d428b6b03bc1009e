/// <summary>
/// Mission availability numbered 0 to 2: Available, Locked and New.
/// </summary>
public enum WbGeneratedMissionAvailability
{
	Available = 0,
	Locked = 1,
	New = 2
}
