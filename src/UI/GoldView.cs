/*
 * Shows either the player's golds or their money, depending on m_bIsMoney, and keeps it current by
 * polling every frame. When the value changes, the text is rewritten. An optional label flashes
 * the signed difference and fades out over about a second, and an optional sound plays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Reseption;

namespace UI
{
    public class GoldView : MonoBehaviour
    {
        public bool m_bIsMoney = false;

        public Text m_addAnim = null;
        public AudioSource m_audio = null;

        int m_oldCount = 0;
        
        void Start()
        {
            m_oldCount = GetVal();
            if (!m_bIsMoney)
                GetComponent<Text>().text = RcClient.Instance.Rc.Golds.ToString();
            else
                GetComponent<Text>().text = RcClient.Instance.Rc.Money.ToString();

            if (m_addAnim != null)
                m_addAnim.gameObject.SetActive(false);
        }

        int GetVal()
        {
            if (!m_bIsMoney)
            {
                return RcClient.Instance.Rc.Golds;
            }
            return RcClient.Instance.Rc.Money;
        }

        void Update()
        {
            // The last seen value is compared each frame. For example, 100 becoming 150 gives a
            // diff of +50, and the stored value becomes 150.
            if (GetVal() != m_oldCount)
            {
                var diff = GetVal() - m_oldCount;
                m_oldCount = GetVal();
                GetComponent<Text>().text = GetVal().ToString();

                if (m_addAnim != null)
                {
                    // Any running fade is stopped first, so a quick second change restarts the
                    // label instead of two fades fighting over its color.
                    StopAllCoroutines();
                    m_addAnim.gameObject.SetActive(true);
                    StartCoroutine(AnimCoins(diff));
                }
                if (m_audio != null)
                {
                    m_audio.Play();
                }
            }
        }

        IEnumerator AnimCoins(int diff)
        {
            // Gains show green and losses red. Text is "+50" for a gain, while a loss of 20 shows
            // "-20" from ToString's own minus sign.
            if (diff > 0)
                m_addAnim.color = Color.green;
            else
                m_addAnim.color = Color.red;
            var startColor = m_addAnim.color;
            m_addAnim.text = (diff > 0 ? "+" : string.Empty) + diff.ToString();
            float animTime = 1.0f;
            // Alpha is set to the remaining time. It falls from 1 toward 0 over about one second,
            // and the label is hidden once the time drops below zero.
            while(true)
            {
                yield return null;
                animTime -= Time.deltaTime;
                m_addAnim.color = new Color(startColor.r, startColor.g, startColor.b, animTime);
                if (animTime < 0)
                    break;
            }
            m_addAnim.gameObject.SetActive(false);
        }
    }
}
