/*
 * Runs the lobby flow against the reception server and BattleServer hosts registered by address.
 * The lobby fetches the game server list, pings each address, reports the pings and requests a
 * game with the stored mech. After a delay it connects to the chosen server and loads the level.
 * The tests cover choosing the fastest server, the single-server case, ping timeouts, a failed
 * connection, a failed list and the search timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using MMO.Client.Unity.Operations;
using Servers;
using UI;
using UnityEngine;
using Xunit;

public class LobbyTests : SceneTest
{
    /// <summary>
    /// StartApp must run first; tests call it themselves so they can register servers before login.
    /// </summary>
    Lobby OpenLobby()
    {
        var lobby = Wire(Add<Lobby>());
        Play();
        EngineLoop.RunFrame(0.05f);
        return lobby;
    }

    [Fact]
    public void Lobby_PingsReportsRequestsGame_ThenConnectsAndLoadsLevel()
    {
        Reception.GameServers["far"] = "far.battle";
        Reception.GameServers["near"] = "near.battle";
        Reception.Level = "Desert";
        new BattleServer("far.battle", 300);
        new BattleServer("near.battle", 40);
        StartApp();
        LocalStorage.Instance.m_selectedMech = 3;
        var lobby = OpenLobby();

        EngineLoop.Run(1.0f);
        var pings = Reception.Received.OfType<Cl2Rc_UpdateGameServersInfo.Request>().Single().m_pings;
        Assert.Equal(new Dictionary<string, int> { { "far", 300 }, { "near", 40 } }, pings);
        Assert.Equal(3, Reception.Received.OfType<GameRequest.Request>().Single().m_vehicleId);
        Assert.Null(Game.Instance.Settings);

        // Steps frame by frame until a level loads, since the connect delay is not a fixed number
        // of frames.
        while (Application.loadedLevelName == "")
            EngineLoop.RunFrame(0.05f);
        Assert.True(Time.time > 2.0f);
        // Of pings 300 and 40, the 40 ms server is chosen.
        Assert.Equal("near.battle", Game.Instance.Settings.ServerAddress);
        Assert.Equal("Loading...", lobby.m_findGameTimer.text);
        Assert.Equal("Desert", Application.loadedLevelName);
    }

    [Fact]
    public void Lobby_SingleServer_GetsPingZeroWithoutPinging()
    {
        Reception.GameServers["only"] = "nowhere";
        StartApp();
        OpenLobby();

        // With a single server there is nothing to compare, so its ping is reported as 0 and no
        // route to its address is needed.
        Assert.Equal(0, Rc.GameServers[0].ping);
        Assert.Equal(0, Reception.Received.OfType<Cl2Rc_UpdateGameServersInfo.Request>().Single().m_pings["only"]);
    }

    [Fact]
    public void Lobby_UnreachableServerTimesOut_AndFailedConnectionGoesBackToStart()
    {
        Reception.GameServers["dead"] = "dead.battle";
        Reception.GameServers["slow"] = "slow.battle";
        AddressBook("slow.battle", 1500);
        StartApp();
        OpenLobby();

        // Two rounds of pings, then two seconds before connecting.
        EngineLoop.Run(7.0f);
        // The host with no route is recorded with a ping of 2000 after timing out.
        Assert.Equal(2000, Rc.GameServers.Single(s => s.name == "dead").ping);
        // Connecting to the slow host fails, so the client logs the disconnect, drops the
        // reception connection and returns to Start.
        Assert.Equal("Start", Application.loadedLevelName);
        Assert.Contains(Debug.Lines, l => l.StartsWith("Answers.LogCustom LobbyDisconnect {level=Battle"));
        Assert.Null(Rc.Connection);
    }

    static void AddressBook(string address, int pingMs)
    {
        // A host that answers pings but is no battle server: connecting to it fails.
        MMO.Client.Unity.AddressBook.SetRoute(address, client => null, pingMs);
    }

    [Fact]
    public void Lobby_ServerListFailure_RestartsLobby()
    {
        StartApp();
        OpenLobby();
        Assert.Equal("Lobby", Application.loadedLevelName);
        // No game servers are registered, so the list request fails and the Lobby level is loaded
        // again.
        Assert.Contains(Debug.Lines, l => l.StartsWith("Analytics.CustomEvent LobbyRestart {name=GetGameServersList, error=Failed"));
    }

    [Fact]
    public void Lobby_TimerShowsMinutesAndSeconds_AndRestartsPastFiveMinutes()
    {
        Reception.GameServers["only"] = "nowhere";
        StartApp();
        var lobby = OpenLobby();
        // m_startTime is private, so the test back-dates it through reflection.
        var startTime = typeof(Lobby).GetField("m_startTime", BindingFlags.NonPublic | BindingFlags.Instance);

        startTime.SetValue(lobby, DateTime.Now.AddSeconds(-75));
        EngineLoop.RunFrame(0.05f);
        // 75 s elapsed shows as 01:15, and no level has loaded yet.
        Assert.Equal("01:15", lobby.m_findGameTimer.text);
        Assert.Equal("", Application.loadedLevelName);

        startTime.SetValue(lobby, DateTime.Now.AddMinutes(-5).AddSeconds(-2));
        EngineLoop.RunFrame(0.05f);
        // Five minutes and two seconds is past the five-minute limit, so the lobby reloads itself.
        Assert.Equal("Lobby", Application.loadedLevelName);
    }
}
