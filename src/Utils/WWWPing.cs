using System.Collections;
using MMO.Client.Unity;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Measures the round trip to a server's address; run StartPing as a coroutine and read Ping
    /// once IsDone.
    /// </summary>
    public class WWWPing
    {
        public object UserData { get; set; }
        public bool IsDone { get; private set; }

        /// <summary>
        /// Milliseconds to reach the server; the timeout when nothing answers in time.
        /// </summary>
        public int Ping { get; private set; }

        public IEnumerator StartPing(string address, float timeoutSeconds)
        {
            IsDone = false;
            int roundTrip = AddressBook.PingMs(address);
            bool inTime = roundTrip >= 0 && roundTrip < timeoutSeconds * 1000.0f;

            yield return new WaitForSeconds(inTime ? roundTrip / 1000.0f : timeoutSeconds);
            Ping = inTime ? roundTrip : (int)(timeoutSeconds * 1000.0f);
            IsDone = true;
        }
    }
}
