// Stand-in for the Unity engine's built-in components (Component, Transform, RectTransform,
// Behaviour, Camera, AudioSource, CanvasGroup) and Material: not Unity's code; written from the
// game's scripts. Positions compose by translation only: position = parent.position +
// localPosition; rotation and scale are kept per object and do not compose.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject m_gameObject;

    public GameObject gameObject => m_gameObject;
    public Transform transform => m_gameObject.transform;
    public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }
    public T GetComponent<T>() => m_gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();

    internal void DestroyComponent()
    {
        if (this is MonoBehaviour behaviour)
        {
            behaviour.CallOnDisableForDestroy();
            behaviour.CallOnDestroy();
            EngineLoop.Forget(behaviour);
        }
        m_gameObject.m_components.Remove(this);
        m_destroyed = true;
    }
}

public class Transform : Component
{
    internal Transform m_parent;
    internal readonly List<Transform> m_children = new List<Transform>();

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position
    {
        get => m_parent == null ? localPosition : m_parent.position + localPosition;
        set => localPosition = m_parent == null ? value : value - m_parent.position;
    }

    public Transform parent { get => m_parent; set => SetParent(value, true); }
    public int childCount => m_children.Count;
    public Transform GetChild(int index) => m_children[index];
    public void SetParent(Transform p) => SetParent(p, true);

    // Appends to p's children (null: a scene root). Setting the parent it already has changes
    // nothing (the sibling index is kept).
    public void SetParent(Transform p, bool worldPositionStays)
    {
        p = p == null ? null : p; // a destroyed parent counts as none
        if (m_destroyed || (ReferenceEquals(p, m_parent) && Siblings().Contains(this)))
            return;
        for (Transform a = p; a != null; a = a.m_parent)
        {
            if (a == this)
            {
                Debug.LogError("SetParent: '" + name + "' cannot become a child of itself or of its descendant.");
                return;
            }
        }
        Vector3 world = position;
        Detach();
        Attach(p);
        if (worldPositionStays)
            position = world;
        gameObject.RefreshTree();
    }

    public void SetAsFirstSibling() => SetSiblingIndex(0);

    public void SetSiblingIndex(int index)
    {
        List<Transform> siblings = Siblings();
        if (siblings.Remove(this))
            siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
    }

    List<Transform> Siblings() => m_parent != null ? m_parent.m_children : EngineLoop.s_roots;

    // Joins p's children (null: the scene's roots) as the last one; no lifecycle here.
    internal void Attach(Transform p)
    {
        m_parent = p;
        Siblings().Add(this);
    }

    internal void Detach()
    {
        Siblings().Remove(this);
        m_parent = null;
    }

    internal void CollectObjects(List<GameObject> list)
    {
        list.Add(gameObject);
        foreach (Transform child in m_children)
            child.CollectObjects(list);
    }

    // Self then descendants in hierarchy order, only objects active in hierarchy.
    internal void CollectComponents<T>(List<T> list)
    {
        if (!gameObject.activeInHierarchy)
            return;
        list.AddRange(gameObject.m_components.OfType<T>());
        foreach (Transform child in m_children)
            child.CollectComponents(list);
    }
}

public class RectTransform : Transform
{
    public Vector2 sizeDelta { get; set; }
}

public class Behaviour : Component
{
    [SerializeField] bool m_Enabled = true;

    public bool enabled
    {
        get => m_Enabled;
        set
        {
            if (m_Enabled == value)
                return;
            m_Enabled = value;
            OnEnabledChanged();
        }
    }

    internal virtual void OnEnabledChanged()
    {
    }
}

public class Camera : Behaviour
{
    // The first camera in the scene that is active and enabled.
    public static Camera main => EngineLoop.FindAll<Camera>().Find(camera => camera.enabled);
}

public class Material : Object
{
}

// Nothing is heard: Play only marks the source as playing.
public class AudioSource : Behaviour
{
    bool m_playing;

    public bool isPlaying => m_playing;
    public void Play() => m_playing = true;
}

public class CanvasGroup : Component
{
    public float alpha = 1.0f;
    public bool interactable = true;
}
