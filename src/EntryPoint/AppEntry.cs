using Core;
using MMO.Client.Unity.Operations;
using Reseption;
using UI;
using UnityEngine;
using Utils;
using Utils.Analytics;

namespace EntryPoint
{
    /// <summary>
    /// The start scene's entry: makes the game and the reception client, restores the saved
    /// language, starts ads and analytics, and logs in to the reception server at m_rcAddress with
    /// the stored access token.
    /// </summary>
    public class AppEntry : MonoBehaviour
    {
        public string m_rcAddress;

        void Awake()
        {
            Game.Instance = new Game();
            RcClient.Instance = new RcClient();
            LocalizedText.SelectLanguage((ELanguage)PlayerPrefs.GetInt("language", (int)ELanguage.EN));
            AdsManager.Instance.Init();
            RcClient.Instance.Login(m_rcAddress, LocalStorage.Instance.m_accessToken, OnLogin);
        }

        void OnLogin(IOperationHandler handler, EOpRet ret)
        {
            AnalyticsManager.Instance.OnLogin(ret == EOpRet.Success, Application.internetReachability.ToString(), ret.ToString());
            if (ret == EOpRet.Success)
                AnalyticsManager.Instance.Init(RcClient.Instance.Rc.AccountId.ToString());
        }

        public static void DestroyGameObject(GameObject go, float delay = 0.0f)
        {
            Destroy(go, delay);
        }
    }
}
