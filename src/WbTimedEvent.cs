/// <summary>
/// Holds one delayed subscription: its handler, event name and delay in seconds.
/// </summary>
public class WbTimedEvent 
{
  public WbEventManager.WbOnEventTrigger trigger;
  public string eventName;
  public float time;
}
