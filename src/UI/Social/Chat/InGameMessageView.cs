/*
 * Shows a chat line during battle, with its text read from and written to the name and message
 * fields and a VIP mark switched by Init, then deactivates its own object m_showSeconds after each
 * time it is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Social.Chat
{
    /// <summary>
    /// A chat line previewed in battle; it hides itself a few seconds after it is shown.
    /// </summary>
    public class InGameMessageView : MonoBehaviour
    {
        public Text m_name;
        public Text m_message;
        public Transform m_vip;
        public float m_showSeconds = 5.0f;

        public int AccId { get; private set; }
        public string Name { get { return m_name.text; } set { m_name.text = value; } }
        public string Message { get { return m_message.text; } set { m_message.text = value; } }

        public void Init(int accId, bool isVip)
        {
            AccId = accId;
            m_vip.gameObject.SetActive(isVip);
        }

        void OnEnable()
        {
            // Unity stops a behaviour's coroutines when its object is deactivated, so each showing
            // runs one timer counted from its own enable.
            StartCoroutine(HideLater());
        }

        IEnumerator HideLater()
        {
            yield return new WaitForSeconds(m_showSeconds);
            gameObject.SetActive(false);
        }
    }
}
