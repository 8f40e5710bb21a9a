/*
 * Keeps one persistent GameConfig, instantiated from Resources by Init, which every static
 * accessor calls first. Its Start downloads the server config, parses key=value lines into
 * parallel lists and marks the attempt finished, and also succeeded when parsing ran. It then
 * builds language entries from the Language_ keys, adds unknown codes to localizations and starts
 * downloads for the current and system languages. DownloadLanguage stores the text and its version
 * in PlayerPrefs, which GetLanguageData reads before any bundled file.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GameConfig : MonoBehaviour
{
    public static string languagePlayerProfileKey = "Language";
    /// <summary>
    /// The text is kept under this prefix plus the code; its version under that key plus
    /// "_version"; the asked flag under the system code plus "_syschecked".
    /// </summary>
    public static string languageFilePrefix = "LanguageFile_";

    // set in the inspector
    public string serverUrl = String.Empty;
    public string configFile = "config.txt";
    public string applicationVersion = "1.0";
    public List<LocalizationInfo> localizations = new List<LocalizationInfo>();

    [System.NonSerialized]
    public static GameConfig instance;

    /// <summary>
    /// keys[i] pairs with values[i]; on duplicate keys, IndexOf finds the first.
    /// </summary>
    List<string> keys = new List<string>();
    List<string> values = new List<string>();
    bool downloadFinished;
    bool downloadSucceeded;
    List<LocalizationInfo> serverLanguages = new List<LocalizationInfo>();

    static public void Init()
    {
        // Does nothing while an instance is alive, so repeated calls are cheap.
        if (instance) return;

        GameObject go = (GameObject)Instantiate(Resources.Load("_PARAMETERS/GameConfig") as GameObject);
        DontDestroyOnLoad(go);
        instance = (GameConfig)go.GetComponent(typeof(GameConfig));
    }

    public virtual IEnumerator Start()
    {
        WWW www = new WWW(serverUrl + "/" + configFile);
        yield return www;

        // Set before the error check, so callers waiting on IsConfigDownloadAttemptFinished stop
        // waiting on a failed download too.
        downloadFinished = true;
        if (!String.IsNullOrEmpty(www.error))
        {
            Debug.Log("GameConfig download from " + serverUrl + " failed: " + www.error);
            yield break;
        }

        foreach (string line in www.text.Split('\n'))
        {
            // Lines with no '=', or with '=' first, are skipped; the key is trimmed, but the value
            // loses only a trailing '\r', so "A = 1" gives key "A" and value " 1".
            int i = line.IndexOf('=');
            if (i <= 0) continue;
            keys.Add(line.Substring(0, i).Trim());
            values.Add(line.Substring(i + 1).TrimEnd('\r'));
        }
        downloadSucceeded = true;

        // the server's languages, Language_Code starts one; the current and the system language are kept up to date
        TwoStringArrays ret = GetConfigKeysAndValuesStartingWith("Language_");
        for (int i = 0; i < ret.array1.Length; i++)
        {
            // Substring(9) removes "Language_". A Code key opens a new entry and the following
            // keys fill the latest one, so each Code must come before its other keys.
            string key = ret.array1[i].Substring(9);
            if (key == "Code") serverLanguages.Add(new LocalizationInfo());
            LocalizationInfo info = serverLanguages[serverLanguages.Count - 1];
            if (key == "Code") info.languageCode = ret.array2[i];
            else if (key == "Name") info.name = ret.array2[i];
            else if (key == "Version") info.version = ret.array2[i];
            else if (key == "File") info.fileName = ret.array2[i];
            else if (key == "Question") info.changeLanguageQuestion = ret.array2[i];
        }
        foreach (LocalizationInfo info in serverLanguages)
        {
            // A code already listed keeps its own entry, so its bundled version is what
            // DownloadLanguage compares.
            if (GetLocalizationInfo(info.languageCode) == null)
                localizations.Add(info);
            if (info.languageCode == Trl.GetLanguage() || info.languageCode == Trl.GetSystemLanguageID())
                StartCoroutine(DownloadLanguage(info, false));
        }
    }

    // downloads the server's file when its version is not the one kept; a chosen language is switched to
    IEnumerator DownloadLanguage(LocalizationInfo info, bool choose)
    {
        string key = languageFilePrefix + info.languageCode;
        LocalizationInfo known = GetLocalizationInfo(info.languageCode);
        // The kept version is the stored one when a text was downloaded; otherwise the bundled
        // entry's version, or empty for an entry added from the server. Example: bundled "de" at
        // "3" with server "4" and nothing stored gives "3", which does not equal "4", so it
        // downloads.
        string version = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key + "_version") : known != info ? known.version : String.Empty;
        if (version == info.version)
            yield break;

        WWW www = new WWW(serverUrl + "/" + info.fileName);
        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
            Debug.Log("GameConfig language " + info.languageCode + " download failed: " + www.error);
            yield break;
        }

        // Saved before any switch, so GetLanguageData returns this text for the code from now on.
        PlayerPrefs.SetString(key, www.text);
        PlayerPrefs.SetString(key + "_version", info.version);
        PlayerPrefs.Save();
        // A downloaded system language that is neither chosen nor current is only stored.
        if (choose || Trl.GetLanguage() == info.languageCode)
            Trl.SetDownloadedLanguage(info.languageCode, choose);
    }

    static LocalizationInfo GetLocalizationInfo(string code)
    {
        Init();
        foreach (LocalizationInfo info in instance.localizations)
            if (info.languageCode == code) return info;
        return null;
    }

    static public string GetApplicationVersion()
    {
        Init();
        return instance.applicationVersion;
    }

    static public bool IsConfigDownloadAttemptFinished()
    {
        Init();
        return instance.downloadFinished;
    }

    static public bool IsCurrentConfigDownloadConnectionSucceeded()
    {
        Init();
        return instance.downloadSucceeded;
    }

    static public string GetConfigValue(string key)
    {
        Init();
        int i = instance.keys.IndexOf(key);
        return i < 0 ? String.Empty : instance.values[i];
    }

    static public TwoStringArrays GetConfigKeysAndValuesStartingWith(string prefix)
    {
        Init();
        var k = new List<string>();
        var v = new List<string>();
        for (int i = 0; i < instance.keys.Count; i++)
            if (instance.keys[i].StartsWith(prefix))
            {
                k.Add(instance.keys[i]);
                v.Add(instance.values[i]);
            }
        return new TwoStringArrays(k.ToArray(), v.ToArray());
    }

    // the server's version when it is newer than this one, else empty
    static public string GetNewerApplicationVersionAvailable()
    {
        string server = GetConfigValue("ApplicationVersion");
        string[] a = server.Split('.');
        string[] b = GetApplicationVersion().Split('.');
        // Compares dot-separated parts as numbers, stopping at the first difference; non-numbers
        // and missing local parts count as 0. Example: server "1.10" and local "1.9" gives 10 > 9,
        // so "1.10" is returned; with no server key, "" parses to 0, which is below 1, so the
        // result is empty.
        for (int i = 0; i < a.Length; i++)
        {
            int x, y = 0;
            int.TryParse(a[i], out x);
            if (i < b.Length) int.TryParse(b[i], out y);
            if (x != y) return x > y ? server : String.Empty;
        }
        return String.Empty;
    }

    static public LocalizationInfo[] GetLocalizationsInfo()
    {
        Init();
        return instance.localizations.ToArray();
    }

    static public bool HaveLanguageData(string code)
    {
        return GetLanguageData(code).Length > 0;
    }

    // a downloaded text wins over the bundled file
    static public string GetLanguageData(string code)
    {
        if (PlayerPrefs.HasKey(languageFilePrefix + code))
            return PlayerPrefs.GetString(languageFilePrefix + code);

        LocalizationInfo info = GetLocalizationInfo(code);
        // Bundled texts live under Resources/Localization; an unknown code or a missing file gives
        // an empty string.
        TextAsset file = info == null ? null : Resources.Load("Localization/" + info.fileName) as TextAsset;
        return file ? file.text : String.Empty;
    }

    /// <summary>
    /// The flag is per system language, so a new system language can be asked about again.
    /// </summary>
    static string SysCheckedKey()
    {
        return languageFilePrefix + Trl.GetSystemLanguageID() + "_syschecked";
    }

    // the system language is available, is not the current one, and the player was not asked yet
    static public bool HaveNewLanguageInfo()
    {
        string lan = Trl.GetSystemLanguageID();
        return !PlayerPrefs.HasKey(SysCheckedKey()) && lan != Trl.GetLanguage() && GetLocalizationInfo(lan) != null && HaveLanguageData(lan);
    }

    static public string GetNewLanguageInfoMessage()
    {
        // Reading the message marks the question as asked, so it is shown once; call it only after
        // HaveNewLanguageInfo, since it expects an entry for the system language.
        PlayerPrefs.SetInt(SysCheckedKey(), 1);
        PlayerPrefs.Save();
        return GetLocalizationInfo(Trl.GetSystemLanguageID()).changeLanguageQuestion;
    }

    public virtual void OnApplyNewLanguageChange()
    {
        Trl.SetDownloadedLanguage(Trl.GetSystemLanguageID(), true);
    }

    // the player chose lan (the system language being on the list, he is not asked about it again): update it from the server
    public virtual void CheckUpdateChangedLanguage(string lan)
    {
        if (GetLocalizationInfo(Trl.GetSystemLanguageID()) != null)
        {
            PlayerPrefs.SetInt(SysCheckedKey(), 1);
            PlayerPrefs.Save();
        }
        // Only server languages get a download, and DownloadLanguage stops early when the versions
        // match, so then no switch happens here.
        foreach (LocalizationInfo info in serverLanguages)
            if (info.languageCode == lan)
                StartCoroutine(DownloadLanguage(info, true));
    }
}
