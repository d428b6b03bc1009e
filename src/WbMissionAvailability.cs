/// <summary>
/// Availability states Unavailable, Available and New, with implicit numbers 0 to 2.
/// </summary>
public enum WbMissionAvailability
{
	Unavailable,
	Available,
	New
}
