using System;
using System.Collections.Generic;

/// <summary>
/// Holds one event object of each type, so publishers and subscribers meet on the same instance.
/// </summary>
public class EventService
{
    private static EventService instance;

    public static EventService Instance
    {
        get
        {
            if (instance == null)
                instance = new EventService();
            return instance;
        }
    }

    private Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

    public T GetEvent<T>() where T : EventBase, new()
    {
        if (!events.ContainsKey(typeof(T)))
            events.Add(typeof(T), new T());
        return (T)events[typeof(T)];
    }
}
