/*
 * Holds a comparable value and raises action with the new value whenever Value changes; Dispose,
 * also run by the finalizer, drops every subscriber.
 */
using System;
using UnityEngine;

public class NotificationObject<T> : IDisposable where T : IComparable {
    public delegate void NotificationAction( T t);
    public event NotificationAction action;

    private T data;
    public NotificationObject( T t ) {
        // No subscriber exists yet during construction, so this first assignment notifies no one.
        Value = t;
    }

    public NotificationObject() {

    }

    ~NotificationObject() {
        Dispose();
    }

    public T Value {
        get { return data; }
        set {
            // Values equal by CompareTo raise nothing, and while the stored value is null only
            // another null is skipped.
            if (data != null ? data.CompareTo(value) == 0 : value == null)
                return;
            data = value;
            Notice();
        }
    }

    private void Notice() {
        if (action != null)
            action(data);
    }

    public void Dispose() {
        action = null;
    }
}
