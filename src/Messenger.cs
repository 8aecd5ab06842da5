/*
 * Keeps one delegate per event name. AddEventListener chains a handler onto it, and
 * RemoveEventListener takes the handler out, dropping the name once none remain. DispatchEvent
 * calls the chain with the given arguments and does nothing for a name with no listeners.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Events by name, with one or two typed arguments.
/// </summary>
public static class Messenger
{
    static readonly Dictionary<string, Delegate> listeners = new Dictionary<string, Delegate>();

    public static void AddEventListener<T>(string evt, Action<T> handler)
    {
        Add(evt, handler);
    }

    public static void AddEventListener<T1, T2>(string evt, Action<T1, T2> handler)
    {
        Add(evt, handler);
    }

    public static void RemoveEventListener<T>(string evt, Action<T> handler)
    {
        Remove(evt, handler);
    }

    public static void RemoveEventListener<T1, T2>(string evt, Action<T1, T2> handler)
    {
        Remove(evt, handler);
    }

    public static void DispatchEvent<T>(string evt, T a)
    {
        Delegate d;
        // The stored delegate is cast to the dispatched signature, so dispatching with argument
        // types other than those the listeners used throws InvalidCastException.
        if (listeners.TryGetValue(evt, out d))
            ((Action<T>)d)(a);
    }

    public static void DispatchEvent<T1, T2>(string evt, T1 a, T2 b)
    {
        Delegate d;
        if (listeners.TryGetValue(evt, out d))
            ((Action<T1, T2>)d)(a, b);
    }

    static void Add(string evt, Delegate handler)
    {
        Delegate d;
        listeners.TryGetValue(evt, out d);
        // A missing name leaves d null, and Combine(null, handler) returns the handler itself.
        // Handlers under one name must share one delegate type, or Combine throws. A handler added
        // twice runs twice.
        listeners[evt] = Delegate.Combine(d, handler);
    }

    static void Remove(string evt, Delegate handler)
    {
        Delegate d;
        if (!listeners.TryGetValue(evt, out d))
            return;
        // Remove takes out the last matching occurrence and returns null when nothing is left.
        d = Delegate.Remove(d, handler);
        if (d == null)
            listeners.Remove(evt);
        else
            listeners[evt] = d;
    }
}
