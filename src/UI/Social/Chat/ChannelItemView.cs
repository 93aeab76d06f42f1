/*
 * Holds one chat channel entry's channel id, last message id, active and inactive visuals, button
 * and name label; it has no methods.
 */
using Reseption;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using MMO.Common.Operations;
using MMO.Client.Unity.Operations;

namespace UI.Social.Chat
{
    public class ChannelItemView : MonoBehaviour 
    {
        public int LastMessageId { get; set; }
        public Transform m_active;
        public Transform m_noactive;

        public int m_chatChannelId;
        public Button m_activationBtn;

        public Text m_channelName;
    }
}
