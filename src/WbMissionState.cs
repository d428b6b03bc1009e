/// <summary>
/// Six mission states with implicit numbers, from NotAvailable at 0 through Aborted at 5.
/// </summary>
public enum WbMissionState
{
	NotAvailable,
	Inactive,
	Active,
	Done,
	NotChoosen,
	Aborted
}
