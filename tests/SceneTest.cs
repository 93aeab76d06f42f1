using System;
using System.Linq;
using System.Reflection;
using Core;
using EntryPoint;
using Reseption;
using Servers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs on a fresh scene, with the reception stand-in at "rc" holding Alice (who logs in)
/// and Bob. Scene objects are built under an inactive root and switched on by Play(), as a loaded
/// scene is; prefabs stay under an inactive holder.
/// </summary>
public abstract class SceneTest
{
    protected readonly ReceptionServer Reception;
    protected readonly GameObject Root;
    readonly GameObject m_assets;

    protected SceneTest()
    {
        EngineLoop.NewScene();
        Root = new GameObject("Scene");
        Root.SetActive(false);
        m_assets = new GameObject("Assets");
        m_assets.SetActive(false);
        Reception = new ReceptionServer("rc");
        Reception.AddAccount("alice-token", "Alice", 100, 10, 0, 1);
        Reception.AddAccount("bob-token", "Bob", 50, 5, 3);
    }

    protected static MMO.Client.Unity.Reseption.Rc Rc { get { return RcClient.Instance.Rc; } }

    /// <summary>
    /// The start scene: AppEntry logs Alice in.
    /// </summary>
    protected void StartApp(string token = "alice-token", string address = "rc")
    {
        LocalStorage.Instance.m_accessToken = token;
        var entry = new GameObject("AppEntry");
        entry.SetActive(false);
        entry.AddComponent<AppEntry>().m_rcAddress = address;
        entry.SetActive(true);
    }

    protected void Play()
    {
        Root.SetActive(true);
    }

    protected T Add<T>(Transform parent = null) where T : Component
    {
        return (T)Add(typeof(T), parent != null ? parent : Root.transform);
    }

    Component Add(Type type, Transform parent)
    {
        var go = new GameObject(type.Name);
        go.transform.SetParent(parent, false);
        return type == typeof(Transform) || type == typeof(RectTransform) ? go.transform
            : (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
    }

    /// <summary>
    /// Fills each unset public field that holds a scene object with a new child, as the scene
    /// would; fields named …Pref… get a prefab. The game's own components are wired in turn.
    /// </summary>
    protected T Wire<T>(T component) where T : Component
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            bool scene = typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject);
            if (!scene || field.GetValue(component) as UnityEngine.Object != null)
                continue;

            Transform parent = field.Name.Contains("Pref") ? m_assets.transform : component.transform;
            Component value = Add(type == typeof(GameObject) ? typeof(Transform) : type, parent);
            value.name = field.Name;
            if (type.Assembly == typeof(AppEntry).Assembly)
                Wire(value);
            field.SetValue(component, type == typeof(GameObject) ? (object)value.gameObject : value);
        }
        return component;
    }

    /// <summary>
    /// The factory of the mechs' views, awake, with a blank prefab per vehicle.
    /// </summary>
    protected LevelObjects.Factory Factory()
    {
        var factory = new GameObject("Factory").AddComponent<LevelObjects.Factory>();
        factory.m_tanks = Enumerable.Range(0, 4).Select(id => Wire(Add<LevelObjects.TankView>(m_assets.transform))).ToArray();
        return factory;
    }

    /// <summary>
    /// A battle at "battle": Alice (local) and Bob in team 1, Carl in team 2; the game connects.
    /// </summary>
    protected BattleServer Battle(bool haveEnemyTeam = true)
    {
        if (LevelObjects.Factory.Instance == null)
            Factory();
        var battle = new BattleServer("battle") { HaveEnemyTeam = haveEnemyTeam };
        battle.LocalAvatar = battle.AddAvatar("Alice", 1, 0, 120);
        battle.AddAvatar("Bob", 1, 1);
        battle.AddAvatar("Carl", 2, 3, 600);
        Game.Instance.Init(new GameSettings { ServerAddress = "battle" });
        return battle;
    }

    protected static bool Logged(string line)
    {
        return Debug.Lines.Contains(line);
    }
}
