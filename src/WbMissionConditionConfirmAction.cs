/// <summary>
/// Confirmation outcomes, with None at 0, Accept at 1 and Decline at 2.
/// </summary>
public enum WbMissionConditionConfirmAction
{
	None = 0,
	Accept = 1,
	Decline = 2
}
