using System;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Reseption;

namespace Reseption
{
    /// <summary>
    /// The client of the reception server: connects its Rc and logs in.
    /// </summary>
    public class RcClient
    {
        public RcClient()
        {
            Rc = new Rc();
        }

        public static RcClient Instance { get; internal set; }

        public Rc Rc { get; private set; }

        /// <summary>
        /// Connects to the reception server at the address and logs in with the access token.
        /// </summary>
        public void Login(string address, string accessToken, Action<IOperationHandler, EOpRet> callback)
        {
            Rc.Connection = AddressBook.Connect(address, Rc);
            Cl2Rc_Login.SendRequest(Rc, accessToken, callback);
        }

        public void Disconnect()
        {
            if (Rc.Connection != null)
            {
                Rc.Connection.Close();
                Rc.Connection = null;
            }
        }
    }
}
