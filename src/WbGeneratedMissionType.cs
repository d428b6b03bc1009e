/// <summary>
/// Five generated mission kinds with implicit numbers 0 to 4.
/// </summary>
public enum WbGeneratedMissionType
{
	ShortMission,
	MediumMission,
	LongMission,
	EventMission,
	HeroMission
}
