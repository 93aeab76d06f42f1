/*
 * Holds the label that a kill-feed row writes its message into.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
public class KillListElement : MonoBehaviour {
    public Text m_target;
}

}
