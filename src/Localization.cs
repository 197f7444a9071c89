/*
 * Loads key-to-text tables for several languages and picks the active one from the current
 * country. Awake parses every language's text asset and subscribes to SystemConfig country
 * changes. onCountryUpdate switches the language and raises OnLanguageUpdate, and GetText reads
 * from the active table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
    #region Classes and Structures
    [Serializable]
    public class Language
    {
        /// <summary>
        /// Countries that select this language; the first language in the list that contains a
        /// country wins.
        /// </summary>
        public List<SystemConfig.CountryName> countries;
        public TextAsset textAsset;

        [HideInInspector]
        public Dictionary<string, string> texts;
    }
    #endregion

    #region Public properties
    public event Action OnLanguageUpdate;

    public static Localization Instance 
    {
        get 
        {
            if (!instance)
            {
                instance = FindObjectOfType<Localization>();
            }

            return instance;
        }
    }
    #endregion

    #region Private and protected properties
    private static Localization instance;

    [SerializeField]
    List<Language>                          languages;

    Language                                currentLanguage;
    #endregion

    #region Public methods
    #endregion

    #region Private and protected methods
    private void Awake() 
    {
        foreach (var item in languages)
        {
            item.texts = new Dictionary<string, string>();

            // Each line is one entry in the form key,value, for example title,Play becomes
            // texts["title"] = "Play".
            string[] lines = item.textAsset.text.Split(new char[] { '\n' });
            
            foreach (string line in lines)
            {
                string[] cells = line.Split(new char[] { ',' });

                // Lines with no comma or with more than one, such as a,b,c, are skipped, so values
                // cannot contain commas.
                if (cells.Length == 2)
                {
                    string key = cells[0];
                    string value = cells[1];

                    if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                    {
                        // A key repeated within the same file keeps its last value.
                        item.texts[key] = value;
                    }
                }
            }
        }

        SystemConfig.Instance.OnCountryUpdate += onCountryUpdate;
    }

    private void onCountryUpdate(SystemConfig.CountryConfig config) 
    {
        // Find returns null when no language lists the country, and GetText then returns null.
        Language newLanguage = languages.Find(l => l.countries.Contains(config.Country));
        
        // The event fires only when the language actually changes.
        if (currentLanguage != newLanguage)
        {
            currentLanguage = newLanguage;

            if (OnLanguageUpdate != null)
            {
                OnLanguageUpdate();
            }
        }
    }
    
    public string GetText(string key) 
    {
        string v = null;
        
        // Before any country update there is no language, and every lookup yields null.
        if (currentLanguage == null)
        {
            return v;
        }

        if (currentLanguage.texts.TryGetValue(key, out v))
        {
            return v;
        }
        else
        {
            return null;
        }
    }
    #endregion
}
