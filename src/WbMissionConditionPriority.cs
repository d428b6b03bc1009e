/// <summary>
/// Two priorities, with Important at 0 and NotImportant at 1.
/// </summary>
public enum WbMissionConditionPriority
{
	Important = 0,
	NotImportant = 1
}
