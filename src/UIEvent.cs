/*
 * Holds a set of listeners that can safely add or remove listeners, including themselves, while
 * the event is being invoked. During Invoke, changes are queued instead of applied, since changing
 * a HashSet during a foreach throws; they are applied in order once the loop ends. The generic
 * version does the same with one argument.
 */
using System;
using System.Collections.Generic;

public class UIEvent
{
    bool m_invoking;

    /// <summary>
    /// A set, so adding the same action twice has no effect, and it runs once per Invoke in no
    /// guaranteed order.
    /// </summary>
    HashSet<Action> m_listeners = new HashSet<Action>();

    struct Change
    {
        public Action action;
        public bool addition;
    }

    List<Change> m_changes = new List<Change>();

    /// <summary>
    /// Mutates the event and returns the same object, so "ev += a" keeps the same instance.
    /// </summary>
    public static UIEvent operator +(UIEvent ev, Action action)
    {
        ev.AddListener(action);

        return ev;
    }

    public static UIEvent operator -(UIEvent ev, Action action)
    {
        ev.RemoveListener(action);

        return ev;
    }

    public void AddListener(Action action)
    {
        if (!m_invoking)
            m_listeners.Add(action);
        else
            m_changes.Add(new Change { action = action, addition = true });
    }

    public void RemoveListener(Action action)
    {
        if (!m_invoking)
            m_listeners.Remove(action);
        else
            m_changes.Add(new Change { action = action, addition = false });
    }

    public void Invoke()
    {
        m_invoking = true;

        foreach (var a in m_listeners)
            a();

        m_invoking = false;

        // Applied in queue order, so adding and then removing the same action during one Invoke
        // leaves it removed.
        for (int i=0; i<m_changes.Count; i++)
        {
            var c = m_changes[i];
            if (c.addition)
                m_listeners.Add(c.action);
            else
                m_listeners.Remove(c.action);
        }

        m_changes.Clear();
    }
}

/// <summary>
/// Same queued add and remove scheme as UIEvent, for listeners that take one argument.
/// </summary>
public class UIEvent<T>
{
    bool m_invoking;

    HashSet<Action<T>> m_listeners = new HashSet<Action<T>>();

    public struct Change
    {
        public Action<T> action;
        public bool addition;
    }

    /// <summary>
    /// Changes queued while Invoke runs, applied in order after the loop and then cleared.
    /// </summary>
    List<Change> m_changes = new List<Change>();

    public static UIEvent<T> operator +(UIEvent<T> ev, Action<T> action)
    {
        ev.AddListener(action);

        return ev;
    }

    public static UIEvent<T> operator -(UIEvent<T> ev, Action<T> action)
    {
        ev.RemoveListener(action);

        return ev;
    }

    public void AddListener(Action<T> action)
    {
        if (!m_invoking)
            m_listeners.Add(action);
        else
            m_changes.Add(new Change { action = action, addition = true });
    }

    public void RemoveListener(Action<T> action)
    {
        if (!m_invoking)
            m_listeners.Remove(action);
        else
            m_changes.Add(new Change { action = action, addition = false });
    }

    public void Invoke(T arg)
    {
        m_invoking = true;

        foreach (var a in m_listeners)
            a(arg);

        m_invoking = false;

        for(int i=0; i<m_changes.Count; i++)
        {
            var c = m_changes[i];
            if (c.addition)
                m_listeners.Add(c.action);
            else
                m_listeners.Remove(c.action);
        }

        m_changes.Clear();
    }
}
