/// <summary>
/// Mission condition that is met on its very first check.
/// </summary>
public class WbConditionOnStart : WbMissionCondition
{
    public override bool checkCondition()
    {
        return true;
    }
}
