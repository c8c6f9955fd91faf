/*
 * Named-event hub: listeners register under a string, and TriggerEvent invokes every listener for
 * that name. A name's UnityEvent is created on its first StartListening, and every method works on
 * EventManager.Instance's dictionary, not on the object it is called on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventManager : SceneSingleton<EventManager>
{
    private Dictionary<string, UnityEvent> eventDictionary = new Dictionary<string, UnityEvent>();

    public void Initialize()
    {
    }

    public void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        if (EventManager.Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            EventManager.Instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public void StopListening(string eventName, UnityAction listener)
    {
        // With no instance there is nothing to remove from, so it returns quietly.
        if (Instance == null)
        {
            return;
        }

        UnityEvent thisEvent = null;
        if (EventManager.Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent = null;
        // Unregistered names are ignored, so a trigger before any StartListening does nothing.
        if (EventManager.Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
