/*
 * Shows m_content while any unread messages are held, polling their count every 0.2 seconds; it
 * starts hidden until the first poll.
 */
using Reseption;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.Social.Chat
{
    public class ActiveIfNotReadMsg : MonoBehaviour
    {
        public Transform m_content;

        void Start()
        {
            m_content.gameObject.SetActive(false);
            InvokeRepeating("OnUpdate", 0.2f, 0.2f);
        }

        void OnUpdate()
        {
            m_content.gameObject.SetActive(RcClient.Instance.Rc.NotReadedMessages.Count > 0);
        }
    }
}
