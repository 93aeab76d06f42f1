/*
 * Ban dialog for a chat user. ChannelId, AcclId, UserName and Message must be set before the
 * object is enabled, since OnEnable copies UserName into the label and hides the duration buttons.
 * OnActivateBanHammer reveals those buttons, and Ban passes the chosen hours with the stored
 * fields to TryBanChat, then hides the dialog.
 */
using Reseption;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.Social.Chat
{
    public class ChatBanHammerDlg : MonoBehaviour 
    {
        public Text m_userName;
        public Transform m_buttons;

        public int ChannelId
        {
            get;
            set;
        }

        public int AcclId
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        void OnEnable()
        {
            m_userName.text = UserName;
            m_buttons.gameObject.SetActive(false);
        }

        public void OnActivateBanHammer()
        {
            m_buttons.gameObject.SetActive(true);
        }

        public void Ban(int iHours)
        {
            RcClient.Instance.Rc.TryBanChat(ChannelId, UserName, Message, iHours, AcclId);
            Exit();
        }

        public void Exit()
        {
            gameObject.SetActive(false);
        }
    }
}
