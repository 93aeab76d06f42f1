/*
 * Each new Rc sets itself as Instance, so static lookups find the latest one. Its collections
 * start empty rather than null, and ReceiveAccount and the server-list response replace them with
 * the server's own lists. Messages build up per channel and are handed out only as copies. Rc
 * itself only adds to the unread set and never removes from it.
 */
using System;
using System.Collections.Generic;
using MMO.Client.Unity.Operations;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Reseption
{
    public class GameServerInfo
    {
        public string name;
        public string connectionString;
        public int ping;
    }

    /// <summary>
    /// The client's side of the reception server: the account, chat, group and matchmaking state
    /// the server sends, and the connection every request goes through. What the server pushes
    /// arrives through the Receive methods, which update the state and then raise the events.
    /// </summary>
    public class Rc
    {
        /// <summary>
        /// Maps a channel id to its messages in order of arrival; a channel has an entry only after
        /// a message for it arrives.
        /// </summary>
        readonly Dictionary<int, List<SChatMessage>> m_chatMessages = new Dictionary<int, List<SChatMessage>>();

        public event Action<SChatMessage> OnChatMessageResponce;
        public event Action<Rc2Cl_ChangeGroupState> OnChangeGroupState;
        public event Action<string, string> OnRequestJoinGame;

        public Rc()
        {
            Instance = this;
            Items = new List<SAccountItem>();
            NotReadedMessages = new HashSet<int>();
            GameServers = new List<GameServerInfo>();
        }

        public static Rc Instance { get; private set; }

        /// <summary>
        /// Null while not connected; a request then fails.
        /// </summary>
        public IConnection Connection { get; internal set; }

        public int AccountId { get; private set; }
        public string UserName { get; private set; }
        public int Golds { get; private set; }
        public int Money { get; private set; }
        public int VipEndSecondsTime { get; private set; }
        /// <summary>
        /// The value is stored as the server sent it and is not counted down here.
        /// </summary>
        public bool IsVip { get { return VipEndSecondsTime > 0; } }
        public List<SAccountItem> Items { get; private set; }
        public SClanInfo ClanInfo { get; private set; }
        public int ChatBannedMinutesTime { get; private set; }
        public SGroup Group { get; private set; }

        /// <summary>
        /// Ids of the channels with unread private messages.
        /// </summary>
        public HashSet<int> NotReadedMessages { get; private set; }

        public List<GameServerInfo> GameServers { get; internal set; }

        /// <summary>
        /// The channel's messages received so far, oldest first.
        /// </summary>
        public List<SChatMessage> GetChatMessages(int channelId)
        {
            List<SChatMessage> messages;
            if (!m_chatMessages.TryGetValue(channelId, out messages))
                return new List<SChatMessage>();
            // The caller gets a copy, so changing it leaves the stored messages alone and later
            // arrivals do not appear in it; an unknown channel gives a new empty list.
            return new List<SChatMessage>(messages);
        }

        public void TryBanChat(int channelId, string userName, string message, int hours, int accId)
        {
            Cl2Rc_ChatBan.SendRequest(this, channelId, userName, message, hours, accId, null);
        }

        public void ReceiveAccount(SAccountInfo account)
        {
            AccountId = account.m_accountId;
            UserName = account.m_name;
            Golds = account.m_golds;
            Money = account.m_money;
            VipEndSecondsTime = account.m_vipSeconds;
            Items = account.m_items;
            ClanInfo = account.m_clan;
            ChatBannedMinutesTime = account.m_chatBannedMinutes;
        }

        public void ReceiveChatMessage(SChatMessage message)
        {
            if (!m_chatMessages.ContainsKey(message.m_iChannelId))
                m_chatMessages[message.m_iChannelId] = new List<SChatMessage>();
            m_chatMessages[message.m_iChannelId].Add(message);
            // A HashSet keeps one entry per channel, however many private messages arrive.
            if (message.m_eType != EChatMessageType.Chat)
                NotReadedMessages.Add(message.m_iChannelId);

            // Handlers run after the message is stored, so GetChatMessages called inside a handler
            // already includes it.
            if (OnChatMessageResponce != null)
                OnChatMessageResponce(message);
        }

        public void ReceiveGroupState(Rc2Cl_ChangeGroupState state)
        {
            // Handlers still receive the whole state, including the m_group of a deleted group.
            Group = (EGroupStateCommand)state.m_state == EGroupStateCommand.DeleteGroup ? null : state.m_group;
            if (OnChangeGroupState != null)
                OnChangeGroupState(state);
        }

        public void ReceiveRequestJoinGame(string host, string level)
        {
            // Nothing is stored, so with no handler attached the join request is lost.
            if (OnRequestJoinGame != null)
                OnRequestJoinGame(host, level);
        }
    }
}
