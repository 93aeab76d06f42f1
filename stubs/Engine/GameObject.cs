// Stand-in for the Unity engine's GameObject: not Unity's code; written from the game's scripts.
// Every GameObject is in the one scene (a root or a child); its first component is a RectTransform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> m_components = new List<Component>();
    internal bool m_activeSelf = true;
    /// <summary>
    /// In this stub every object gets a RectTransform. In Unity a GameObject created with new gets
    /// a plain Transform.
    /// </summary>
    readonly Transform m_transform = new RectTransform();

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name) : this(name, true)
    {
    }

    internal GameObject(string name, bool addToScene)
    {
        this.name = name;
        m_transform.m_gameObject = this;
        m_components.Add(m_transform);
        if (addToScene)
            m_transform.Attach(null);
    }

    public Transform transform => m_transform;
    public bool activeSelf => m_activeSelf;

    public bool activeInHierarchy
    {
        get
        {
            Transform parent = m_transform.m_parent;
            return !m_destroyed && m_activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
        }
    }

    public void SetActive(bool value)
    {
        if (m_activeSelf == value)
            return;
        m_activeSelf = value;
        RefreshTree();
    }

    public T AddComponent<T>() where T : Component
    {
        // Creating the component with Activator skips Unity's checks. For example, adding a second
        // Transform or a component that is not allowed twice still succeeds here.
        T component = (T)Activator.CreateInstance(typeof(T), true);
        component.m_gameObject = this;
        m_components.Add(component);
        (component as MonoBehaviour)?.UpdateState();
        return component;
    }

    public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>()
    {
        var result = new List<T>();
        m_transform.CollectComponents(result);
        return result.ToArray();
    }

    // The object and its descendants, in hierarchy order.
    internal List<GameObject> Subtree()
    {
        var list = new List<GameObject>();
        m_transform.CollectObjects(list);
        return list;
    }

    internal List<MonoBehaviour> SubtreeBehaviours() => Subtree().SelectMany(go => go.m_components.OfType<MonoBehaviour>()).ToList();

    // Brings each behaviour of the subtree in line with its active/enabled state
    // (Awake, OnEnable, OnDisable, stopping coroutines).
    internal void RefreshTree()
    {
        foreach (MonoBehaviour b in SubtreeBehaviours())
            b.UpdateState();
    }

    internal void DestroyTree()
    {
        List<GameObject> objects = Subtree();
        List<MonoBehaviour> behaviours = SubtreeBehaviours();
        foreach (MonoBehaviour b in behaviours)
            b.CallOnDisableForDestroy();
        foreach (MonoBehaviour b in behaviours)
            b.CallOnDestroy();
        m_transform.Detach();
        foreach (GameObject go in objects)
            go.MarkDestroyed();
        foreach (MonoBehaviour b in behaviours)
            EngineLoop.Forget(b);
    }

    internal void MarkDestroyed()
    {
        m_destroyed = true;
        foreach (Component c in m_components)
            c.m_destroyed = true;
    }
}
