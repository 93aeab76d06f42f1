/*
 * Wraps a Google Mobile Ads interstitial behind IAdNetwork. Init starts the SDK and loads one
 * interstitial, and IsReady reports whether that load finished. Show displays the ad and then
 * calls Init again to load the next one. The enable flag and priority are read from Unity Remote
 * Settings.
 */
using UnityEngine;


using GoogleMobileAds.Api;


namespace Utils.ADS
{
    public enum EPlaceType
    {
        VIDEO_ADS,
    }
}

namespace Utils.ADS.Networks
{
    public class NetworkAdmob : IAdNetwork
    {
        private InterstitialAd m_interstitial;

        public NetworkAdmob()
        {

        }

        public string Name
        {
            get
            {
                return "AdMob";
            }
        }

        ~NetworkAdmob()
        {
            if (m_interstitial != null)
            {
                m_interstitial.Destroy();
            }
        }

        /// <summary>
        /// AdsManager tries lower numbers first, so the default of 1 puts AdMob ahead of Unity Ads
        /// unless Remote Settings override it.
        /// </summary>
        public int GetPriority()
        {
            return UnityEngine.RemoteSettings.GetInt("ADS_AdMob_Priority", 1);
        }
        public void Init()
        {
            // Initialize the Google Mobile Ads SDK.
            MobileAds.Initialize("YOUR_ADMOB_APP_ID");

            this.m_interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();
            // Load the interstitial with the request.
            this.m_interstitial.LoadAd(request);
        }

        public bool IsEnable()
        {
            return UnityEngine.RemoteSettings.GetBool("ADS_AdMob", true);
        }
        public bool IsReady(EPlaceType place)
        {
            if (m_interstitial == null)
                return false;
            return m_interstitial.IsLoaded();
        }

        /// <summary>
        /// Does not check IsLoaded; callers check IsReady first. The Init that follows replaces
        /// m_interstitial with a new load, so IsReady stays false until that load completes.
        /// </summary>
        public bool Show(EPlaceType place)
        {
            if (m_interstitial == null)
                return false;
            this.m_interstitial.Show();
            Init();
            return true;
        }

    }
}
