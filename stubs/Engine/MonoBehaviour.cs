// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions: not Unity's
// code; written from the game's scripts. Lifecycle methods (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy) are found by name through reflection, any visibility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

    internal bool m_awoken;
    internal bool m_enabledState; // OnEnable ran and OnDisable has not run since
    internal bool m_started;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine == null || m_destroyed || !gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        var coroutine = new Coroutine(this, routine);
        EngineLoop.s_coroutines.Add(coroutine);
        coroutine.Step();
        return coroutine;
    }

    public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);
    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0.0f);

    // A repeatRate of 0 or less calls the method once.
    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        var invocation = new EngineLoop.Invocation { owner = this, method = methodName, rate = repeatRate };
        invocation.due = EngineLoop.s_time + time;
        EngineLoop.s_invokes.Add(invocation);
    }

    internal override void OnEnabledChanged() => UpdateState();

    // Awake the first time the object is active in hierarchy, then OnEnable/OnDisable as
    // active && enabled changes; an inactive object's coroutines stop.
    internal void UpdateState()
    {
        if (m_destroyed)
            return;
        if (!gameObject.activeInHierarchy)
        {
            EngineLoop.StopCoroutines(this);
            SetEnabledState(false);
            return;
        }
        if (!m_awoken)
        {
            m_awoken = true;
            Call("Awake");
        }
        SetEnabledState(enabled && gameObject.activeInHierarchy && !m_destroyed);
    }

    void SetEnabledState(bool value)
    {
        if (m_enabledState == value)
            return;
        m_enabledState = value;
        Call(value ? "OnEnable" : "OnDisable");
    }

    internal void CallOnDisableForDestroy() => SetEnabledState(false);

    internal void CallOnDestroy()
    {
        if (!m_awoken || m_destroyed)
            return;
        m_awoken = false;
        Call("OnDestroy");
    }

    internal bool HasMethod(string method) => FindMethod(GetType(), method) != null;

    // Calls the named parameterless method if it exists; an exception is logged, not thrown.
    internal object Call(string method)
    {
        MethodInfo info = FindMethod(GetType(), method);
        try
        {
            return info?.Invoke(this, null);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError((e.InnerException ?? e).ToString());
            return null;
        }
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        if (s_methods.TryGetValue((type, name), out MethodInfo found))
            return found;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            found = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
        return s_methods[(type, name)] = found;
    }
}

public class YieldInstruction
{
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float m_seconds;

    public WaitForSeconds(float seconds) => m_seconds = seconds;
}

// A running coroutine: a stack of iterators (a yielded IEnumerator runs nested on top).
public sealed class Coroutine : YieldInstruction
{
    internal readonly MonoBehaviour m_owner;
    readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
    internal bool m_done;
    int m_lastFrame;
    double m_resumeAt;
    Coroutine m_waitFor;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        m_owner = owner;
        m_stack.Push(routine);
    }

    internal bool IsDue => !m_done && m_lastFrame != EngineLoop.s_frame
        && (m_waitFor == null || m_waitFor.m_done)
        && EngineLoop.s_time + EngineLoop.Epsilon >= m_resumeAt;

    // Runs the coroutine up to its next yield (or to its end).
    internal void Step()
    {
        m_lastFrame = EngineLoop.s_frame;
        m_resumeAt = double.NegativeInfinity;
        m_waitFor = null;
        while (m_stack.Count > 0)
        {
            IEnumerator top = m_stack.Peek();
            bool more;
            try
            {
                more = top.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                break;
            }
            if (m_done)
                return; // stopped from inside its own step
            if (!more)
            {
                m_stack.Pop();
                continue;
            }
            object yielded = top.Current;
            if (yielded is IEnumerator nested)
            {
                m_stack.Push(nested); // runs at once; this one goes on when it ends
                continue;
            }
            if (yielded is Coroutine other)
            {
                if (other.m_done)
                    continue;
                m_waitFor = other;
            }
            else if (yielded is WaitForSeconds wait)
                m_resumeAt = EngineLoop.s_time + wait.m_seconds;
            return; // null or anything else: the next frame
        }
        Stop();
        // Those waiting on this one go on at once.
        foreach (Coroutine waiter in EngineLoop.s_coroutines.ToArray())
        {
            if (waiter.m_waitFor == this && !waiter.m_done)
                waiter.Step();
        }
    }

    internal void Stop()
    {
        m_done = true;
        m_stack.Clear();
        EngineLoop.s_coroutines.Remove(this);
    }
}
