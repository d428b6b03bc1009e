/// <summary>
/// Action states Wait, Started and Ended, with implicit numbers 0 to 2.
/// </summary>
public enum WbMissionActionState
{
	Wait,
	Started,
	Ended,
}
