/*
 * Each operation is a static class whose SendRequest builds its Request and passes it, with the Rc
 * and the callback, to a new OperationHandler, so each Response belongs to one request only. Only
 * Login and GetGameServersList pass an onSuccess step, which writes the response into the Rc
 * before the callback runs. The other operations leave the response on the handler given to the
 * callback. With no connection on the Rc, every operation fails at once with a null response.
 */
using System;
using System.Collections.Generic;
using MMO.Client.Unity.Reseption;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public static class Cl2Rc_Login
    {
        public class Request { public string m_accessToken; }
        public class Response { public SAccountInfo m_account; }

        public static void SendRequest(Rc rc, string accessToken, Action<IOperationHandler, EOpRet> callback)
        {
            // The account reaches the Rc before the callback runs, so a callback reading rc's
            // account properties sees the new values; on failure they keep their old ones.
            new OperationHandler<Response>().Send(rc, new Request { m_accessToken = accessToken }, callback,
                response => rc.ReceiveAccount(response.m_account));
        }
    }

    public static class Cl2Rc_GetGameServersList
    {
        public class Request { }
        public class Response { public List<GameServerInfo> m_servers; }

        public static void SendRequest(Rc rc, Action<IOperationHandler, EOpRet> callback)
        {
            // On success rc.GameServers becomes the server's list object itself; on failure the
            // old list stays.
            new OperationHandler<Response>().Send(rc, new Request(), callback,
                response => rc.GameServers = response.m_servers);
        }
    }

    /// <summary>
    /// Reports the ping to each game server, by server name.
    /// </summary>
    public static class Cl2Rc_UpdateGameServersInfo
    {
        public class Request { public Dictionary<string, int> m_pings; }

        public static void SendRequest(Rc rc, Dictionary<string, int> pings, Action<IOperationHandler, EOpRet> callback)
        {
            // OperationHandler<object> keeps whatever object the server answers with as Response,
            // since any class casts to object.
            new OperationHandler<object>().Send(rc, new Request { m_pings = pings }, callback);
        }
    }

    /// <summary>
    /// Asks for a game with the vehicle; the server answers with a join request when it found one.
    /// </summary>
    public static class GameRequest
    {
        /// <summary>
        /// The callback only tells whether the request went through; the found game comes later
        /// through Rc.ReceiveRequestJoinGame, which raises OnRequestJoinGame with a host and a
        /// level.
        /// </summary>
        public class Request { public int m_vehicleId; }

        public static void SendRequest(Rc rc, int vehicleId, Action<IOperationHandler, EOpRet> callback)
        {
            new OperationHandler<object>().Send(rc, new Request { m_vehicleId = vehicleId }, callback);
        }
    }

    public static class Cl2Rc_GroupAction
    {
        public class Request { public EGroupAction m_action; }

        public static void SendRequest(Rc rc, EGroupAction action, Action<IOperationHandler, EOpRet> callback)
        {
            // The group itself does not change here; Rc updates Group only when the server pushes
            // a state through ReceiveGroupState.
            new OperationHandler<object>().Send(rc, new Request { m_action = action }, callback);
        }
    }

    /// <summary>
    /// Adds the other member of a private channel to the group.
    /// </summary>
    public static class Cl2Rc_TryAddToGroup
    {
        public class Request { public int m_channelId; }

        public static void SendRequest(Rc rc, int channelId, Action<IOperationHandler, EOpRet> callback)
        {
            new OperationHandler<object>().Send(rc, new Request { m_channelId = channelId }, callback);
        }
    }

    /// <summary>
    /// Joins or leaves a chat channel; lastMessageId is the last message the client has seen.
    /// </summary>
    public static class Cl2Rc_ChatState
    {
        /// <summary>
        /// Rc.GetChatMessages lists a channel oldest first, so the m_iMessageId of its last entry
        /// is the last message the client has seen.
        /// </summary>
        public class Request { public int m_channelId; public EChatSatet m_state; public int m_lastMessageId; }

        public static void SendRequest(Rc rc, int channelId, EChatSatet state, int lastMessageId, Action<IOperationHandler, EOpRet> callback)
        {
            new OperationHandler<object>().Send(rc, new Request { m_channelId = channelId, m_state = state, m_lastMessageId = lastMessageId }, callback);
        }
    }

    public static class Cl2Rc_ChatMessage
    {
        public class Request { public int m_channelId; public EChatMessageType m_type; public string m_message; }

        public static void SendRequest(Rc rc, int channelId, EChatMessageType type, string message, Action<IOperationHandler, EOpRet> callback)
        {
            new OperationHandler<object>().Send(rc, new Request { m_channelId = channelId, m_type = type, m_message = message }, callback);
        }
    }

    public static class Cl2Rc_ChatBan
    {
        /// <summary>
        /// Rc.TryBanChat sends this with a null callback, so its result and response are dropped.
        /// </summary>
        public class Request { public int m_channelId; public string m_userName; public string m_message; public int m_hours; public int m_accountId; }

        public static void SendRequest(Rc rc, int channelId, string userName, string message, int hours, int accountId, Action<IOperationHandler, EOpRet> callback)
        {
            new OperationHandler<object>().Send(rc, new Request { m_channelId = channelId, m_userName = userName, m_message = message, m_hours = hours, m_accountId = accountId }, callback);
        }
    }

    public static class Cl2Rc_InviteToClan
    {
        public class Request { public int m_accountId; }

        public static void SendRequest(Rc rc, int accountId, Action<IOperationHandler, EOpRet> callback)
        {
            new OperationHandler<object>().Send(rc, new Request { m_accountId = accountId }, callback);
        }
    }

    public static class Cl2Rc_TryAddFriend
    {
        public class Request { public int m_accountId; }

        public static void SendRequest(Rc rc, int accountId, Action<IOperationHandler, EOpRet> callback)
        {
            new OperationHandler<object>().Send(rc, new Request { m_accountId = accountId }, callback);
        }
    }

    /// <summary>
    /// Links the account to a sign-in; the response names the other accounts linked to it, by
    /// access token.
    /// </summary>
    public static class Cl2Rc_TrySaveLoadAcc
    {
        public class Request { public EAccSynchType m_type; public string m_token; }
        public class Response { public int m_error; public Dictionary<string, string> m_otherAccounts; }
        /// <summary>
        /// SendRequest gives no onSuccess, so the error code and the other accounts are only
        /// reachable through this handler's Response, by casting the IOperationHandler that the
        /// callback receives.
        /// </summary>
        public class Handler : OperationHandler<Response> { }

        public static void SendRequest(Rc rc, EAccSynchType type, string token, Action<IOperationHandler, EOpRet> callback)
        {
            new Handler().Send(rc, new Request { m_type = type, m_token = token }, callback);
        }
    }
}
