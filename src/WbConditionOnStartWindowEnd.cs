/// <summary>
/// Mission condition that turns true once the one-shot "startWindowEnded" event fires after
/// initCondition subscribes to it. The flag stays set from then on.
/// </summary>
public class WbConditionOnStartWindowEnd : WbMissionCondition
{
    private bool dialogueEnded;

    public override void initCondition()
    {
        WbEventManager.subscribeOneShotEvent("startWindowEnded", new WbEventManager.WbOnEventTrigger(this.onDialogueEnded));
    }

    public void onDialogueEnded(WbEventParameter parameter)
    {
        this.dialogueEnded = true;
    }

    public override bool checkCondition()
    {
        return this.dialogueEnded;
    }
}
