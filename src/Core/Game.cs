using System;
using MMO.Client.Unity;
using UI;

namespace Core
{
    public class GameSettings
    {
        public string ServerAddress;
        public string ApplicationName;
    }

    /// <summary>
    /// The client's side of a battle: the connection to the battle server, its rules and items.
    /// </summary>
    public class Game
    {
        IConnection m_connection;

        public static Game Instance { get; internal set; }

        public event Action<bool> OnConnectingResult;
        public event Action<string, string> GameRules_OnKill;

        public Game()
        {
            NetGame = new NetGame();
        }

        public GameSettings Settings { get; private set; }

        /// <summary>
        /// Null outside a battle.
        /// </summary>
        public GameRules Rules { get; private set; }

        public NetGame NetGame { get; private set; }

        /// <summary>
        /// Connects to the battle server at the settings' address and reports whether it answered.
        /// </summary>
        public void Init(GameSettings settings)
        {
            Settings = settings;
            Rules = null;
            NetGame = new NetGame();
            if (m_connection != null)
                m_connection.Close();

            m_connection = AddressBook.Connect(settings.ServerAddress, this);
            if (OnConnectingResult != null)
                OnConnectingResult(m_connection != null);
        }

        public void ReceiveStartRules(bool haveEnemyTeam)
        {
            Rules = new GameRules(haveEnemyTeam);
        }

        public void ReceiveKill(string killer, string target)
        {
            if (GameRules_OnKill != null)
                GameRules_OnKill(killer, target);
        }

        /// <summary>
        /// The text of key s in the selected language, or s itself when there is no such key.
        /// </summary>
        public string LocalizeString(string s)
        {
            return LocalizedText.HasText(s) ? LocalizedText.GetText(s) : s;
        }

        /// <summary>
        /// The name of the highest level whose start XP has been reached.
        /// </summary>
        public static string Xp2LevelName(int xp)
        {
            string name = string.Empty;
            int reached = -1;
            foreach (var level in StaticDb.Instance.level.Values)
            {
                if (level.xp.Value <= xp && level.xp.Value > reached)
                {
                    reached = level.xp.Value;
                    name = level.name.Value;
                }
            }
            return name;
        }

        /// <summary>
        /// A remaining time as days, hours and minutes, e.g. 93784 seconds gives "1d 2h 3m".
        /// </summary>
        public static string Time2Str(int seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(seconds);
            return string.Format("{0}d {1}h {2}m", time.Days, time.Hours, time.Minutes);
        }
    }
}
