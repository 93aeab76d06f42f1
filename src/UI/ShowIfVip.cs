/*
 * Shows m_object only for VIP accounts, rechecked once a second; m_reverce flips this so it shows
 * only for non-VIP accounts.
 */
using UnityEngine;
using System.Collections;
using MMO.Client.Unity;

namespace UI
{
    public class ShowIfVip : MonoBehaviour
    {
        public Transform m_object;
        public bool m_reverce;

        void OnEnable()
        {
            // Unity stops coroutines when the object is disabled, so each enable starts the loop
            // anew.
            StartCoroutine(UpdateVipView());
        }

        IEnumerator UpdateVipView()
        {
            while (true)
            {
                if (MMO.Client.Unity.Reseption.Rc.Instance.IsVip)
                {
                    m_object.gameObject.SetActive(!m_reverce);
                }
                else
                {
                    m_object.gameObject.SetActive(m_reverce);
                }

                yield return new WaitForSeconds(1.0f);
            }
        }
    }
}
