/*
 * Changes to the shared instance's fields stay in memory until Save writes both keys and flushes
 * PlayerPrefs, so a changed field must be followed by Save to outlast the run.
 */
using UnityEngine;

namespace Core
{
    /// <summary>
    /// What the client keeps between runs, in PlayerPrefs; read back on first use.
    /// </summary>
    public class LocalStorage
    {
        static LocalStorage s_instance;

        public int m_selectedMech;
        public string m_accessToken;

        public static LocalStorage Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new LocalStorage();
                    // With nothing saved, the defaults are mech 0 and an empty token.
                    s_instance.m_selectedMech = PlayerPrefs.GetInt("selectedMech", 0);
                    s_instance.m_accessToken = PlayerPrefs.GetString("accessToken", string.Empty);
                }
                return s_instance;
            }
        }

        public void Save()
        {
            PlayerPrefs.SetInt("selectedMech", m_selectedMech);
            PlayerPrefs.SetString("accessToken", m_accessToken);
            PlayerPrefs.Save();
        }
    }
}
