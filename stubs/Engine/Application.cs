// Stand-in for the Unity engine's Debug, Application, PlayerPrefs and RemoteSettings: not Unity's
// code; written from the game's scripts. Everything is kept in memory; LoadLevel only records the
// name (no scene is swapped).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine;

public static class Debug
{
    // Stand-in only: every logged line, for the host and tests to read.
    public static readonly List<string> Lines = new List<string>();

    public static void Log(object message) => Write(Text(message));
    public static void LogWarning(object message) => Write("Warning: " + Text(message));
    public static void LogError(object message) => Write("Error: " + Text(message));
    static string Text(object message) => message == null ? "Null" : message.ToString();

    static void Write(string line)
    {
        lock (Lines)
            Lines.Add(line);
        Console.WriteLine(line);
    }
}

public enum NetworkReachability
{
    NotReachable,
    ReachableViaCarrierDataNetwork,
    ReachableViaLocalAreaNetwork,
}

public enum SystemLanguage
{
    English,
    Russian,
    Polish,
}

public static class Application
{
    public static string loadedLevelName { get; internal set; } = "";

    public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
    public static SystemLanguage systemLanguage => SystemLanguage.English;

    public static void LoadLevel(string name)
    {
        loadedLevelName = name;
        Debug.Log("LoadLevel " + name);
    }
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

    public static int GetInt(string key, int defaultValue = 0) => s_values.TryGetValue(key, out object v) && v is int ? (int)v : defaultValue;
    public static string GetString(string key, string defaultValue = "") => s_values.TryGetValue(key, out object v) && v is string ? (string)v : defaultValue;
    public static void SetInt(string key, int value) => s_values[key] = value;
    public static void SetString(string key, string value) => s_values[key] = value;
    public static void DeleteAll() => s_values.Clear();

    public static void Save()
    {
    }
}

// Answers what the host set with Set, else the default.
public static class RemoteSettings
{
    static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

    public static int GetInt(string key, int defaultValue = 0) =>
        s_values.TryGetValue(key, out object v) ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : defaultValue;

    public static bool GetBool(string key, bool defaultValue = false) =>
        s_values.TryGetValue(key, out object v) ? Convert.ToBoolean(v, CultureInfo.InvariantCulture) : defaultValue;

    // Stand-in only: the host sets a remote value.
    public static void Set(string key, object value) => s_values[key] = value;
    internal static void Clear() => s_values.Clear();
}
