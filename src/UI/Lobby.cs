/*
 * Runs the matchmaking lobby screen. Unless it was opened from a custom game, it requests the
 * server list, pings each server, reports the best pings, then requests a game with the saved
 * vehicle. When a join request arrives, it waits two seconds and initializes the game connection.
 * On success it loads the level, and on failure it returns to the Start scene and logs the event.
 * A timer shows elapsed mm:ss, and failures or a five-minute wait reload the Lobby scene, which
 * starts the chain over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using MMO.Client.Unity.Operations;
using MMO.Common;
using Reseption;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace UI
{
    public class Lobby : MonoBehaviour
    {
        public Text m_findGameTimer;
        public Text m_servers;
        public Transform m_socialDlg;

        string m_strLevelName;
        DateTime m_startTime;

        public bool FromCustomGame { get; set; }
        public static int SelectedVehicle
        {
            get { return LocalStorage.Instance.m_selectedMech; }
        }

        void Start()
        {
            // Start time for the elapsed-time display and the five-minute restart in Update.
            m_startTime = DateTime.Now;

            // Both handlers are removed in OnDestroy.
            RcClient.Instance.Rc.OnRequestJoinGame += OnRequestJoinGame;
            Game.Instance.OnConnectingResult += Game_OnConnectingResult;
            if (!FromCustomGame)
            {
                // The response handler starts the ping step of the chain.
                Cl2Rc_GetGameServersList.SendRequest(RcClient.Instance.Rc, Responce_GetGameServersList);
            }

            Analytics.CustomEvent("LobbyStart");
            if (RcClient.Instance.Rc.Group != null)
            {
                Utils.Analytics.AnalyticsManager.Instance.StartLobbyWithGroup();
            }
        }

        public void OnPressOpenSocialDlg()
        {
            m_socialDlg.gameObject.SetActive(true);
        }

        void Responce_GetGameServersList(IOperationHandler handler, EOpRet ret)
        {
            if (ret != EOpRet.Success)
            {
                RestartLobby("GetGameServersList", ret.ToString());
            }
            else
            {
                if(!FromCustomGame)
                    StartCoroutine(CollectServersPing());
            }
        }

        /// <summary>
        /// This is static so other components can reuse it, with pings running as coroutines on
        /// pingObj. With one server, ping is set to 0 without measuring. Otherwise the
        /// "PingIterations" remote setting (default 2) gives the number of rounds. Each round pings
        /// every server and checks every frame until all are done.
        /// </summary>
        public static IEnumerator CollectServersPing(MonoBehaviour pingObj, Action success)
        {
            if (RcClient.Instance.Rc.GameServers.Count == 1)
            {
                RcClient.Instance.Rc.GameServers[0].ping = 0;
            }
            else
            {
                int pingIter = UnityEngine.RemoteSettings.GetInt("PingIterations", 2);
                for (int i = 0; i < pingIter; i++)
                {
                    var arPings = new List<Utils.WWWPing>();
                    foreach (var server in RcClient.Instance.Rc.GameServers)
                    {
                        var newPing = new Utils.WWWPing();
                        newPing.UserData = server;
                        pingObj.StartCoroutine(newPing.StartPing(server.connectionString, 2));
                        arPings.Add(newPing);
                    }

                    while (true)
                    {
                        // check if all ping's DONE
                        bool allDone = true;
                        foreach (var ping in arPings)
                        {
                            if (ping.IsDone)
                            {
                                // udpate info
                                var server = ping.UserData as MMO.Client.Unity.Reseption.GameServerInfo;
                                // Each server keeps the lowest ping seen, and a negative value
                                // counts as not yet measured. For example, rounds of 80 then 60
                                // leave 60. Repeating this for pings already done is harmless
                                // because of the minimum.
                                if (ping.Ping < server.ping || server.ping < 0)
                                    server.ping = ping.Ping;
                            }
                            else
                                allDone = false;
                        }

                        if (allDone)
                            break;

                        yield return null;
                    }
                }
            }

            foreach (var server in RcClient.Instance.Rc.GameServers)
            {
                Debug.Log("SV:" + server.name + " : " + server.ping);
            }

            // An exception from the callback reloads the lobby and reports the error to analytics.
            try
            {
                success();
            }
            catch (Exception e)
            {
                RestartLobby("PingSuccess", e.ToString());
            }
        }
        
        IEnumerator CollectServersPing()
        {
            // Builds a name-to-ping map and sends it. Dictionary.Add throws on two servers with
            // the same name, and that exception reaches the catch above, which restarts the lobby.
            yield return CollectServersPing(this, () =>
            {
                if (!FromCustomGame)
                {
                    Dictionary<string, int> servers = new Dictionary<string, int>();
                    foreach (var server in RcClient.Instance.Rc.GameServers)
                    {
                        servers.Add(server.name, server.ping);
                    }
                    Cl2Rc_UpdateGameServersInfo.SendRequest(RcClient.Instance.Rc, servers, Responce_UpdateGameServersInfo);
                }
            });
        }

        /// <summary>
        /// The saved vehicle is requested and then written back to local storage.
        /// </summary>
        void Responce_UpdateGameServersInfo(IOperationHandler handler, EOpRet ret)
        {
            if (!FromCustomGame)
            {
                // Runs whether or not the update succeeded; ret is not checked.
                MMO.Client.Unity.Operations.GameRequest.SendRequest(RcClient.Instance.Rc, SelectedVehicle, null);
                LocalStorage.Instance.m_selectedMech = SelectedVehicle;
                LocalStorage.Instance.Save();
            }
        }

        public void OnCancelRequest()
        {
        }

        void OnDestroy()
        {
            Game.Instance.OnConnectingResult -= Game_OnConnectingResult;
            RcClient.Instance.Rc.OnRequestJoinGame -= OnRequestJoinGame;
        }

        void Game_OnConnectingResult(bool bIsConnected)
        {
            Debug.Log("Game_OnConnectingResult LOAD_LEVEL:" + m_strLevelName + " - Connected:" + bIsConnected);
            if (bIsConnected)
            {
                if (m_findGameTimer != null)
                    m_findGameTimer.text = "Loading...";

                // The level name was stored by OnRequestJoinGame before the connection attempt.
                Application.LoadLevel(m_strLevelName);
            }
            else
            {
                // On failure, the Start scene is loaded, the disconnect is logged with level,
                // reachability, language and host, and the relay client is disconnected.
                Application.LoadLevel("Start");
                var eventAttribute = new Dictionary<string, object>();
                eventAttribute.Add("level", m_strLevelName);
                eventAttribute.Add("internet", Application.internetReachability.ToString());
                eventAttribute.Add("lang", Application.systemLanguage.ToString());
                if (Game.Instance != null)
                {
                    eventAttribute.Add("host", Game.Instance.Settings.ServerAddress);
                }
                Fabric.Answers.Answers.LogCustom("LobbyDisconnect", eventAttribute);
                if (RcClient.Instance != null)
                {
                    RcClient.Instance.Disconnect();
                }
            }
        }

        void OnRequestJoinGame(string host, string level)
        {
            Debug.Log("OnRequestJoinGame LEVEL:" + level + "  HOST:" + host);
            // The level is stored now because the connection result arrives through a separate
            // callback that only knows whether it connected.
            m_strLevelName = level;
            StartCoroutine(OnRequestJoinGameDelayed(host, level));
        }

        IEnumerator OnRequestJoinGameDelayed(string host, string level)
        {
            // A fixed two-second delay comes before the game is initialized with the given host.
            yield return new WaitForSeconds(2f);
            GameSettings settings = new GameSettings();
            settings.ServerAddress = host;
            settings.ApplicationName = "MMO";
            Game.Instance.Init(settings);
        }

        /// <summary>
        /// This is static so the static ping coroutine can call it. Reloading Lobby runs Start
        /// again and restarts matchmaking.
        /// </summary>
        static void RestartLobby(string type, string err = "no")
        {
            Utils.Analytics.AnalyticsManager.Instance.OnLobbyRestart(type, err);
            Application.LoadLevel("Lobby");
        }

        /// <summary>
        /// Example: after 65 s, Minutes is 1, giving "01", and Seconds is 5, giving ":05", so the
        /// text is "01:05". A restart happens once TotalMinutes passes 5, so the display stays near
        /// 05:00 at most. The timer needs m_findGameTimer assigned.
        /// </summary>
        void Update()
        {
            if (FromCustomGame)
                return;

            TimeSpan res = DateTime.Now - m_startTime;
            if (res.Minutes == 0)
                m_findGameTimer.text = "00";
            else if (res.Minutes < 10)
                m_findGameTimer.text = "0" + res.Minutes;
            else
                m_findGameTimer.text = "" + res.Minutes;

            if(res.Seconds < 10)
                m_findGameTimer.text += ":0" + res.Seconds;
            else 
                m_findGameTimer.text += ":" + res.Seconds;

            if (res.TotalMinutes > 5)
            {
                RestartLobby("Timer");
            }
        }
    }
}
