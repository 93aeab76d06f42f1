using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace UI
{
    /// <summary>
    /// The values from EN upward select a column of the text table, and NOT_INITED makes the first
    /// lookup build the table.
    /// </summary>
    public enum ELanguage
    {
        NOT_INITED = -2,
        INIT_TEXT = -1,
        EN = 0,
        RU,
        PL
    }

    /// <summary>
    /// Keeps one static key-to-text table for the selected language, built lazily from StaticDb,
    /// and attaches translated text to Text or Dropdown components. Enabled components register for
    /// language changes, so SelectLanguage refreshes all of them. The next lookup after a change
    /// rebuilds the table.
    /// </summary>
    public class LocalizedText : MonoBehaviour
    {
        // current language
        static ELanguage s_eCurrLanguage = ELanguage.NOT_INITED;
        static ELanguage s_eSelectedLanguage = ELanguage.EN;
        static Action s_onLanguageChanged;
        static Dictionary<string, string> s_arDb = new Dictionary<string, string>();

        public static ELanguage Language { get { return s_eSelectedLanguage; } }

        public string m_strKey;
        List<string> m_arDDOptions = null;

        /// <summary>
        /// Throws KeyNotFoundException for a missing key, so HasText can be checked first.
        /// </summary>
        public static string GetText(string key)
        {
            Init();
            return s_arDb[key];
        }

        public static bool HasText(string key)
        {
            Init();
            return s_arDb.ContainsKey(key);
        }

        /// <summary>
        /// The choice is stored in PlayerPrefs under "language" before listeners are notified. Each
        /// listener's Init then rebuilds the table once.
        /// </summary>
        public static void SelectLanguage(ELanguage eLang)
        {
            s_eSelectedLanguage = eLang;
            PlayerPrefs.SetInt("language", (int)s_eSelectedLanguage);
            PlayerPrefs.Save();

            if (s_onLanguageChanged != null)
                s_onLanguageChanged();
        }

        static void Init()
        {
            // A rebuild happens only when the selected language differs from the one already
            // built. Duplicate keys make Add throw, and a language with no matching case leaves
            // the table empty.
            if (s_eCurrLanguage != s_eSelectedLanguage)
            {
                s_eCurrLanguage = s_eSelectedLanguage;
                s_arDb.Clear();
                foreach (var t in StaticDb.Instance.text) {
                    switch (s_eCurrLanguage) {
                        case ELanguage.RU:
                            s_arDb.Add (t.Value.key.Value, t.Value.ru.Value);
                            break;
                        case ELanguage.EN:
                            s_arDb.Add (t.Value.key.Value, t.Value.en.Value);
                            break;
                        case ELanguage.PL:
                            s_arDb.Add (t.Value.key.Value, t.Value.pl.Value);
                            break;
                    }
                }
            }
        }

        void OnEnable()
        {
            // The component refreshes immediately on enable and then subscribes. It unsubscribes
            // in OnDisable.
            OnChangeLanguage();
            s_onLanguageChanged += OnChangeLanguage;
        }

        void OnChangeLanguage()
        {
            Init();

            if (GetComponent<Text>() != null)
                GetComponent<Text>().text = s_arDb[m_strKey];

            if (GetComponent<Dropdown>() != null)
            {
                var drop = GetComponent<Dropdown>();
                // The original option texts are captured once as keys. Later refreshes then
                // translate from the keys, not from text that was already translated.
                if (m_arDDOptions == null)
                {
                    m_arDDOptions = new List<string>();
                    foreach (var opt in drop.options)
                        m_arDDOptions.Add(opt.text);
                }
                for (var iter = 0; iter < drop.options.Count; iter++)
                {
                    drop.options[iter].text = s_arDb[m_arDDOptions[iter]];
                }

                // Dropdown redraws its caption only when its value changes. Stepping through 0 and
                // 1 forces at least one change even when val is 0 or 1, and then val is restored.
                var val = drop.value;
                drop.value = 0;
                drop.value = 1;
                drop.value = val;
            }
        }

        void OnDisable()
        {
            s_onLanguageChanged -= OnChangeLanguage;
        }
    }
}
