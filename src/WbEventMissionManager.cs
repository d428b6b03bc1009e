/// <summary>
/// Mission manager that adds nothing to the base WbMissionManager.
/// </summary>
public class WbEventMissionManager : WbMissionManager
{
}
