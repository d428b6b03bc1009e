/// <summary>
/// Five mission types with implicit numbers, starting with Construction at 0.
/// </summary>
public enum WbMissionType
{
	Construction,
	Hero,
	Tutorial,
	Event,
	Builder
}
