/*
 * Chat panel for the player's group channel during play, following the same message flow as
 * ChatView without tabs or a header. Start hooks submission and opens the group's Chat channel.
 * ActivateChannel reports channel state and resets the list, and OpenChannel replays Rc's cached
 * messages through the same handler that live messages use. OnNewMessage lays out each item over
 * three frames, stacking it from the previous one, and OnSubmitMessage sends typed text unless a
 * chat ban is in force.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Reseption;

using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Reseption;

using EntryPoint;

using UnityEngine;
using UnityEngine.UI;

namespace UI.Social.Chat
{
    public class InGameChatView : MonoBehaviour
    {
        public MessageView m_messagePref;
        public Color m_firstMessageBg;
        public Color m_secondMessageBg;
        public RectTransform m_messagesList;
        public ScrollRect m_view;
        public Input m_input;
        public Scrollbar m_scrollbar;
        public Text m_headerChatName;
        public ChatBanHammerDlg m_banHammerDlg;
        public Button m_inviteToClan;
        public Button m_turnTo;
        public Transform m_menu;
        public Text m_menuUserName;
        public Button m_clanChannel;
        public Button m_globalChannel;

        public bool IsActive(int iId)
        {
            if (m_activeType == EChatMessageType.Chat)
                return false;

            return (m_iActiveChannelId == iId);
        }

        int m_menuUserId;

        void Start()
        {
            m_input.onSubmit += OnSubmitMessage;
            // Group.ChatId is read without a check, so this view must start only while the player
            // is in a group.
            OpenChannel(EChatMessageType.Chat, Reseption.RcClient.Instance.Rc.Group.ChatId);
        }

        public void OnPressName(int accId, string strName)
        {
        }

        /// <summary>
        /// No header is set here; InGameChat also calls this from its own Start.
        /// </summary>
        public void OpenChannel(EChatMessageType eType, int iChannelId)
        {
            ActivateChannel(eType, iChannelId);

            foreach (var msg in Reseption.RcClient.Instance.Rc.GetChatMessages(iChannelId))
            {
                OnChatMessageResponce(msg);
            }
        }

        void ActivateChannel(EChatMessageType eType, int iId)
        {
            // Leaving a Chat channel sends noactive for its id unless the id is 0, meaning none
            // was open; reopening the same group id sends noactive and then active for it.
            if ((m_iActiveChannelId != 0) && (m_activeType == EChatMessageType.Chat))
            {
                MMO.Client.Unity.Operations.Cl2Rc_ChatState.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, EChatSatet.noactive, 0, null);
            }

            if (eType != EChatMessageType.Chat)
                RcClient.Instance.Rc.NotReadedMessages.Remove(iId);

            m_iActiveChannelId = iId;
            m_activeType = eType;

            m_input.gameObject.SetActive(true);

            if (eType == EChatMessageType.Chat)
            {
                MMO.Client.Unity.Operations.Cl2Rc_ChatState.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, EChatSatet.active, 0, null);
            }

            // Items and height are cleared together, because each new item adds its height to the
            // list.
            m_messagesList.sizeDelta = new Vector2(m_messagesList.sizeDelta.x, 0);

            for (int i = 0; i < m_messagesList.childCount; i++)
                AppEntry.DestroyGameObject(m_messagesList.GetChild(i).gameObject);
        }
        private void OnDestroy()
        {
            // Only destruction sends noactive here; OnDisable just drops the message subscription.
            if ((m_iActiveChannelId != 0) && (m_activeType == EChatMessageType.Chat))
            {
                MMO.Client.Unity.Operations.Cl2Rc_ChatState.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, EChatSatet.noactive, 0, null);
            }
        }

        /// <summary>
        /// Stays 0 until a channel opens; submission is refused while it is 0.
        /// </summary>
        private int m_iActiveChannelId = 0;
        private int m_iMessagesCount = 0;

        /// <summary>
        /// Newest item, the position anchor for the next one.
        /// </summary>
        MessageView m_oldMessage;
        EChatMessageType m_activeType;

        public void OnSubmitMessage()
        {
            if (m_input.text.Length == 0 || m_iActiveChannelId == 0)
                return;

            // While ChatBannedMinutesTime is positive, Chat messages are not sent: a local note
            // shows the date the ban ends, e.g. 30 gives now plus 30 minutes as a short date, and
            // the input keeps its text.
            if (m_activeType == EChatMessageType.Chat && RcClient.Instance.Rc.ChatBannedMinutesTime > 0)
            {
                DateTime banTime = DateTime.Now.AddMinutes(RcClient.Instance.Rc.ChatBannedMinutesTime);
                StartCoroutine(OnNewMessage(0, string.Empty, LocalizedText.GetText("SOCIAL.CHAT_BANNED") + banTime.ToShortDateString(), 0, "--:--", 999, false));

                return;
            }

            MMO.Client.Unity.Operations.Cl2Rc_ChatMessage.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, m_activeType, m_input.text, null);
            m_input.text = string.Empty;   
        }

        void OnChatMessageResponce(SChatMessage message)
        {
            // Filters by both id and type, so replayed and live messages for other channels are
            // ignored.
            if (m_iActiveChannelId != message.m_iChannelId || m_activeType != message.m_eType)
                return;

            if (message.m_eType != EChatMessageType.Chat) RcClient.Instance.Rc.NotReadedMessages.Remove(message.m_iChannelId);

            StartCoroutine(OnNewMessage(message.m_iAccId, message.m_strName, message.m_strMessage, message.m_iMessageId, message.m_strTime, message.m_iAccountType, message.m_isVip));
        }

        IEnumerator OnNewMessage(int iAccId, string strName, string strMessage, int id, string strTime, int iAccType, bool isVip)
        {
            MessageView message = Instantiate<MessageView>(m_messagePref);
            message.Level = iAccId;
            message.Name = strName;
            message.Time = strTime;
            message.Message = strMessage;

            message.transform.SetParent(m_messagesList.transform, false);

            // Even ids get m_firstMessageBg and odd ones m_secondMessageBg; ban notes use id 0.
            message.BgColor = (id % 2 == 0) ? m_firstMessageBg : m_secondMessageBg;
            message.AccId = iAccId;

            message.Init(this, iAccType, isVip);

            // Captured before yielding, so each coroutine anchors to the item created just before
            // it.
            var old = m_oldMessage;
            m_oldMessage = message;

            yield return null;
            // After a frame of layout, the item height is the text height plus 20, e.g. 36 becomes
            // 56, and the list grows by 56.
            message.GetComponent<RectTransform>().sizeDelta = new Vector2(message.GetComponent<RectTransform>().sizeDelta.x, 20.0f + message.m_message.GetComponent<RectTransform>().sizeDelta.y);
            m_messagesList.sizeDelta = new Vector2(m_messagesList.sizeDelta.x, m_messagesList.sizeDelta.y + message.GetComponent<RectTransform>().sizeDelta.y);

            yield return null;
            if (old != null)
            {
                // Stacks the item at the previous item's y plus its height; the first item keeps
                // its default position.
                message.transform.localPosition = new Vector3(message.transform.localPosition.x, old.transform.localPosition.y + old.GetComponent<RectTransform>().sizeDelta.y, message.transform.localPosition.z);
            }

            yield return null;
            m_scrollbar.value = 1.0f;
        }

        public void OnPressTurnTo()
        {
            m_input.text = m_menuUserName.text + ", ";
            m_menu.gameObject.SetActive(false);
        }

        void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Return))
            {
                OnSubmitMessage();
            }
        }

        void OnEnable()
        {
            // Live messages arrive only while the panel is enabled.
            Reseption.RcClient.Instance.Rc.OnChatMessageResponce += OnChatMessageResponce;
        }

        void OnDisable()
        {
            Reseption.RcClient.Instance.Rc.OnChatMessageResponce -= OnChatMessageResponce;
        }
    }
}
