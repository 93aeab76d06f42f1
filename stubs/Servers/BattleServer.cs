// Stand-in for the game's battle server: not the real server. An in-process server at an address
// of the client's AddressBook; when a client connects it starts the battle's rules and sends the
// avatars the host gave it, naming the local one, and it pushes kills and property changes.
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.Operations;
using MMO.Common;
using MMO.Common.World.Rules;

namespace Servers
{
    public class BattleServer
    {
        class Session : IConnection
        {
            public BattleServer m_server;
            public Game m_client;

            /// <summary>
            /// The client sends no requests to a battle.
            /// </summary>
            public void Send(object request, Action<EOpRet, object> onResponse)
            {
                onResponse(EOpRet.Failed, null);
            }

            public void Close()
            {
                m_server.m_sessions.Remove(this);
            }
        }

        readonly List<Session> m_sessions = new List<Session>();
        readonly Dictionary<int, Dictionary<string, object>> m_avatars = new Dictionary<int, Dictionary<string, object>>();

        public bool HaveEnemyTeam = true;

        /// <summary>
        /// The id of the connecting client's own avatar.
        /// </summary>
        public int LocalAvatar;

        public BattleServer(string address, int pingMs = 0)
        {
            AddressBook.SetRoute(address, client =>
            {
                var session = new Session { m_server = this, m_client = (Game)client };
                m_sessions.Add(session);
                session.m_client.ReceiveStartRules(HaveEnemyTeam);
                foreach (var avatar in m_avatars)
                    session.m_client.NetGame.ReceiveItem(EItemType.Avatar, avatar.Key, new Dictionary<string, object>(avatar.Value));
                if (m_avatars.ContainsKey(LocalAvatar))
                    session.m_client.Rules.ReceiveLocalPlayer((AvatarItem)session.m_client.NetGame.Items[EItemType.Avatar][LocalAvatar]);
                return session;
            }, pingMs);
        }

        /// <summary>
        /// An avatar of the battle, at full hp; connected clients see it arrive.
        /// </summary>
        public int AddAvatar(string name, int team, int vehicle, int xp = 0, bool serverAi = false)
        {
            int id = m_avatars.Count + 1;
            m_avatars[id] = new Dictionary<string, object>
            {
                { ItemPropertiesName.Name, name },
                { CTF.Property_ItemTeam, team },
                { ItemPropertiesName.Vehicle, vehicle },
                { ItemPropertiesName.Xp, xp },
                { ItemPropertiesName.ServerAi, serverAi },
                { ItemPropertiesName.Hp, StaticDb.Instance.vehicle[vehicle].hardness.Value },
                { ItemPropertiesName.State, EItemStates.Alive },
                { CTF.Property_ItemKills, 0 },
                { CTF.Property_ItemDeads, 0 },
            };
            foreach (var session in m_sessions)
                session.m_client.NetGame.ReceiveItem(EItemType.Avatar, id, new Dictionary<string, object>(m_avatars[id]));
            return id;
        }

        public void RemoveAvatar(int id)
        {
            m_avatars.Remove(id);
            foreach (var session in m_sessions)
                session.m_client.NetGame.ReceiveRemoveItem(EItemType.Avatar, id);
        }

        public void SetProperties(int id, Dictionary<string, object> properties)
        {
            foreach (var property in properties)
                m_avatars[id][property.Key] = property.Value;
            foreach (var session in m_sessions)
                session.m_client.NetGame.ReceiveProperties(EItemType.Avatar, id, new Dictionary<string, object>(properties));
        }

        /// <summary>
        /// The killer scores, the target dies; both changes go out, then the kill.
        /// </summary>
        public void Kill(int killer, int target)
        {
            SetProperties(killer, new Dictionary<string, object> { { CTF.Property_ItemKills, (int)m_avatars[killer][CTF.Property_ItemKills] + 1 } });
            SetProperties(target, new Dictionary<string, object>
            {
                { CTF.Property_ItemDeads, (int)m_avatars[target][CTF.Property_ItemDeads] + 1 },
                { ItemPropertiesName.Hp, 0 },
                { ItemPropertiesName.State, EItemStates.Dead },
            });
            foreach (var session in m_sessions)
                session.m_client.ReceiveKill((string)m_avatars[killer][ItemPropertiesName.Name], (string)m_avatars[target][ItemPropertiesName.Name]);
        }
    }
}
