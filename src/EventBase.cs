/*
 * Keeps lists of callbacks for publish and subscribe events. Subscribe creates the list on first
 * use and skips a delegate that is already there, and Unsubscribe and Publish do nothing before
 * then. Publish calls the callbacks in the order they subscribed. EventBaseArg<T> keeps its own
 * list of one-argument callbacks beside the inherited parameterless list.
 */
using System.Collections.Generic;
public abstract class EventBase
{
    private List<System.Action> _actions;
    protected EventBase() { }

    public void Publish()
    {
        if (_actions == null)
            return;
        foreach (var action in _actions)
        {
            action();
        }
    }

    public void Subscribe(System.Action action)
    {
        if (_actions == null)
            _actions = new List<System.Action>();
        if (!_actions.Contains(action))
            _actions.Add(action);
    }

    public void Unsubscribe(System.Action action)
    {
        if (_actions == null)
            return;
        if (_actions.Contains(action))
            _actions.Remove(action);
    }

    public void Clear()
    {
        if (_actions == null)
            return;
        _actions.Clear();
    }
}

public abstract class EventBaseArg<T> : EventBase
{
    private List<System.Action<T>> _actions;
    protected EventBaseArg() { }

    public void Publish(T payload)
    {
        if (_actions == null)
            return;
        foreach (var action in _actions)
        {
            action(payload);
        }
    }

    public void Subscribe(System.Action<T> action)
    {
        if (_actions == null)
            _actions = new List<System.Action<T>>();
        if (!_actions.Contains(action))
            _actions.Add(action);
    }

    public void Unsubscribe(System.Action<T> action)
    {
        if (_actions == null)
            return;
        if (_actions.Contains(action))
            _actions.Remove(action);
    }

    /// <summary>
    /// Hides the base Clear, so both the typed list and the inherited parameterless list are
    /// emptied.
    /// </summary>
    public new void Clear()
    {
        if (_actions != null)
            _actions.Clear();
        base.Clear();
    }
}
