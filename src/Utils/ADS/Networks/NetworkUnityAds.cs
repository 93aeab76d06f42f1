/*
 * Adapts the Unity Ads SDK to IAdNetwork, using the fixed "video" placement for every EPlaceType.
 * The enable flag and priority (default 2) come from Unity Remote Settings. Show reports true once
 * the request is made, without waiting for a result.
 */
using UnityEngine.Advertisements;

namespace Utils.ADS.Networks
{
    public class NetworkUnityAds : IAdNetwork
    {
        public NetworkUnityAds()
        {

        }

        public string Name
        {
            get
            {
                return "UnityAds";
            }
        }
        public void Init()
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }

        public bool IsEnable()
        {
            return UnityEngine.RemoteSettings.GetBool("ADS_UnityAds", true);
        }

        public int GetPriority()
        {
            return UnityEngine.RemoteSettings.GetInt("ADS_UnityAds_Priority", 2);
        }

        public bool IsReady(EPlaceType place)
        {
            return Advertisement.IsReady("video");
        }

        public bool Show(EPlaceType place)
        {
            Advertisement.Show("video");
            return true;
        }
    }
}
