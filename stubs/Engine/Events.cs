// Stand-in for the Unity engine's UnityEvent (UnityEngine.Events): not Unity's code; written from
// the game's scripts. Only runtime listeners exist; they are private, so Instantiate does not copy
// them.
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();

public class UnityEvent
{
    readonly List<UnityAction> m_listeners = new List<UnityAction>();

    public void AddListener(UnityAction call) => m_listeners.Add(call);


    // Calls the listeners in the order they were added.
    public void Invoke()
    {
        foreach (UnityAction listener in m_listeners.ToArray())
        {
            listener();
        }
    }
}
