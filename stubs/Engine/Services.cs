// Stand-ins for the outside services the scripts call (Unity Analytics, Unity Ads, Google Mobile
// Ads, Fabric Answers, Firebase Analytics, Google Play Games with Social.localUser): not their code;
// written from the game's scripts. Nothing leaves the process: each call is logged, one line each,
// through Debug.Log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    static class ServiceLog
    {
        // " {key=value, ...}" in the pairs' order ("" for no data).
        public static string Pairs(IEnumerable<KeyValuePair<string, object>> data) =>
            data == null ? "" : " {" + string.Join(", ", data.Select(p => p.Key + "=" + Value(p.Value))) + "}";

        public static string Value(object value) => value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    // Signs in through the active platform: Google Play Games once activated, with the account the
    // host set in PlayGamesPlatform.DeviceAccountId; otherwise the sign-in fails.
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public string id { get; private set; } = "";

            public void Authenticate(Action<bool> callback)
            {
                string account = GooglePlayGames.PlayGamesPlatform.DeviceAccountId;
                bool ok = s_playGamesActive && !string.IsNullOrEmpty(account);
                if (ok)
                    id = account;
                Debug.Log("Social.localUser.Authenticate " + (ok ? "signed in, id " + id : "failed"));
                callback(ok);
            }
        }

        internal static bool s_playGamesActive;
        static LocalUser s_localUser = new LocalUser();

        public static ILocalUser localUser => s_localUser;

        internal static void Reset()
        {
            s_playGamesActive = false;
            s_localUser = new LocalUser();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string name) => Log("Analytics.CustomEvent " + name);
        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data) => Log("Analytics.CustomEvent " + name + ServiceLog.Pairs(data));
        public static AnalyticsResult SetUserId(string id) => Log("Analytics.SetUserId " + id);

        static AnalyticsResult Log(string line)
        {
            Debug.Log(line);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    // Once initialised, an ad is ready at once.
    public static class Advertisement
    {
        static bool s_initialized;

        public static bool IsReady(string placementId) => s_initialized;
        public static void Show(string placementId) => Debug.Log("Advertisement.Show " + placementId);
        internal static void Reset() => s_initialized = false;

        public static void Initialize(string gameId)
        {
            s_initialized = true;
            Debug.Log("Advertisement.Initialize " + gameId);
        }
    }
}

namespace GoogleMobileAds.Api
{
    using UnityEngine;

    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("MobileAds.Initialize " + appId);
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    // LoadAd loads at once; Show uses the ad up. Destroy does not log (the game calls it from a
    // finalizer).
    public class InterstitialAd
    {
        readonly string m_adUnitId;
        bool m_loaded;

        public InterstitialAd(string adUnitId) => m_adUnitId = adUnitId;
        public bool IsLoaded() => m_loaded;
        public void Destroy() => m_loaded = false;

        public void LoadAd(AdRequest request)
        {
            m_loaded = true;
            Debug.Log("InterstitialAd.LoadAd " + m_adUnitId);
        }

        public void Show()
        {
            Debug.Log("InterstitialAd.Show " + m_adUnitId);
            m_loaded = false;
        }
    }
}

namespace Fabric.Answers
{
    using UnityEngine;

    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes) =>
            Debug.Log("Answers.LogCustom " + eventName + ServiceLog.Pairs(customAttributes));
    }
}

namespace Firebase.Analytics
{
    using UnityEngine;

    public class Parameter
    {
        readonly string m_text; // "name=value"

        public Parameter(string name, long value) => m_text = name + "=" + ServiceLog.Value(value);
        public Parameter(string name, double value) => m_text = name + "=" + ServiceLog.Value(value);
        public Parameter(string name, string value) => m_text = name + "=" + ServiceLog.Value(value);
        public override string ToString() => m_text;
    }

    public static class FirebaseAnalytics
    {
        public static void SetUserProperty(string name, string property) =>
            Debug.Log("FirebaseAnalytics.SetUserProperty " + name + "=" + property);

        public static void LogEvent(string name, params Parameter[] parameters) =>
            Debug.Log("FirebaseAnalytics.LogEvent " + name + " {" + string.Join(", ", parameters ?? new Parameter[0]) + "}");
    }
}

namespace GooglePlayGames
{
    using UnityEngine;

    public class PlayGamesPlatform
    {
        // Stand-in only: the account the device is signed in with (null or empty: none).
        public static string DeviceAccountId { get; set; }

        // Makes Google Play Games the active Social platform.
        public static void Activate()
        {
            Social.s_playGamesActive = true;
            Debug.Log("PlayGamesPlatform.Activate");
        }
    }
}
