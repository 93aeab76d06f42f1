using UnityEngine;

namespace UI.Group
{
    /// <summary>
    /// One group slot shows one of three markers (free, not ready, ready) and the member's name,
    /// keeping the member's account id.
    /// </summary>
    public class GroupSlot : MonoBehaviour
    {
        public Transform m_stateFree;
        public Transform m_stateNoReady;
        public Transform m_stateReady;
        public UnityEngine.UI.Text m_name;

        public int AccountId { get; set; }

        /// <summary>
        /// For a filled slot, exactly one of the ready or not-ready markers is on, and the free
        /// marker is off.
        /// </summary>
        public void SetFull(string name, int id, bool ready)
        {
            AccountId = id;
            m_stateFree.gameObject.SetActive(false);
            if (ready)
            {
                m_stateNoReady.gameObject.SetActive(false);
                m_stateReady.gameObject.SetActive(true);
            }
            else
            {
                m_stateNoReady.gameObject.SetActive(true);
                m_stateReady.gameObject.SetActive(false);
            }
            m_name.gameObject.SetActive(true);
            m_name.text = name;
        }

        /// <summary>
        /// For an empty slot, only the free marker shows and the name is hidden. AccountId is left
        /// as it was.
        /// </summary>
        public void SetFree()
        {
            m_stateFree.gameObject.SetActive(true);
            m_stateNoReady.gameObject.SetActive(false);
            m_stateReady.gameObject.SetActive(false);
            m_name.gameObject.SetActive(false);
        }
    }
}
