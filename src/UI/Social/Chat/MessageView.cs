/*
 * Shows a chat line, with each property reading or writing its UI field directly. An Init overload
 * takes the owning chat view, stores that view's OnPressName and sets the VIP mark. Pressing the
 * name then passes the stored AccId and the shown name back to that view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Social.Chat
{
    /// <summary>
    /// One chat line: level, name, time, message and background; pressing the name calls the
    /// owner's OnPressName.
    /// </summary>
    public class MessageView : MonoBehaviour
    {
        public Text m_level;
        public Text m_name;
        public Text m_time;
        public Text m_message;
        public Image m_bg;
        public Transform m_vip;

        Action<int, string> m_onPressName;

        /// <summary>
        /// Level goes through the shown text, so setting 12 writes "12" and reading gives 12 again;
        /// text that is not a whole number makes int.Parse throw.
        /// </summary>
        public int Level { get { return int.Parse(m_level.text); } set { m_level.text = value.ToString(); } }
        public string Name { get { return m_name.text; } set { m_name.text = value; } }
        public string Time { get { return m_time.text; } set { m_time.text = value; } }
        public string Message { get { return m_message.text; } set { m_message.text = value; } }
        public Color BgColor { get { return m_bg.color; } set { m_bg.color = value; } }
        public int AccId { get; set; }

        public void Init(ChatView owner, int accountType, bool isVip)
        {
            Init(owner.OnPressName, isVip);
        }

        public void Init(InGameChatView owner, int accountType, bool isVip)
        {
            Init(owner.OnPressName, isVip);
        }

        void Init(Action<int, string> onPressName, bool isVip)
        {
            m_onPressName = onPressName;
            m_vip.gameObject.SetActive(isVip);
        }

        public void OnPressName()
        {
            // An Init overload must run first, because before that m_onPressName is null and this
            // call throws.
            m_onPressName(AccId, Name);
        }
    }
}
