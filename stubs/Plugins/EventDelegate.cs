// Stand-in for NGUI (not the real plug-in): EventDelegate, a callback or a target's method by name, kept in lists.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    // Target and method name are what a prefab saves; Instantiate copies them (and points the
    // target at the copy). The callback itself is never copied.
    [SerializeField] private MonoBehaviour mTarget;
    [SerializeField] private string mMethodName;
    private Callback mCallback;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        mCallback = call;
        MonoBehaviour owner = call == null ? null : call.Target as MonoBehaviour;
        if (owner != null)
        {
            mTarget = owner;
            mMethodName = call.Method.Name;
        }
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public MonoBehaviour target
    {
        get { return mTarget; }
        set
        {
            mTarget = value;
            mCallback = null;
        }
    }

    public string methodName
    {
        get { return mMethodName; }
        set
        {
            mMethodName = value;
            mCallback = null;
        }
    }

    /// <summary>Calls the callback, else the target's parameterless method named methodName
    /// (public or not, declared on its class or a base class). False when there is nothing to call.</summary>
    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
            return false;
        MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
        if (method == null)
        {
            Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + "()");
            return false;
        }
        try
        {
            method.Invoke(mTarget, null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
            if (m != null)
                return m;
        }
        return null;
    }

    /// <summary>Same callback, or same target and method name.</summary>
    bool Matches(EventDelegate other)
    {
        if (ReferenceEquals(this, other))
            return true;
        if (mCallback != null && other.mCallback != null)
            return mCallback == other.mCallback;
        return mTarget != null && mTarget == other.mTarget && mMethodName == other.mMethodName;
    }

    /// <summary>Runs every delegate of the list; delegates added or removed meanwhile wait for the next run.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (EventDelegate del in list.ToArray())
            if (del != null)
                del.Execute();
    }

    /// <summary>Adds the callback unless the list already has it; returns the list's delegate for it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null)
            return null;
        EventDelegate added = new EventDelegate(callback);
        foreach (EventDelegate del in list)
            if (del != null && del.Matches(added))
                return del;
        list.Add(added);
        return added;
    }

    /// <summary>Adds the delegate unless the list already has one for the same call.</summary>
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null)
            return;
        foreach (EventDelegate del in list)
            if (del != null && del.Matches(ev))
                return;
        list.Add(ev);
    }

    /// <summary>Replaces the list's content with this one callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
            return null;
        list.Clear();
        return Add(list, callback);
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null)
            return;
        list.Clear();
        Add(list, del);
    }
}
