using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WbEventManager : MonoBehaviour 
{
  public delegate void WbOnEventTrigger(WbEventParameter parameter);
  
  /// <summary>
  /// Persistent subscriptions stay until unsubscribeEvent or clearData.
  /// </summary>
  public static Dictionary<string, List<WbOnEventTrigger>> eventTrigger = new Dictionary<string, List<WbOnEventTrigger>>();
  /// OneShotEvents will be deleted after the event was fired
  public static Dictionary<string, List<WbOnEventTrigger>> oneShotEventTrigger = new Dictionary<string, List<WbOnEventTrigger>>();
  /// TimedEvents will be deleted after the event was fired
  public static Dictionary<string, List<WbTimedEvent>> timedEventTrigger = new Dictionary<string, List<WbTimedEvent>>();

  public static WbEventManager instance;

  public void Awake()
  {
    instance = this;
  }
  
  public static void clearData()
  {
    eventTrigger = new Dictionary<string, List<WbOnEventTrigger>>();
    oneShotEventTrigger = new Dictionary<string, List<WbOnEventTrigger>>();
    timedEventTrigger = new Dictionary<string, List<WbTimedEvent>>();
  }

  /// <summary>
  /// The same delegate is kept only once per event, so repeated subscribes do not fire twice.
  /// </summary>
  public static void subscribeEvent(string eventName, WbOnEventTrigger trigger)
  {
    if (!eventTrigger.ContainsKey(eventName))
    {
      eventTrigger.Add(eventName, new List<WbOnEventTrigger>());
    }
    if (!eventTrigger[eventName].Contains(trigger))
    {
      eventTrigger[eventName].Add(trigger);
    }
  }
  
  public static void unsubscribeEvent(string eventName, WbOnEventTrigger trigger)
  {
    if (eventTrigger.ContainsKey(eventName) && eventTrigger[eventName].Contains(trigger))
    {
      eventTrigger[eventName].Remove(trigger);
    }
  }

  public static void subscribeOneShotEvent(string eventName, WbOnEventTrigger trigger)
  {
    if (!oneShotEventTrigger.ContainsKey(eventName))
    {
      oneShotEventTrigger.Add(eventName, new List<WbOnEventTrigger>());
    }
    if (!oneShotEventTrigger[eventName].Contains(trigger))
    {
      oneShotEventTrigger[eventName].Add(trigger);
    }
  }

  public static void subscribeTimedEvent(string eventName, WbOnEventTrigger trigger, float time)
  {
    WbTimedEvent timedEvent = new WbTimedEvent();
    timedEvent.trigger = trigger;
    timedEvent.time = time;
    timedEvent.eventName = eventName;
    if (!timedEventTrigger.ContainsKey(eventName))
    {
      timedEventTrigger.Add(eventName, new List<WbTimedEvent>());
    }
    // Each call builds a new object, so this check never matches and repeated calls add
    // duplicates.
    if (!timedEventTrigger[eventName].Contains(timedEvent))
    {
      timedEventTrigger[eventName].Add(timedEvent);
    }
  }

  /// <summary>
  /// Order is persistent, then one-shot, then timed. Persistent handlers run from a copy of the
  /// list, so a handler may subscribe or unsubscribe to the same event during the loop.
  /// </summary>
  public static void fireEvent(string eventName, WbEventParameter parameter)
  {
    if (eventTrigger.ContainsKey(eventName))
    {
      foreach (WbOnEventTrigger trigger in eventTrigger[eventName].ToArray())
      {
        trigger(parameter);
      }
    }
    if (oneShotEventTrigger.ContainsKey(eventName))
    {
      foreach (WbOnEventTrigger trigger in oneShotEventTrigger[eventName])
      {
        trigger(parameter);
      }
      oneShotEventTrigger[eventName].Clear();
    }
    if (timedEventTrigger.ContainsKey(eventName))
    {
      foreach (WbTimedEvent timedEvent in timedEventTrigger[eventName])
      {
        // Each fire starts one coroutine per timed entry; the entry is removed only after its
        // delay has passed.
        instance.StartCoroutine(instance.timedEvent(timedEvent, parameter));
      }
    }
  }
  
  /// <summary>
  /// After te.time seconds, drops the entry and fires it only if it was still subscribed, then drops
  /// the event key once no entries are left.
  /// </summary>
  public IEnumerator timedEvent(WbTimedEvent te, WbEventParameter parameter)
  {
    yield return new WaitForSeconds(te.time);
    List<WbTimedEvent> list;
    if (!timedEventTrigger.TryGetValue(te.eventName, out list) || !list.Remove(te))
    {
      yield break;
    }
    te.trigger(parameter);
    if (list.Count == 0 && timedEventTrigger.TryGetValue(te.eventName, out list) && list.Count == 0)
    {
      timedEventTrigger.Remove(te.eventName);
    }
  }
}
