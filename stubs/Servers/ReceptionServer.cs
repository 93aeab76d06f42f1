// Stand-in for the game's reception server: not the real server. An in-process server at an
// address of the client's AddressBook that answers the client's requests from the accounts and
// game servers the host gives it, keeps group, chat, ban and link state, and pushes to its
// clients what a reception server pushes. Accounts have no VIP time unless a test gives some.
using System;
using System.Collections.Generic;
using System.Linq;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Reseption;
using MMO.Common.NetData;
using MMO.Common.Operations;
using Models;

namespace Servers
{
    /// <summary>
    /// Each client connection gets a Session whose Send appends the request to Received and then
    /// passes it to Handle. A Login whose token matches an Account binds that account to the
    /// session; until one does, every other request fails. Accounts, groups and private channels
    /// are shared objects, changed both by the request handlers and by host-side methods such as
    /// SetBalance, GiveVip or AddToGroup. Balance, VIP, ban and group changes are pushed to every
    /// session signed in as the accounts concerned. A chat line reaches a session only after that
    /// session turned the channel on with a ChatState request, except private lines, which go to
    /// sessions of both accounts of the pair. Private and group chat ids come from one counter that
    /// starts at 1000, and a game request picks the known server with the lowest ping the client
    /// last reported.
    /// </summary>
    public class ReceptionServer
    {
        public const int GlobalChannel = 1;
        const int GroupSize = 4;

        public class Account
        {
            public int Id;
            public string Token;
            public string Name;
            public int Golds;
            public int Money;
            public List<int> Vehicles = new List<int>();
            public int ClanChannelId;
            public int VipSeconds;
            public int ChatBannedMinutes;
        }

        class Group
        {
            public int ChatId;
            public Account[] Members = new Account[GroupSize];
            public HashSet<Account> Ready = new HashSet<Account>();
        }

        class Session : IConnection
        {
            public ReceptionServer m_server;
            public Rc m_client;
            public Account m_account;
            public HashSet<int> m_channels = new HashSet<int>();
            public Dictionary<string, int> m_pings = new Dictionary<string, int>();

            public void Send(object request, Action<EOpRet, object> onResponse)
            {
                m_server.Received.Add(request);
                m_server.Handle(this, request, onResponse);
            }

            public void Close()
            {
                m_server.m_sessions.Remove(this);
            }
        }

        readonly List<Session> m_sessions = new List<Session>();
        readonly List<Group> m_groups = new List<Group>();
        readonly Dictionary<int, Account[]> m_privateChannels = new Dictionary<int, Account[]>();
        readonly Dictionary<string, List<Account>> m_links = new Dictionary<string, List<Account>>();
        int m_nextChannelId = 1000;
        int m_nextMessageId;

        public readonly List<Account> Accounts = new List<Account>();

        /// <summary>
        /// The game servers, name to address, and the level their battles play.
        /// </summary>
        public readonly Dictionary<string, string> GameServers = new Dictionary<string, string>();
        public string Level = "Battle";

        /// <summary>
        /// Every request received, in order.
        /// </summary>
        public readonly List<object> Received = new List<object>();

        public ReceptionServer(string address, int pingMs = 0)
        {
            AddressBook.SetRoute(address, client =>
            {
                var session = new Session { m_server = this, m_client = (Rc)client };
                m_sessions.Add(session);
                return session;
            }, pingMs);
        }

        public Account AddAccount(string token, string name, int golds, int money, params int[] vehicles)
        {
            var account = new Account { Id = 100 + Accounts.Count, Token = token, Name = name, Golds = golds, Money = money };
            account.Vehicles.AddRange(vehicles);
            Accounts.Add(account);
            return account;
        }

        public Account Find(string name)
        {
            return Accounts.First(a => a.Name == name);
        }

        // What other players and the shop do, pushed to the clients concerned.

        public void Say(string fromName, int channelId, string text)
        {
            Deliver(Find(fromName), channelId, EChatMessageType.Chat, text);
        }

        /// <summary>
        /// A private line; returns the private channel of the two players.
        /// </summary>
        public int SayPrivately(string fromName, string toName, string text)
        {
            Account from = Find(fromName);
            Account to = Find(toName);
            int channelId = m_privateChannels.FirstOrDefault(c => c.Value.Contains(from) && c.Value.Contains(to)).Key;
            if (channelId == 0)
            {
                channelId = m_nextChannelId++;
                m_privateChannels[channelId] = new[] { from, to };
            }
            Deliver(from, channelId, EChatMessageType.Private, text);
            return channelId;
        }

        public void SetBalance(string name, int golds, int money)
        {
            Account account = Find(name);
            account.Golds = golds;
            account.Money = money;
            PushAccount(account);
        }

        public void GiveVip(string name, int seconds)
        {
            Account account = Find(name);
            account.VipSeconds = seconds;
            PushAccount(account);
        }

        public void SetReady(string name, bool ready)
        {
            Account account = Find(name);
            Group group = GroupOf(account);
            if (ready)
                group.Ready.Add(account);
            else
                group.Ready.Remove(account);
            PushGroup(group, EGroupStateCommand.UpdateGroup);
        }

        /// <summary>
        /// The requester adds the other player to the requester's group, making one if needed.
        /// </summary>
        public bool AddToGroup(string requesterName, string otherName)
        {
            Account requester = Find(requesterName);
            Account other = Find(otherName);
            if (GroupOf(other) != null)
                return false;

            Group group = GroupOf(requester);
            if (group == null)
            {
                group = new Group { ChatId = m_nextChannelId++ };
                group.Members[0] = requester;
                group.Members[1] = other;
                m_groups.Add(group);
                PushGroup(group, EGroupStateCommand.CreateGroup);
                return true;
            }

            int free = Array.IndexOf(group.Members, null);
            if (free < 0)
                return false;
            group.Members[free] = other;
            PushGroup(group, EGroupStateCommand.UpdateGroup, other);
            return true;
        }

        /// <summary>
        /// Links the account to a sign-in id; returns the other accounts linked to it, access token
        /// to name.
        /// </summary>
        public Dictionary<string, string> Link(string name, string signInId)
        {
            Account account = Find(name);
            List<Account> linked;
            if (!m_links.TryGetValue(signInId, out linked))
                m_links[signInId] = linked = new List<Account>();
            var others = linked.Where(a => a != account).ToDictionary(a => a.Token, a => a.Name);
            if (!linked.Contains(account))
                linked.Add(account);
            return others;
        }

        void Handle(Session session, object request, Action<EOpRet, object> answer)
        {
            Account account = session.m_account;
            if (request is Cl2Rc_Login.Request login)
            {
                session.m_account = Accounts.FirstOrDefault(a => a.Token == login.m_accessToken);
                if (session.m_account == null)
                    answer(EOpRet.Failed, null);
                else
                    answer(EOpRet.Success, new Cl2Rc_Login.Response { m_account = Info(session.m_account) });
                return;
            }
            if (account == null)
            {
                answer(EOpRet.Failed, null);
                return;
            }

            switch (request)
            {
                case Cl2Rc_GetGameServersList.Request _:
                    if (GameServers.Count == 0)
                        answer(EOpRet.Failed, null);
                    else
                        answer(EOpRet.Success, new Cl2Rc_GetGameServersList.Response
                        {
                            m_servers = GameServers.Select(s => new GameServerInfo { name = s.Key, connectionString = s.Value, ping = -1 }).ToList(),
                        });
                    break;

                case Cl2Rc_UpdateGameServersInfo.Request pings:
                    session.m_pings = new Dictionary<string, int>(pings.m_pings);
                    answer(EOpRet.Success, null);
                    break;

                case GameRequest.Request _:
                    var best = session.m_pings.Where(p => GameServers.ContainsKey(p.Key)).OrderBy(p => p.Value).ToList();
                    if (best.Count == 0)
                    {
                        answer(EOpRet.Failed, null);
                        break;
                    }
                    answer(EOpRet.Success, null);
                    session.m_client.ReceiveRequestJoinGame(GameServers[best[0].Key], Level);
                    break;

                case Cl2Rc_ChatState.Request state:
                    if (state.m_state == EChatSatet.active)
                        session.m_channels.Add(state.m_channelId);
                    else
                        session.m_channels.Remove(state.m_channelId);
                    answer(EOpRet.Success, null);
                    break;

                case Cl2Rc_ChatMessage.Request chat:
                    bool known = chat.m_type == EChatMessageType.Chat || m_privateChannels.ContainsKey(chat.m_channelId);
                    if ((account.ChatBannedMinutes > 0 && chat.m_type == EChatMessageType.Chat) || !known)
                    {
                        answer(EOpRet.Failed, null);
                        break;
                    }
                    answer(EOpRet.Success, null);
                    Deliver(account, chat.m_channelId, chat.m_type, chat.m_message);
                    break;

                case Cl2Rc_ChatBan.Request ban:
                    Account banned = Accounts.FirstOrDefault(a => a.Id == ban.m_accountId);
                    if (banned == null)
                    {
                        answer(EOpRet.Failed, null);
                        break;
                    }
                    banned.ChatBannedMinutes = ban.m_hours * 60;
                    answer(EOpRet.Success, null);
                    PushAccount(banned);
                    break;

                case Cl2Rc_TryAddToGroup.Request add:
                    Account[] pair;
                    if (!m_privateChannels.TryGetValue(add.m_channelId, out pair) || !pair.Contains(account))
                    {
                        answer(EOpRet.Failed, null);
                        break;
                    }
                    Account other = pair[0] == account ? pair[1] : pair[0];
                    answer(AddToGroup(account.Name, other.Name) ? EOpRet.Success : EOpRet.Failed, null);
                    break;

                case Cl2Rc_GroupAction.Request action:
                    Group group = GroupOf(account);
                    if (group == null)
                    {
                        answer(EOpRet.Failed, null);
                        break;
                    }
                    group.Members[Array.IndexOf(group.Members, account)] = null;
                    group.Ready.Remove(account);
                    answer(EOpRet.Success, null);
                    Push(account, rc => rc.ReceiveGroupState(new Rc2Cl_ChangeGroupState { m_state = (int)EGroupStateCommand.DeleteGroup }));
                    if (group.Members.All(m => m == null))
                        m_groups.Remove(group);
                    else
                        PushGroup(group, EGroupStateCommand.UpdateGroup);
                    break;

                case Cl2Rc_TrySaveLoadAcc.Request link:
                    answer(EOpRet.Success, new Cl2Rc_TrySaveLoadAcc.Response { m_error = 0, m_otherAccounts = Link(account.Name, link.m_token) });
                    break;

                case Cl2Rc_InviteToClan.Request _:
                case Cl2Rc_TryAddFriend.Request _:
                    answer(EOpRet.Success, null);
                    break;

                default:
                    answer(EOpRet.Failed, null);
                    break;
            }
        }

        Group GroupOf(Account account)
        {
            return m_groups.FirstOrDefault(g => g.Members.Contains(account));
        }

        /// <summary>
        /// A private line goes to both players; any other to the clients in the channel.
        /// </summary>
        void Deliver(Account from, int channelId, EChatMessageType type, string text)
        {
            var message = new SChatMessage
            {
                m_iMessageId = ++m_nextMessageId,
                m_iChannelId = channelId,
                m_eType = type,
                m_iAccId = from.Id,
                m_isVip = from.VipSeconds > 0,
                m_strName = from.Name,
                m_strMessage = text,
                m_strTime = DateTime.Now.ToString("HH:mm"),
            };
            foreach (var session in m_sessions.ToList())
            {
                bool inChannel = type == EChatMessageType.Private
                    ? m_privateChannels[channelId].Contains(session.m_account)
                    : session.m_channels.Contains(channelId);
                if (inChannel)
                    session.m_client.ReceiveChatMessage(message);
            }
        }

        void Push(Account account, Action<Rc> push)
        {
            foreach (var session in m_sessions.Where(s => s.m_account == account).ToList())
                push(session.m_client);
        }

        void PushAccount(Account account)
        {
            Push(account, rc => rc.ReceiveAccount(Info(account)));
        }

        /// <summary>
        /// A newcomer to the group gets it as a new group.
        /// </summary>
        void PushGroup(Group group, EGroupStateCommand command, Account newcomer = null)
        {
            foreach (var member in group.Members.Where(m => m != null))
            {
                Push(member, rc => rc.ReceiveGroupState(new Rc2Cl_ChangeGroupState
                {
                    m_state = (int)(member == newcomer ? EGroupStateCommand.CreateGroup : command),
                    m_group = new SGroup
                    {
                        ChatId = group.ChatId,
                        Members = group.Members.Select(m => m == null ? null : new SGroupMember { name = m.Name, accountId = m.Id, ready = group.Ready.Contains(m) }).ToArray(),
                    },
                }));
            }
        }

        static SAccountInfo Info(Account account)
        {
            return new SAccountInfo
            {
                m_accountId = account.Id,
                m_name = account.Name,
                m_golds = account.Golds,
                m_money = account.Money,
                m_vipSeconds = account.VipSeconds,
                m_items = account.Vehicles.Select(v => new SAccountItem { vehicle_id = new Column<int> { Value = v } }).ToList(),
                m_clan = account.ClanChannelId == 0 ? null : new SClanInfo { m_clanChatChannelId = account.ClanChannelId },
                m_chatBannedMinutes = account.ChatBannedMinutes,
            };
        }
    }
}
