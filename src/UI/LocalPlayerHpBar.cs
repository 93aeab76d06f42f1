/*
 * Each frame, fills an image to the local player's health fraction. It starts full and keeps its
 * last value while there is no local player.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace UI {
    public class LocalPlayerHpBar : MonoBehaviour {
        public Image m_progress;

        void Start () {
            m_progress.fillAmount = 1;
        }

        void Update () {
            if (Game.Instance.Rules.LocalPlayer != null) {
                m_progress.fillAmount = Game.Instance.Rules.LocalPlayer.HpProgress;
            }
        }
    }
}
