// Stand-in for the Unity engine's Object base class with Instantiate and Destroy: not Unity's code;
// written from the game's scripts. A destroyed object compares equal to null, as in Unity.
// Instantiate copies a whole GameObject hierarchy; each component's public and [SerializeField]
// fields are copied, and references into the copied hierarchy are pointed at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine;

/// <summary>
/// Clones through Instantiate in two passes: CloneTree first builds each copied GameObject with
/// empty components and fills an original-to-copy map, and only then does CopyFields fill each
/// non-Transform component from that map. A reference to any object in the tree therefore finds its
/// copy, even when that object comes later in the tree. References to objects outside the tree stay
/// shared with the original.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute
{
}

public class Object
{
    const BindingFlags AllDeclared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static int s_nextId;
    readonly int m_id = Interlocked.Increment(ref s_nextId);
    string m_name = "";
    internal bool m_destroyed;

    public virtual string name { get => m_name; set => m_name = value; }

    static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;

    public static bool operator ==(Object a, Object b)
    {
        if (IsNull(a) || IsNull(b))
            return IsNull(a) && IsNull(b);
        return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);

    // Same rule as ==; the hash is a per-object id that never changes.
    public override bool Equals(object other)
    {
        if (ReferenceEquals(other, null))
            return m_destroyed;
        Object o = other as Object;
        return !ReferenceEquals(o, null) && this == o;
    }

    public override int GetHashCode() => m_id;
    public override string ToString() => m_destroyed ? "null" : name + " (" + GetType().FullName + ")";

    public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);
    public static Object Instantiate(Object original) => Clone(original, null);
    public static Object Instantiate(Object original, Transform parent) => Clone(original, parent);

    public static void Destroy(Object obj, float t = 0.0f)
    {
        if (obj != null)
            EngineLoop.ScheduleDestroy(obj, t);
    }

    static Object Clone(Object original, Transform parent)
    {
        if (original == null)
            throw new ArgumentException("The Object you want to instantiate is null.");
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
        if (source == null)
        {
            var plain = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, plain, map, 0);
            plain.name = original.name + "(Clone)";
            return plain;
        }
        GameObject copy = CloneTree(source, map);
        copy.name = source.name + "(Clone)";
        foreach (KeyValuePair<Object, Object> pair in map)
        {
            if (pair.Key is Component && !(pair.Key is Transform))
                CopyFields(pair.Key, pair.Value, map, 0);
        }
        copy.transform.Attach(parent);
        copy.RefreshTree();
        return map[original];
    }

    static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
    {
        var go = new GameObject(src.name, false);
        go.m_activeSelf = src.m_activeSelf;
        map[src] = go;
        var from = (RectTransform)src.transform;
        var to = (RectTransform)go.transform;
        map[from] = to;
        to.localPosition = from.localPosition;
        to.localRotation = from.localRotation;
        to.localScale = from.localScale;
        to.sizeDelta = from.sizeDelta;
        foreach (Component c in src.m_components)
        {
            if (c is Transform)
                continue;
            var nc = (Component)Activator.CreateInstance(c.GetType(), true);
            nc.m_gameObject = go;
            go.m_components.Add(nc);
            map[c] = nc;
        }
        foreach (Transform child in from.m_children)
            CloneTree(child.gameObject, map).transform.Attach(to);
        return go;
    }

    // Public and [SerializeField] fields, on the type and its base types (engine bases excluded).
    static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
    {
        for (Type t = src.GetType(); t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(AllDeclared))
            {
                bool skip = f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType);
                if (!skip && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }
    }

    static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
    {
        if (value == null || value is Delegate)
            return null;
        Object asObject = value as Object;
        if (!ReferenceEquals(asObject, null))
            return map.TryGetValue(asObject, out Object counterpart) ? counterpart : asObject;
        Type type = value.GetType();
        if (type.IsValueType || value is string || depth > 10)
            return value;
        Array array = value as Array;
        if (array != null && array.Rank == 1)
        {
            Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
            for (int i = 0; i < array.Length; i++)
                newArray.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
            return newArray;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(type);
            foreach (object item in (IList)value)
                list.Add(CopyValue(item, map, depth + 1));
            return list;
        }
        // Any class with a parameterless constructor is deep-copied here, whether or not it is
        // marked [Serializable]. Unity differs: unless the class carries that attribute, the
        // clone's field keeps what the clone's own initializer gave it.
        if (array != null || type.GetConstructor(AllDeclared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null)
            return value;
        object copy = Activator.CreateInstance(type, true);
        CopyFields(value, copy, map, depth + 1);
        return copy;
    }

    internal static void DestroyNow(Object obj)
    {
        if (obj == null)
            return;
        if (obj is GameObject)
            ((GameObject)obj).DestroyTree();
        else if (obj is Transform)
            Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
        else if (obj is Component)
            ((Component)obj).DestroyComponent();
        else
            obj.m_destroyed = true;
    }
}
