/*
 * Holds the active translation table as static state and looks strings up by key. Init picks a
 * language from the stored profile key or the system language, loads EN and then that language,
 * and saves the choice to PlayerPrefs. Get, Has and GetLanguage call Init lazily on first use.
 * SetLanguage skips reloading the current language unless forced, and SetDownloadedLanguage makes
 * Localization components retranslate.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public partial class Trl : MonoBehaviour
{
    [NonSerialized]
    public static bool changed;
    [NonSerialized]
    static Hashtable data;
    [NonSerialized]
    static string current = String.Empty;
    [NonSerialized]
    static bool initialized;

    [NonSerialized]
    public static bool updatedChangedSystemLanguageID;

    /// <summary>
    /// Maps Application.systemLanguage to the two-letter codes used for language data; any language
    /// not listed falls back to EN.
    /// </summary>
    public static string GetSystemLanguageID()
    {
        SystemLanguage lan = Application.systemLanguage;

        string ret = "EN";
        switch (lan)
        {
            case SystemLanguage.Afrikaans: ret = "AF"; break;
            case SystemLanguage.Arabic: ret = "AR"; break;
            case SystemLanguage.Basque: ret = "BS"; break;
            case SystemLanguage.Belarusian: ret = "BL"; break;
            case SystemLanguage.Bulgarian: ret = "BG"; break;
            case SystemLanguage.Catalan: ret = "CL"; break;
            case SystemLanguage.Chinese: ret = "ZH"; break;
            case SystemLanguage.Czech: ret = "CZ"; break;
            case SystemLanguage.Danish: ret = "DN"; break;
            case SystemLanguage.Dutch: ret = "NL"; break;
            case SystemLanguage.English: ret = "EN"; break;
            case SystemLanguage.Estonian: ret = "ET"; break;
            case SystemLanguage.Faroese: ret = "FA"; break;
            case SystemLanguage.Finnish: ret = "FI"; break;
            case SystemLanguage.French: ret = "FR"; break;
            case SystemLanguage.German: ret = "DE"; break;
            case SystemLanguage.Greek: ret = "GR"; break;
            case SystemLanguage.Hebrew: ret = "IL"; break;
            case SystemLanguage.Icelandic: ret = "IC"; break;
            case SystemLanguage.Indonesian: ret = "ID"; break;
            case SystemLanguage.Italian: ret = "IT"; break;
            case SystemLanguage.Japanese: ret = "JP"; break;
            case SystemLanguage.Korean: ret = "KO"; break;
            case SystemLanguage.Latvian: ret = "LV"; break;
            case SystemLanguage.Lithuanian: ret = "LT"; break;
            case SystemLanguage.Norwegian: ret = "NO"; break;
            case SystemLanguage.Polish: ret = "PL"; break;
            case SystemLanguage.Portuguese: ret = "PT"; break;
            case SystemLanguage.Romanian: ret = "RO"; break;
            case SystemLanguage.Russian: ret = "RU"; break;
            case SystemLanguage.SerboCroatian: ret = "SC"; break;
            case SystemLanguage.Slovak: ret = "SK"; break;
            case SystemLanguage.Slovenian: ret = "SL"; break;
            case SystemLanguage.Spanish: ret = "ES"; break;
            case SystemLanguage.Swedish: ret = "SE"; break;
            case SystemLanguage.Thai: ret = "MS"; break;
            case SystemLanguage.Turkish: ret = "TR"; break;
            case SystemLanguage.Ukrainian: ret = "UK"; break;
            case SystemLanguage.Vietnamese: ret = "VT"; break;
            case SystemLanguage.Hungarian: ret = "HU"; break;
            default: ret = "EN"; break;
        }
        return ret;
    }

    public static void UpdateChangedSystemLanguageID()
    {

        // Runs at most once per session.
        if (updatedChangedSystemLanguageID)
            return;
        
        updatedChangedSystemLanguageID = true;

        var systemLanguageID = GetSystemLanguageID();
        
        if (PlayerPrefs.HasKey("LastSystemLanguageID"))
        {
            var key = PlayerPrefs.GetString("LastSystemLanguageID");

            // If the system language differs from the one stored last time, the saved choice and
            // both _syschecked keys are deleted, so GetCurrentLanguageCode falls back to the new
            // system language.
            if (key != systemLanguageID)
            {
                PlayerPrefs.DeleteKey(GameConfig.languagePlayerProfileKey);
                PlayerPrefs.DeleteKey(GameConfig.languageFilePrefix + key + "_syschecked");
                PlayerPrefs.DeleteKey(GameConfig.languageFilePrefix + systemLanguageID + "_syschecked");
            }
        }
            
        PlayerPrefs.SetString("LastSystemLanguageID", systemLanguageID);
    }

    /// <summary>
    /// Loads EN and keeps its table, then loads lan into a fresh table and logs keys found in only
    /// one of them; afterwards all static state is cleared, so the next lookup runs Init again.
    /// </summary>
    public static void Test(string lan)
    {
        SetLanguage("EN", true, false);

        var dataEn = Trl.data;
        data = null;
        initialized = false;
        current = String.Empty;

        SetLanguage(lan, true, false);

        int extraCount = 0;
        var keys = String.Empty;

        foreach (DictionaryEntry p in data)
        {
            var skey = p.Key as string;
            if (!dataEn.ContainsKey(skey))
            {
                keys += skey + "\n";
                extraCount++;
                continue;
            }
        }

        if (extraCount > 0)
            Debug.Log("----------- loc" + lan + " - " + extraCount + " extra keys:\n" + keys);

        keys = String.Empty;
        var missing = String.Empty;
        
        int missingCount = 0;

        foreach (DictionaryEntry p in dataEn)
        {
            var skey = p.Key as string;
            if (!data.ContainsKey(skey))
            {
                keys += skey + "\n";
                // Missing entries are also logged as key=EN text, with a space after each newline
                // so continuation lines are indented.
                missing += skey + "=" + (p.Value as string).Replace("\n", "\n ") + "\n";
                missingCount++;
                continue;
            }
        }

        if (missingCount > 0)
            Debug.Log("----------- loc " +
                lan + " - " + missingCount + " missing keys:\n" +
                keys + "\n\n----------- Full\n" + missing);
        
        data = null;
        initialized = false;
        current = String.Empty;
    }

    public static bool LoadTestedLocalization()
    {
        return false;
    }

    public static void Init()
    {
        if (LoadTestedLocalization())
        {
            initialized = true;
            return;
        }
        
        UpdateChangedSystemLanguageID();

        var lan = Trl.GetCurrentLanguageCode();

        // EN is loaded with duplicate reporting, then the chosen language is loaded without it.
        SetLanguage("EN", true, false);
        if (lan != "EN")
            SetLanguage(lan, false, false);

        // The resolved code is stored, so later sessions start from it even when it came from the
        // system language.
        PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, lan);
        PlayerPrefs.Save();
    }

    public static string GetCurrentLanguageCode()
    {
        if (current.Length > 0)
            // game already setted current from profile at start, so current is best choice,
            // maybe even in the day of start user have changed system language...
            return current;
        
        string lan = null;

        if (PlayerPrefs.HasKey(GameConfig.languagePlayerProfileKey))
            // default user choosed language from profile or from options
            lan = PlayerPrefs.GetString(GameConfig.languagePlayerProfileKey);
        else
            // first profile load
            lan = Trl.GetSystemLanguageID();

        // A code with no language data, whether stored or from the system, falls back to EN.
        if (!GameConfig.HaveLanguageData(lan))
            lan = "EN";

        return lan;
    }

    public static void Reload()
    {
        Debug.Log("Trl.Reload()");
        
        // Only initialized and data are cleared, so current survives. GetLanguage then runs Init,
        // which reloads EN and the current language. The SetLanguage that follows only saves the
        // code, since that language is already current.
        initialized = false;
        data = null;
        
        SetLanguage(Trl.GetLanguage());
    }

    public static string GetLanguage()
    {
        if (!initialized)
            Init();
        return current;
    }

    public static void SetLanguage(string lan)
    {
        PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, lan);
        PlayerPrefs.Save();
        SetLanguage(lan, false, false);
    }

    public static void SetDownloadedLanguage(string lan, bool setInPrefs)
    {
        // An uninitialized table gets EN first. setIfIsCurrent forces lan to reload even when it
        // is current, and then every Localization object found, including inactive ones,
        // retranslates.
        if (!initialized)
            SetLanguage("EN", true, false);

        if (setInPrefs)
        {
            PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, lan);
            PlayerPrefs.Save();
        }

        SetLanguage(lan, false, true);

        var objects = Resources.FindObjectsOfTypeAll(typeof(Localization)) as Localization[];
        foreach (Localization o in objects)
            o.Translate();
    }

    static void SetLanguage(string lan, bool reportDuplicates, bool setIfIsCurrent)
    {

        // Skips work when the requested language is already loaded, unless setIfIsCurrent is set.
        if (initialized && lan == current && !setIfIsCurrent)
            return;

        // Both flags are set even when the language has no data, so a failed load leaves
        // initialized true and current unchanged.
        changed = true;
        initialized = true;

        var text = GameConfig.GetLanguageData(lan);

        // With empty language data, the previous language and table stay in place.
        if (text.Length == 0)
        {
            Debug.Log("Trl.SetLanguage " + lan + " no langauge data -> not changing");
            return;
        }

        current = lan;

        // The code CH turns MUI_data.lineBreak off; any other code turns it on.
        if (current == "CH")
            MUI_data.lineBreak = false;
        else
            MUI_data.lineBreak = true;

        SetLanguageFromText(text, reportDuplicates);
    }

    public static bool Has(string key)
    {
        if (!initialized)
            Init();

        return data.ContainsKey(key);
    }

    public static string Get(string key)
    {
        if (!initialized)
            Init();

        // A missing key is returned as is, so untranslated text shows exactly as written.
        if (data.ContainsKey(key))
        {
            string s = data[key] as string;
            return s;
        }
        
        return key;
    }

    public static string GetNoBreaks(string key)
    {
        string s = Trl.Get(key);
        // Every newline becomes a space; for example, lines "a" and "b" become "a b".
        return s.Replace("\n", " ");
    }
}
