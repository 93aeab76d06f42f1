/*
 * Profile dialog: every frame it refreshes the player name and the VIP end time, showing "No" when
 * VIP is off. Google Play sync activates Play Games, signs in the local user and sends that user's
 * id in a TrySaveLoadAcc request. A successful reply clears the account list and, when other
 * accounts come back, adds one button per account. Picking an account stores its key as the access
 * token, saves local storage, disconnects and loads the Start scene.
 */
using UnityEngine;
using UnityEngine.UI;

using MMO.Client.Unity.Operations;
using MMO.Common;
using MMO.Common.Operations;
using System.Security.Cryptography;

namespace UI
{
    public class UserProfileDlg : MonoBehaviour
    {
        public ChangeNameDlg m_changeNameDlg;
        public Transform m_selectAccountDlg;
        public Transform m_accountsList;
        public Button m_accountListPref;
        public Transform m_googleOk;
        public SelectCharacterScreen m_root;

        public Text m_vipTime;
        public Text m_playerName;

        void Update()
        {
            if (!Reseption.RcClient.Instance.Rc.IsVip)
            {
                m_vipTime.text = "No";
            }
            else
            {
                m_vipTime.text = Core.Game.Time2Str(Reseption.RcClient.Instance.Rc.VipEndSecondsTime);
            }

            m_playerName.text = Reseption.RcClient.Instance.Rc.UserName;
        }

        public void OnPressBuyVip()
        {
            gameObject.SetActive(false);
            m_root.OnPressShowBuyGoldsDlg();
        }

        public void OnPressChangeName()
        {
            m_changeNameDlg.gameObject.SetActive(true);
        }

        public void OnPressChangeNameClose()
        {
            m_changeNameDlg.gameObject.SetActive(false);
        }

        public void OnPressCloseSelectAcc()
        {
            m_selectAccountDlg.gameObject.SetActive(false);   
        }

        public void OnPressSynchGooglePlay()
        {
            GooglePlayGames.PlayGamesPlatform.Activate();

            // Sync continues only on a successful sign-in; a failure leaves the dialog unchanged.
            UnityEngine.Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    UM_OnPlayerConnected();
                }
            });
        }

        private void UM_OnPlayerConnected()
        {
            string accToken = UnityEngine.Social.localUser.id;

            MMO.Client.Unity.Operations.Cl2Rc_TrySaveLoadAcc.SendRequest(Reseption.RcClient.Instance.Rc, EAccSynchType.GooglePlay, accToken, Responce_Cl2Rc_TrySaveLoadAcc);
        }

        private void Responce_Cl2Rc_TrySaveLoadAcc(IOperationHandler handler, EOpRet ret)
        {
            // Any result other than Success leaves the list and the marks as they were.
            if (ret != EOpRet.Success) return;

            // Destroy is deferred to the end of the frame, so the child count stays fixed while
            // this loop runs.
            for(int i=0; i < m_accountsList.childCount; ++i)
            {
                Destroy(m_accountsList.GetChild(i).gameObject);
            }

            var res = handler as MMO.Client.Unity.Operations.Cl2Rc_TrySaveLoadAcc.Handler;

            // The OK mark shows only when the response carries no error code.
            if (res.Response.m_error == 0)
                m_googleOk.gameObject.SetActive(true);

            if(res.Response.m_error == 0 && res.Response.m_otherAccounts.Count > 0)
            {
                m_selectAccountDlg.gameObject.SetActive(true);
                // Each key is later stored as the access token; its value becomes the button
                // label.
                foreach(var key in res.Response.m_otherAccounts.Keys)
                {
                    Button button = Instantiate(m_accountListPref);
                    button.transform.SetParent(m_accountsList, false);

                    button.transform.GetComponentInChildren<Text>().text = res.Response.m_otherAccounts[key];

                    // The per-iteration copy keeps each listener bound to its own key.
                    string lKey = key;
                    button.onClick.AddListener(() =>
                    {
                        Core.LocalStorage.Instance.m_accessToken = lKey;
                        Core.LocalStorage.Instance.Save();

                        // The token is saved before disconnecting, so it is already stored when
                        // the Start scene loads.
                        Reseption.RcClient.Instance.Disconnect();
                        Application.LoadLevel("Start");
                    });
                }
            }
        }
    }
}
