/*
 * Full chat window: it keeps one active channel, replays its cached messages, appends new ones and
 * sends what the player types. Every channel switch goes through ActivateChannel, which sends chat
 * state requests for Chat channels and empties the message list. Messages from Rc and local system
 * notes both pass through OnChatMessageResponce, which drops those for other channels or types.
 * OnNewMessage then lays each one out over several frames. A name menu offers clan and friend
 * invites and a way to address a user.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Reseption;

using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Operations;

using EntryPoint;

using UnityEngine;
using UnityEngine.UI;
using MMO.Client.Unity;
using MMO.Client.Unity.Reseption;

namespace UI.Social.Chat 
{
    public class ChatView : MonoBehaviour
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

        /// <summary>
        /// For Chat channels this always answers false, whatever the id; only a matching non-Chat
        /// channel gives true.
        /// </summary>
        public bool IsActive(int iId)
        {
            if (m_activeType == EChatMessageType.Chat)
                return false;

            return (m_iActiveChannelId == iId);
        }

        int m_menuUserId;

        void Start()
        {
            // The clan tab is usable only when ClanInfo is present; global starts disabled because
            // channel 1 is opened below.
            if (m_clanChannel != null)
            {
                if (Reseption.RcClient.Instance.Rc.ClanInfo != null)
                {
                    m_clanChannel.interactable = true;
                }
                else
                {
                    m_clanChannel.interactable = false;
                }
            }

            m_globalChannel.interactable = false;

            m_input.onSubmit += OnSubmitMessage;
            ActivateChannel(EChatMessageType.Chat, 1);
        }

        public void OnPressGlobalChat()
        {
            // The buttons act as tabs: the pressed one is disabled and the other enabled.
            m_clanChannel.interactable = true;
            m_globalChannel.interactable = false;

            ActivateChannel(EChatMessageType.Chat, 1);
        }

        public void OnPressClanChat()
        {
            // Without ClanInfo there is no clan channel id, so the press is ignored.
            if (Reseption.RcClient.Instance.Rc.ClanInfo == null) return;

            m_clanChannel.interactable = false;
            m_globalChannel.interactable = true;

            ActivateChannel(EChatMessageType.Chat, Reseption.RcClient.Instance.Rc.ClanInfo.m_clanChatChannelId);
        }
     
        void OnEnable()
        {
            Reseption.RcClient.Instance.Rc.OnChatMessageResponce += OnChatMessageResponce;
            // Reopening reuses the current header text and replays the cache; a Chat channel
            // instead goes back to global channel 1 with an empty list.
            if (m_activeType != EChatMessageType.Chat)
            {
                OpenChannel(m_activeType, m_iActiveChannelId, m_headerChatName.text);
            }
            else
            {
                ActivateChannel(EChatMessageType.Chat, 1);
            }
        }

        void OnDisable()
        {
            Reseption.RcClient.Instance.Rc.OnChatMessageResponce -= OnChatMessageResponce;
            // A private channel is kept, so OnEnable reopens it. A Chat channel is left for id -1;
            // on the next ActivateChannel the -1 is nonzero, so a noactive request goes out for it.
            if (m_activeType == EChatMessageType.Chat)
                ActivateChannel(EChatMessageType.Chat, -1);
        }

        public void OpenChannel(EChatMessageType eType, int iChannelId, string strName)
        {
            if (m_headerChatName != null)
                m_headerChatName.text = strName;

            // ActivateChannel empties the list first, so this replay rebuilds it from Rc's cache
            // without duplicates.
            ActivateChannel(eType, iChannelId);

            foreach (var msg in Reseption.RcClient.Instance.Rc.GetChatMessages(iChannelId))
            {
                OnChatMessageResponce(msg);
            }
        }

        public void OnPressAddToGroup()
        {
            MMO.Client.Unity.Operations.Cl2Rc_TryAddToGroup.SendRequest(Reseption.RcClient.Instance.Rc, m_iActiveChannelId, null);
            Invoke("SetActiveInteractableBtn", 2.0f);
        }

        void SetActiveInteractableBtn()
        {
        }

        void ActivateChannel(EChatMessageType eType, int iId)
        {
            // Id 0 means nothing was open yet, so no noactive request is sent. Example: switching
            // from global 1 to clan 42 sends noactive for 1, then active for 42.
            if ((m_iActiveChannelId != 0) && (m_activeType == EChatMessageType.Chat))
            {
                MMO.Client.Unity.Operations.Cl2Rc_ChatState.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, EChatSatet.noactive, 0, null);
            }

            // Opening a non-Chat channel marks it read by dropping its NotReadedMessages entry.
            if (eType != EChatMessageType.Chat)
                RcClient.Instance.Rc.NotReadedMessages.Remove(iId);

            m_iActiveChannelId = iId;
            m_activeType = eType;

            m_input.gameObject.SetActive(true);

            if (eType == EChatMessageType.Chat)
            {
                MMO.Client.Unity.Operations.Cl2Rc_ChatState.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, EChatSatet.active, 0, null);
            }

            // Height goes back to 0 along with the items, since each new item adds its own height.
            m_messagesList.sizeDelta = new Vector2(m_messagesList.sizeDelta.x, 0);

            for (int i = 0; i < m_messagesList.childCount; i++)
                AppEntry.DestroyGameObject(m_messagesList.GetChild(i).gameObject);
        }
        private void OnDestroy()
        {
            if ((m_iActiveChannelId != 0) && (m_activeType == EChatMessageType.Chat))
            {
                MMO.Client.Unity.Operations.Cl2Rc_ChatState.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, EChatSatet.noactive, 0, null);
            }
        }

        /// <summary>
        /// 0 means no channel is open; OnSubmitMessage sends nothing then.
        /// </summary>
        private int m_iActiveChannelId = 0;
        private int m_iMessagesCount = 0;
        
        /// <summary>
        /// Newest item; the next one is positioned from it.
        /// </summary>
        MessageView m_oldMessage;
        EChatMessageType m_activeType;

        public void OnSubmitMessage()
        {
            if (m_input.text.Length == 0 || m_iActiveChannelId == 0)
                return;
			
			// A positive ChatBannedMinutesTime blocks Chat channels only: a local note shows the
			// ban's end date, e.g. 90 gives now plus 90 minutes printed as a short date, and the
			// typed text stays in the input.
			if(m_activeType == EChatMessageType.Chat && RcClient.Instance.Rc.ChatBannedMinutesTime>0)
			{
				DateTime banTime = DateTime.Now.AddMinutes(RcClient.Instance.Rc.ChatBannedMinutesTime);
				StartCoroutine(OnNewMessage(0, string.Empty, LocalizedText.GetText("SOCIAL.CHAT_BANNED") + banTime.ToShortDateString(), 0, "--:--", 999, false));
				
				return;
			}

			// Nothing is drawn here; the list grows only through OnChatMessageResponce or the ban
			// note.
			MMO.Client.Unity.Operations.Cl2Rc_ChatMessage.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, m_activeType, m_input.text, null);
			m_input.text = string.Empty;
        }
		
		void OnChatMessageResponce(SChatMessage message)
		{
			// This filter also applies to replayed cache entries and local system notes.
			if(m_iActiveChannelId != message.m_iChannelId || m_activeType != message.m_eType) 
				return;
			
			if(message.m_eType != EChatMessageType.Chat) RcClient.Instance.Rc.NotReadedMessages.Remove(message.m_iChannelId);
			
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

            // Id parity picks the background: 6 gives m_firstMessageBg, 7 gives m_secondMessageBg;
            // local notes carry id 0.
            message.BgColor = (id % 2 == 0) ? m_firstMessageBg : m_secondMessageBg;
            message.AccId = iAccId;

            message.Init(this, iAccType, isVip);

            // The previous item is captured before the first yield, so coroutines started back to
            // back during a replay chain in call order.
            var old = m_oldMessage;
            m_oldMessage = message;

            // A frame lets layout size the text; the item is then made 20 taller than its text,
            // and the list grows by that height.
            yield return null;
            message.GetComponent<RectTransform>().sizeDelta = new Vector2(message.GetComponent<RectTransform>().sizeDelta.x, 20.0f + message.m_message.GetComponent<RectTransform>().sizeDelta.y);
            m_messagesList.sizeDelta = new Vector2(m_messagesList.sizeDelta.x, m_messagesList.sizeDelta.y + message.GetComponent<RectTransform>().sizeDelta.y);

            yield return null;
            if (old != null)
            {
                // Offset from the previous item by that item's height, e.g. a previous item at y
                // 100 with height 40 puts this one at y 140; the first item keeps its own
                // position.
                message.transform.localPosition = new Vector3(message.transform.localPosition.x, old.transform.localPosition.y + old.GetComponent<RectTransform>().sizeDelta.y, message.transform.localPosition.z);
            }

            yield return null;
            m_scrollbar.value = 1.0f;
        }

		public void OnPressName(int accId, string strName)
		{
			m_menuUserId = accId;
            m_menuUserName.text = strName;
			
			m_menu.gameObject.SetActive(true);
		}

        public void OnPressExitFromMenu()
        {
            m_menu.gameObject.SetActive(false);
        }

		public void OnPressInviteToClan()
		{
			MMO.Client.Unity.Operations.Cl2Rc_InviteToClan.SendRequest(Reseption.RcClient.Instance.Rc, m_menuUserId, null);

            // A local system note sent through the normal handler on Chat channel 1, so it shows
            // only while global channel 1 is open.
            SChatMessage message = new SChatMessage();
            message.m_eType = EChatMessageType.Chat;
            message.m_iAccId = 0;
            message.m_iAccountType = 0;
            message.m_iChannelId = 1;
            message.m_isVip = false;
            message.m_strMessage = "!~/bot/tgmsg sending invite to: " + m_menuUserName.text;
            message.m_strName = "System";
            message.m_strTime = string.Empty;

            OnChatMessageResponce(message);

			m_menu.gameObject.SetActive(false);
		}

		public void OnPressInviteToFriend()
        {
			MMO.Client.Unity.Operations.Cl2Rc_TryAddFriend.SendRequest(Reseption.RcClient.Instance.Rc, m_menuUserId, null);

            SChatMessage message = new SChatMessage();
            message.m_eType = EChatMessageType.Chat;
            message.m_iAccId = 0;
            message.m_iAccountType = 0;
            message.m_iChannelId = 1;
            message.m_isVip = false;
            message.m_strMessage = "Invitation sent: " + m_menuUserName.text;
            message.m_strName = "System";
            message.m_strTime = "--:--";

            OnChatMessageResponce(message);

            m_menu.gameObject.SetActive(false);
		}

        public void OnPressTurnTo()
        {
            m_input.text = m_menuUserName.text + ", ";
            m_menu.gameObject.SetActive(false);
        }

        void Update()
        {
            // Return also submits, besides m_input's onSubmit.
            if (UnityEngine.Input.GetKeyDown(KeyCode.Return))
            {
                OnSubmitMessage();
            }
        }
    }
}
