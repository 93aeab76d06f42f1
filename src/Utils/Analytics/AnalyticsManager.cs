/*
 * Singleton that turns game events into named analytics events with parameter dictionaries and
 * sends each one through CustomEvent to Unity Analytics, Fabric Answers and Firebase Analytics.
 * Each public event method fixes the event name and builds its parameters, often adding the
 * device's system language. OnRequestShowAds also keeps a persistent count of successful ad shows
 * in PlayerPrefs and emits milestone events. Init sets only the Unity Analytics user id, and
 * SetUserProperty goes only to Firebase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Fabric.Answers;
using Firebase.Analytics;

namespace Utils.Analytics
{
    public class AnalyticsManager
    {
        private static AnalyticsManager s_manager;
        public static AnalyticsManager Instance
        {
            get
            {
                if (s_manager == null)
                    s_manager = new AnalyticsManager();
                return s_manager;
            }
        }

        public void Init(string clientId)
        {
            UnityEngine.Analytics.Analytics.SetUserId(clientId);
        }

        public void SetUserProperty(string name, string value)
        {
            FirebaseAnalytics.SetUserProperty(name, value);
        }

        /// <summary>
        /// The price goes under money when isHardPrice is true and under golds otherwise, and the
        /// other key holds 0. Hard-price purchases use the BuyHat_Prem event name. Example: price
        /// 100 with isHardPrice false sends BuyHat with money 0 and golds 100.
        /// </summary>
        public void OnBuyHat(string name, int price, bool isHardPrice, bool isVip)
        {
            int hard = 0;
            int soft = 0;
            if (isHardPrice)
            {
                hard = price;
            }
            else
            {
                soft = price;
            }
            if (isHardPrice == false)
                CustomEvent("BuyHat", new Dictionary<string, object>() { { "name", name }, { "money", hard }, { "golds", soft }, { "vip", isVip } });
            else
                CustomEvent("BuyHat_Prem", new Dictionary<string, object>() { { "name", name }, { "money", hard }, { "golds", soft }, { "vip", isVip } });
        }

        public void OnLobbyRestart(string name, string err)
        {
            CustomEvent("LobbyRestart", new Dictionary<string, object>() { { "name", name }, { "error", err }, { "language", Application.systemLanguage.ToString()} });
        }

        public void StartLobbyWithGroup()
        {
            CustomEvent("start_group_game", new Dictionary<string, object>() { { "language", Application.systemLanguage.ToString() } });
        }

        public void FirstStart()
        {
            CustomEvent("first_start", new Dictionary<string, object>() { { "language", Application.systemLanguage.ToString() } });
        }


        public void OnBuyWeapon(string name)
        {
            CustomEvent("buy_consumable", new Dictionary<string, object>() { { "name", name} });
        }

        /// <summary>
        /// All three values are sent as strings, so Firebase receives them as text parameters.
        /// </summary>
        public void OnLogin(bool success, string internet, string err)
        {
            CustomEvent("login", new Dictionary<string, object>() { { "success", success.ToString() }, { "internet", internet.ToString () }, { "err", err.ToString() } });
        }

        /// <summary>
        /// The caller's dictionary is passed on unchanged; only its int, bool, string and float
        /// values reach Firebase.
        /// </summary>
        public void OnBattleEnd(Dictionary<string, object> param)
        {
            CustomEvent("on_battle_end", param);
        }

        public void OnBattleWinEnd()
        {
            CustomEvent("on_battle_end_win", new Dictionary<string, object>() { });
        }
        public void OnStartBattle()
        {
            CustomEvent("start_battle", new Dictionary<string, object>() {});
        }

        public void OnPlayerSpawn()
        {
            CustomEvent("on_player_spawn", new Dictionary<string, object>() { });
        }

        public void OnStartGameRules()
        {
            CustomEvent("start_game_rules", new Dictionary<string, object>() { });
        }

        /// <summary>
        /// Uses the same money and golds split as OnBuyHat, under the BuyParachute event names.
        /// </summary>
        public void OnBuyParachute(string name, int price, bool isHardPrice, bool isVip)
        {
            int hard = 0;
            int soft = 0;
            if (isHardPrice)
            {
                hard = price;
            }
            else
            {
                soft = price;
            }
            if (isHardPrice == false)
                CustomEvent("BuyParachute", new Dictionary<string, object>() { { "name", name }, { "money", hard }, { "golds", soft }, { "vip", isVip } });
            else
                CustomEvent("BuyParachute_Prem", new Dictionary<string, object>() { { "name", name }, { "money", hard }, { "golds", soft }, { "vip", isVip } });
        }

        /// <summary>
        /// RequestShowAds is sent on every call, successful or not, with the network name. Only
        /// successful shows raise the count, which is saved to PlayerPrefs immediately and so
        /// carries over to the next app start.
        /// </summary>
        public void OnRequestShowAds(string adsName, bool valid)
        {
            CustomEvent("RequestShowAds", new Dictionary<string, object>() { {"networkId", adsName }, { "language", Application.systemLanguage.ToString() }});
            if(valid)
            {
                int count = PlayerPrefs.GetInt("OnRequestShowAds", 0);
                ++count;
                PlayerPrefs.SetInt("OnRequestShowAds", count);
                PlayerPrefs.Save();
                // Each milestone fires when the count equals 5, 20, 50, 100, 150, 250, 500, 750,
                // 1000 or 2000. The 20th success sends show_ads_20, while the 21st matches no case
                // and sends nothing extra.
                switch (count)
                {
                    case 5:
                        OnShowAdsImpl(count);
                        break;
                    case 20:
                        OnShowAdsImpl(count);
                        break;
                    case 50:
                        OnShowAdsImpl(count);
                        break;
                    case 100:
                        OnShowAdsImpl(count);
                        break;
                    case 150:
                        OnShowAdsImpl(count);
                        break;
                    case 250:
                        OnShowAdsImpl(count);
                        break;
                    case 500:
                        OnShowAdsImpl(count);
                        break;
                    case 750:
                        OnShowAdsImpl(count);
                        break;
                    case 1000:
                        OnShowAdsImpl(count);
                        break;
                    case 2000:
                        OnShowAdsImpl(count);
                        break;
                    default:
                        break;
                }
            }
            
        }
        /// <summary>
        /// Builds the event name from the count, so each milestone is its own event, carrying only
        /// the language.
        /// </summary>
        private void OnShowAdsImpl(int count)
        {
            CustomEvent("show_ads_" + count.ToString(), new Dictionary<string, object>() { { "language", Application.systemLanguage.ToString() } });
        }
        public void OnDisconnectFromBattle(string serverName)
        {
            CustomEvent("DisconnectFromBattle", new Dictionary<string, object>() { { "server", serverName }, { "language", Application.systemLanguage.ToString() } });
        }

        public void SetCurrentScreen(string screenName, string className)
        {
        }

        public void OnShowOurBanner()
        {
            CustomEvent("ShowOurBanner", new Dictionary<string, object>() { { "language", Application.systemLanguage.ToString() } });
        }

        /// <summary>
        /// Each backend is called in its own try block, so an exception from one is logged and the
        /// remaining backends still receive the event.
        /// </summary>
        void CustomEvent(string name, Dictionary<string, object> param)
        {
            try
            {
                UnityEngine.Analytics.Analytics.CustomEvent(name, param);
            }
            catch
            {
                Debug.LogError("Anal:Unity - error");
            }

            try
            {
                Answers.LogCustom(name, param);
            }
            catch
            {
                Debug.LogError("Anal:Fabric - error");
            }

            try
            {
                // Firebase takes typed parameters, so each value is matched by its exact runtime
                // type. Bools become 1 or 0, and values of any other type, such as long or double,
                // are dropped. A null value throws at GetType, which ends the loop and skips the
                // Firebase event for that call.
                List<Parameter> list = new List<Parameter>();
                foreach (var item in param)
                {
                    if (item.Value.GetType() == typeof(int))
                    {
                        list.Add(new Parameter(item.Key, (int)(item.Value)));
                    }
                    if (item.Value.GetType() == typeof(bool))
                    {
                        list.Add(new Parameter(item.Key, ((bool)(item.Value) ? 1 : 0)));
                    }
                    if (item.Value.GetType() == typeof(string))
                    {
                        list.Add(new Parameter(item.Key, (string)(item.Value)));
                    }
                    if (item.Value.GetType() == typeof(float))
                    {
                        list.Add(new Parameter(item.Key, (float)(item.Value)));
                    }

                }
                FirebaseAnalytics.LogEvent(name, list.ToArray());

            }
            catch
            {
                Debug.LogError("Anal:Fabric - error");
            }
        }
    }
}
