/*
 * Plain data passed between the client and the reception server: the account with its items and
 * clan, groups, chat messages, and the enums that requests carry. Rc copies an SAccountInfo into
 * its own properties, files each SChatMessage under its channel, and takes its group from an
 * Rc2Cl_ChangeGroupState.
 */
using System.Collections.Generic;
using Models;
using MMO.Common.NetData;

namespace MMO.Common.NetData
{
    public class SAccountItem
    {
        public Column<int> vehicle_id;
    }

    public class SClanInfo
    {
        public int m_clanChatChannelId;
    }

    /// <summary>
    /// A group member; a free slot of the group is null.
    /// </summary>
    public class SGroupMember
    {
        public string name;
        public int accountId;
        public bool ready;
    }

    public class SGroup
    {
        public SGroupMember[] Members;
        public int ChatId;
    }

    /// <summary>
    /// The account as the reception server sends it, after login and on every change.
    /// </summary>
    public class SAccountInfo
    {
        public int m_accountId;
        public string m_name;
        public int m_golds;
        public int m_money;
        /// <summary>
        /// Rc copies this into VipEndSecondsTime and counts the account as VIP only while the value
        /// is above zero.
        /// </summary>
        public int m_vipSeconds;
        public List<SAccountItem> m_items;
        public SClanInfo m_clan;
        public int m_chatBannedMinutes;
    }
}

namespace MMO.Common.Operations
{
    public enum EChatMessageType
    {
        Chat,
        /// <summary>
        /// Rc marks a message's channel as unread for any type except Chat.
        /// </summary>
        Private,
    }

    public enum EChatSatet
    {
        active,
        noactive,
    }

    public enum EGroupAction
    {
        Exit,
    }

    public enum EGroupStateCommand
    {
        CreateGroup,
        UpdateGroup,
        DeleteGroup,
    }

    public enum EAccSynchType
    {
        GooglePlay,
    }

    public struct SChatMessage
    {
        public int m_iMessageId;
        public int m_iChannelId;
        public EChatMessageType m_eType;
        public int m_iAccId;
        public int m_iAccountType;
        public bool m_isVip;
        public string m_strName;
        public string m_strMessage;
        public string m_strTime;
    }

    public class Rc2Cl_ChangeGroupState
    {
        /// <summary>
        /// Holds an EGroupStateCommand as an int; on DeleteGroup, Rc clears its group and ignores
        /// m_group.
        /// </summary>
        public int m_state;
        public SGroup m_group;
    }
}
