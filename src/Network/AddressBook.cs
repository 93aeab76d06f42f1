using System;
using System.Collections.Generic;
using MMO.Client.Unity.Operations;

namespace MMO.Client.Unity
{
    /// <summary>
    /// A client's connection to a server. Every request goes through one; the server answers each
    /// request with a result and a response, and pushes to the client through its receive methods.
    /// </summary>
    public interface IConnection
    {
        void Send(object request, Action<EOpRet, object> onResponse);
        void Close();
    }

    /// <summary>
    /// How each address is reached: the host sets what accepts a client at an address and how
    /// many milliseconds a round trip to it takes. Nothing answers at an unknown address.
    /// </summary>
    public static class AddressBook
    {
        class Route
        {
            public Func<object, IConnection> m_accept;
            public int m_pingMs;
        }

        static readonly Dictionary<string, Route> s_routes = new Dictionary<string, Route>();

        public static void SetRoute(string address, Func<object, IConnection> accept, int pingMs)
        {
            s_routes[address] = new Route { m_accept = accept, m_pingMs = pingMs };
        }

        /// <summary>
        /// Connects the client to the server at the address; null when nothing answers there.
        /// </summary>
        public static IConnection Connect(string address, object client)
        {
            Route route;
            if (address == null || !s_routes.TryGetValue(address, out route))
                return null;
            return route.m_accept(client);
        }

        /// <summary>
        /// Round trip to the address in milliseconds, or -1 when nothing answers there.
        /// </summary>
        public static int PingMs(string address)
        {
            Route route;
            if (address == null || !s_routes.TryGetValue(address, out route))
                return -1;
            return route.m_pingMs;
        }
    }
}
