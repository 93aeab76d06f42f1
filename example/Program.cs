// The host's part of a run: puts the stand-in servers at their addresses, builds the objects the
// start scene would hold (the AppEntry and a lobby), runs frames until the battle level loads and
// prints what the lobby showed.
using System;
using Core;
using EntryPoint;
using Servers;
using UI;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        var reception = new ReceptionServer("reception.local");
        reception.AddAccount("stored-token", "Pilot", 120, 15, 0, 1);
        reception.GameServers["Europe"] = "europe.battle.local";
        reception.GameServers["America"] = "america.battle.local";
        reception.Level = "Desert";
        var europe = new BattleServer("europe.battle.local", 40);
        europe.LocalAvatar = europe.AddAvatar("Pilot", 1, 0);
        europe.AddAvatar("Rival", 2, 3);
        new BattleServer("america.battle.local", 180);

        // A token that an earlier run stored.
        LocalStorage.Instance.m_accessToken = "stored-token";
        LocalStorage.Instance.Save();

        // Scene objects are built inactive and switched on once their fields are set, as a loaded
        // scene is.
        var scene = new GameObject("Start");
        scene.SetActive(false);
        scene.AddComponent<AppEntry>().m_rcAddress = "reception.local";
        // The mechs' views: blank placeholders kept as prefabs under an inactive holder.
        var assets = new GameObject("Assets");
        assets.SetActive(false);
        var factory = new GameObject("Factory").AddComponent<LevelObjects.Factory>();
        factory.transform.SetParent(scene.transform);
        factory.m_tanks = new LevelObjects.TankView[4];
        for (int id = 0; id < factory.m_tanks.Length; id++)
        {
            factory.m_tanks[id] = new GameObject("Mech" + id).AddComponent<LevelObjects.TankView>();
            factory.m_tanks[id].transform.SetParent(assets.transform);
            factory.m_tanks[id].m_particles = new GameObject("Particles").transform;
            factory.m_tanks[id].m_particles.SetParent(factory.m_tanks[id].transform);
        }
        var lobby = new GameObject("Lobby").AddComponent<Lobby>();
        lobby.transform.SetParent(scene.transform);
        lobby.m_findGameTimer = new GameObject("Timer").AddComponent<Text>();
        lobby.m_servers = new GameObject("Servers").AddComponent<Text>();
        lobby.m_socialDlg = new GameObject("Social").transform;
        scene.SetActive(true);

        string shown = null;
        while (Application.loadedLevelName != reception.Level && Time.time < 10)
        {
            shown = lobby.m_findGameTimer.text;
            EngineLoop.RunFrame(0.05f);
        }

        Console.WriteLine("Logged in as " + Reseption.RcClient.Instance.Rc.UserName);
        Console.WriteLine("Lobby showed " + shown + ", then " + lobby.m_findGameTimer.text);
        Console.WriteLine("Battle server " + Game.Instance.Settings.ServerAddress + ", level " + Application.loadedLevelName);
    }
}
