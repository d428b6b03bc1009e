/// <summary>
/// Mission condition that turns true once the one-shot "dialogueEnded" event fires after
/// initCondition subscribes to it. The flag is never cleared afterward.
/// </summary>
public class WbConditionOnDialogueEnd : WbMissionCondition
{
    private bool dialogueEnded;

    public override void initCondition()
    {
        WbEventManager.subscribeOneShotEvent("dialogueEnded", new WbEventManager.WbOnEventTrigger(this.onDialogueEnded));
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
