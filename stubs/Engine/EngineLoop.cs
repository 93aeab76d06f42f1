// Stand-in for the Unity engine's player loop, Time and Input: not Unity's code; written from the
// game's scripts. EngineLoop is not Unity API: the host (or a test) drives frames through it.
// Game time is kept in a double; times are compared with a 1e-4 tolerance.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public static class EngineLoop
{
    internal const double Epsilon = 1e-4;

    internal sealed class Invocation
    {
        public MonoBehaviour owner;
        public string method;
        public double due;
        public float rate;
    }

    internal static double s_time;
    internal static float s_deltaTime;
    internal static int s_frame;
    internal static readonly List<Transform> s_roots = new List<Transform>();
    internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
    internal static readonly List<Invocation> s_invokes = new List<Invocation>();
    static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
    static readonly HashSet<KeyCode> s_keysNextFrame = new HashSet<KeyCode>();
    static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

    // One frame: Start, Update, due coroutines, due invokes, LateUpdate, due destroys.
    public static void RunFrame(float deltaTime)
    {
        s_time += deltaTime;
        s_deltaTime = deltaTime;
        s_frame++;
        s_keysDown.UnionWith(s_keysNextFrame);
        s_keysNextFrame.Clear();

        List<MonoBehaviour> toStart = FindAll<MonoBehaviour>().FindAll(b => b.m_enabledState && !b.m_started);
        foreach (MonoBehaviour b in toStart)
        {
            if (b.m_destroyed || !b.m_enabledState || b.m_started)
                continue;
            b.m_started = true;
            if (b.Call("Start") is IEnumerator routine)
                b.StartCoroutine(routine);
        }
        CallOnStarted("Update");
        foreach (Coroutine c in s_coroutines.ToArray())
        {
            if (c.IsDue)
                c.Step();
        }
        foreach (Invocation inv in s_invokes.ToArray())
        {
            if (s_invokes.Contains(inv) && s_time + Epsilon >= inv.due)
                RunInvoke(inv);
        }
        CallOnStarted("LateUpdate");
        for (int i = 0; i < s_destroys.Count;)
        {
            KeyValuePair<Object, double> entry = s_destroys[i];
            if (s_time + Epsilon < entry.Value)
            {
                i++;
                continue;
            }
            s_destroys.RemoveAt(i);
            Object.DestroyNow(entry.Key);
        }
        s_keysDown.Clear();
    }

    // Runs frames of deltaTime until at least `seconds` of game time have passed.
    public static void Run(float seconds, float deltaTime = 0.05f)
    {
        double end = s_time + seconds;
        while (s_time + Epsilon < end)
            RunFrame(deltaTime);
    }

    // The key counts as pressed (Input.GetKeyDown) during the next frame only.
    public static void PressKey(KeyCode key) => s_keysNextFrame.Add(key);

    // Drops the whole scene without callbacks and resets time, prefs, logs and services.
    public static void NewScene()
    {
        foreach (Transform root in s_roots)
            root.gameObject.Subtree().ForEach(go => go.MarkDestroyed());
        s_roots.Clear();
        s_coroutines.Clear();
        s_invokes.Clear();
        s_destroys.Clear();
        s_keysNextFrame.Clear();
        s_keysDown.Clear();
        s_time = 0;
        s_deltaTime = 0;
        s_frame = 0;
        PlayerPrefs.DeleteAll();
        RemoteSettings.Clear();
        lock (Debug.Lines)
            Debug.Lines.Clear();
        Application.loadedLevelName = "";
        Social.Reset();
        Advertisements.Advertisement.Reset();
        GooglePlayGames.PlayGamesPlatform.DeviceAccountId = null;
    }

    // Components of type T on active objects, in hierarchy order.
    internal static List<T> FindAll<T>()
    {
        var list = new List<T>();
        foreach (Transform root in s_roots.ToArray())
            root.CollectComponents(list);
        return list;
    }

    internal static void ScheduleDestroy(Object obj, float delay) => s_destroys.Add(new KeyValuePair<Object, double>(obj, s_time + delay));
    internal static void StopCoroutines(MonoBehaviour owner) => s_coroutines.FindAll(c => c.m_owner == owner).ForEach(c => c.Stop());
    internal static bool IsKeyDown(KeyCode key) => s_keysDown.Contains(key);

    // A destroyed behaviour's coroutines and invokes end.
    internal static void Forget(MonoBehaviour owner)
    {
        StopCoroutines(owner);
        s_invokes.RemoveAll(inv => ReferenceEquals(inv.owner, owner));
    }

    static void RunInvoke(Invocation inv)
    {
        if (inv.rate > 0)
            inv.due += inv.rate;
        else
            s_invokes.Remove(inv);
        if (inv.owner.HasMethod(inv.method))
            inv.owner.Call(inv.method);
        else
            Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
    }

    static void CallOnStarted(string method)
    {
        foreach (MonoBehaviour b in FindAll<MonoBehaviour>())
        {
            if (!b.m_destroyed && b.m_enabledState && b.m_started && b.HasMethod(method))
                b.Call(method);
        }
    }
}

public static class Time
{
    public static float time => (float)EngineLoop.s_time;
    public static float deltaTime => EngineLoop.s_deltaTime;
}

public enum KeyCode
{
    None,
    Return,
}

public static class Input
{
    public static bool GetKeyDown(KeyCode key) => EngineLoop.IsKeyDown(key);
}
