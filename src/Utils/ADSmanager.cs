/*
 * Singleton that chooses among ad networks by priority. Init reads the start delay and registers
 * Unity Ads and AdMob; each network is initialized separately, so a failure in one only logs a
 * warning. IsReady and Show sort the networks by ascending GetPriority, re-read on each call, and
 * use the first ready one. Show records the time, reports to AnalyticsManager and adjusts
 * NoAdsCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils.ADS;
using Utils.ADS.Networks;
using Utils.Analytics;

namespace Utils
{
    public class AdsManager
    {
        private List<IAdNetwork> m_networks = new List<IAdNetwork>();
        /// <summary>
        /// Starts far in the past so the first ShowInStart passes the delay check: at Time.time 5
        /// the gap is 10005 seconds, above the default 360.
        /// </summary>
        private float m_oldShowTime = -10000;
        private static AdsManager s_adsManager;

        public int NoAdsCount { get; set; }

        public static AdsManager Instance
        {
            get
            {
                if (s_adsManager == null)
                    s_adsManager = new AdsManager();
                return s_adsManager;
            }
        }


        /// <summary>
        /// Seconds, defaulting to six minutes; Init replaces it with the ADS_StartDelay remote
        /// value.
        /// </summary>
        int m_showStartedAdsDelay = 6 * 60;
        public void Init()
        {
            Debug.Log("AdsManager - init");
            m_showStartedAdsDelay = UnityEngine.RemoteSettings.GetInt("ADS_StartDelay", 6 * 60);

            // Clearing first lets Init run again without registering duplicate networks.
            m_networks.Clear();
            m_networks.Add(new NetworkUnityAds ());
            m_networks.Add(new NetworkAdmob());


            foreach (var item in m_networks)
            {
                try
                {
                    item.Init();
                }
                catch (Exception ex)
                {
                    Debug.LogWarning(ex.ToString());
                }
            }
        }

        public bool IsReady()
        {
            // Lower priority values come first; List.Sort is not stable, so networks with equal
            // priority may be tried in either order.
            m_networks.Sort((IAdNetwork a, IAdNetwork b) =>
            {
                return a.GetPriority().CompareTo(b.GetPriority());
            });
            foreach (var item in m_networks)
            {
                if(item.IsReady(EPlaceType.VIDEO_ADS))
                {
                    return true;
                }
            }

            Debug.Log("AdsManager - ads not ready");
            return false;
        }

        public bool ShowInStart()
        {
            if(Time.time - m_oldShowTime > m_showStartedAdsDelay)
            {
                return Show();
            }
            return false;
        }
        public bool Show()
        {
            // A VIP user counts as a success without asking any network, and neither NoAdsCount
            // nor the show time changes.
            if (IAP.IsVipUser())
            {
                Debug.Log("AdsManager::Show - VIP user");
                return true;
            }
            bool ok = false;
            m_networks.Sort((IAdNetwork a, IAdNetwork b) =>
            {
                return a.GetPriority().CompareTo(b.GetPriority());
            });
            foreach (var item in m_networks)
            {
                if(item.IsReady(EPlaceType.VIDEO_ADS))
                {
                    if (item.Show(EPlaceType.VIDEO_ADS))
                    {
                        Debug.Log("AdsManager::Show - success");
                        AnalyticsManager.Instance.OnRequestShowAds(item.Name, true);
                        m_oldShowTime = Time.time;
                        ok = true;
                        break;
                    }
                }
            }

            // NoAdsCount goes down by one on each success and up by one on each failure, with no
            // floor, so it can go below zero.
            if(ok)
            {
                NoAdsCount--;
            }
            else
            {
                Debug.Log("AdsManager::Show - fauled");
                AnalyticsManager.Instance.OnRequestShowAds("PELSARA Ad Network", false);
                NoAdsCount++;
            }

            return ok;
            
        }


    }
}
