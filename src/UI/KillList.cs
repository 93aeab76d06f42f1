using Core;
using Reseption;
using UnityEngine;
using UnityEngine.UI;

namespace UI {
    /// <summary>
    /// Kill feed: adds one line per kill and removes it after 2.5 seconds.
    /// </summary>
    public class KillList : MonoBehaviour {
        public KillListElement m_cellPref;

        void Start () {
            Game.Instance.GameRules_OnKill += OnKill;
        }

        void OnDestroy () {
            Game.Instance.GameRules_OnKill -= OnKill;
        }

        void OnKill (string killer, string target) {
            KillListElement v_i = Instantiate (m_cellPref);
            v_i.transform.SetParent (this.transform, false);
            // A kill by the local user is shown as "You" instead of the user name.
            if (killer == RcClient.Instance.Rc.UserName) {
                v_i.m_target.text = "<size=40>You</size> " + "<color=red> kills " + Game.Instance.LocalizeString (target) + "</color>";
            } else {
                v_i.m_target.text = Game.Instance.LocalizeString (killer) + "<color=red> kills " + Game.Instance.LocalizeString (target) + "</color>";
            }
            EntryPoint.AppEntry.DestroyGameObject (v_i.gameObject, 2.5f);
        }

    }
}
