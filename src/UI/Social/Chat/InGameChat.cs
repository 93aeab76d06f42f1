/*
 * Group chat overlay for play. When the player is in a group, it shows the chat button and a
 * preview strip for that group's channel, and it loads the full view's history. Previews are added
 * only while the full chat panel is closed, because opening the panel removes the preview handler
 * and closing it adds the handler back. Outside a group, both the button and the strip are hidden
 * and no subscription is made.
 */
using Reseption;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MMO.Common.Operations;
using MMO.Client.Unity;
using MMO.Client.Unity.Reseption;

namespace UI.Social.Chat
{
    public class InGameChat : MonoBehaviour
    {
        public GameObject m_tempMessagesGO;
        public Transform m_tempMessagesContent;
        public InGameMessageView m_tempMessagePrefab;
        public GameObject m_chat;
        public GameObject m_chatButton;
        public InGameChatView m_chatView;

        void Start()
        {
            if(RcClient.Instance.Rc.Group == null)
            {
                m_chatButton.SetActive(false);
                m_tempMessagesGO.SetActive(false);
            }
            else
            {
                m_chatButton.SetActive(true);
                m_tempMessagesGO.SetActive(true);

                Reseption.RcClient.Instance.Rc.OnChatMessageResponce += OnChatMessageResponce;

                m_chatView.OpenChannel(EChatMessageType.Chat, RcClient.Instance.Rc.Group.ChatId);
            }
        }
        /// <summary>
        /// Every preview created so far; a new one is added only when none is inactive.
        /// </summary>
        private List<InGameMessageView> m_tempMessages = new List<InGameMessageView>();
        /// <summary>
        /// Lock object guarding m_tempMessages during search and add.
        /// </summary>
        readonly object m_tmblock = new object();

        public void OnChatButtonClick()
        {
            // Opening the panel removes the preview handler; closing adds it back.
            if (!m_chat.activeSelf)
            {
                m_chat.SetActive(true);
                Reseption.RcClient.Instance.Rc.OnChatMessageResponce -= OnChatMessageResponce;
            }
            else
            {
                m_chat.SetActive(false);
                Reseption.RcClient.Instance.Rc.OnChatMessageResponce += OnChatMessageResponce;
            }
        }

        void OnDestroy()
        {
            Reseption.RcClient.Instance.Rc.OnChatMessageResponce -= OnChatMessageResponce;
        }

        /// <summary>
        /// Previews only the group's channel. Reuses a hidden preview if there is one; otherwise it
        /// creates a new one at the top.
        /// </summary>
        void OnChatMessageResponce(SChatMessage message)
        {
            if (RcClient.Instance.Rc.Group == null || message.m_iChannelId != RcClient.Instance.Rc.Group.ChatId || message.m_eType != EChatMessageType.Chat)
                return;

            InGameMessageView m = null;

            lock (m_tmblock)
            {
                // The loop does not stop at the first hit, so with several hidden previews the
                // last one in the list is reused.
                foreach (var preview in m_tempMessages)
                {
                    if (!preview.gameObject.activeSelf)
                    {
                        m = preview;
                    }
                }

                if (m != null)
                {
                    m.transform.SetAsFirstSibling();
                    m.Name = message.m_strName;
                    m.Message = message.m_strMessage;
                    m.Init(message.m_iAccId, message.m_isVip);
                    m.gameObject.SetActive(true);
                }
                else
                {
                    // Created under the content with scale reset to one, then moved to the top
                    // like a reused one.
                    m = Instantiate<InGameMessageView>(m_tempMessagePrefab, m_tempMessagesContent);
                    m.transform.SetParent(m_tempMessagesContent);
                    m.transform.SetAsFirstSibling();
                    m.transform.localScale = Vector3.one;
                    m.Name = message.m_strName;
                    m.Message = message.m_strMessage;
                    m.Init(message.m_iAccId, message.m_isVip);

                    // Only new items are added here; reused ones are already in the list.
                    m_tempMessages.Add(m);
                }
            }
        }
    }
}
