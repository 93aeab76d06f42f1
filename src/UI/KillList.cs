/*
 * Shows a kill feed. Each kill event creates a row under this transform with the killer and target
 * names, and the row is destroyed after 2.5 seconds. It subscribes to the game's kill event on
 * Start and unsubscribes on destroy.
 */
using Core;
using Reseption;
using UnityEngine;
using UnityEngine.UI;

namespace UI {
    public class KillList : MonoBehaviour {
        public KillListElement m_cellPref;

        void Start () {
            Game.Instance.GameRules_OnKill += OnKill;
        }

        void OnDestroy () {
            Game.Instance.GameRules_OnKill -= OnKill;
        }

        void OnKill (string killer, string target) {
            KillListElement cell = Instantiate (m_cellPref);
            // Passing false keeps the prefab's local layout instead of its world position, so the
            // row fits the parent's layout.
            cell.transform.SetParent (this.transform, false);
            // Kills by the local user show a larger "You" in place of the killer's name. Other
            // names go through LocalizeString, and the text uses Unity rich-text tags.
            if (killer == RcClient.Instance.Rc.UserName) {
                cell.m_target.text = "<size=40>You</size> " + "<color=red> kills " + Game.Instance.LocalizeString (target) + "</color>";
            } else {
                cell.m_target.text = Game.Instance.LocalizeString (killer) + "<color=red> kills " + Game.Instance.LocalizeString (target) + "</color>";
            }
            EntryPoint.AppEntry.DestroyGameObject (cell.gameObject, 2.5f);
        }

    }
}
