using UnityEngine;
using System.Collections;

public partial class Trl
{
    public static string GetFormat(string key, params string[] args)
    {
        string s = Trl.Get(key);
        for (int i = 0; i < args.Length; i++)
            s = s.Replace("{" + i + "}", args[i]);
        return s;
    }

    // a language lies over EN, the fallback, alone: a switch starts again from EN (on no table, the text alone)
    static void SetLanguageFromText(string text, bool reportDuplicates)
    {
        bool overEnglish = data != null && current != "EN";
        data = new Hashtable();
        if (overEnglish)
            Read(GameConfig.GetLanguageData("EN"), false);
        Read(text, reportDuplicates);
    }

    // language file: one key=value a line, \n in a value is a line break
    static void Read(string text, bool reportDuplicates)
    {
        var read = new Hashtable();
        foreach (string line in text.Split('\n'))
        {
            int i = line.IndexOf('=');
            if (i <= 0)
                continue;

            string key = line.Substring(0, i).Trim();
            if (reportDuplicates && read.ContainsKey(key))
                Debug.LogWarning("Trl " + current + " duplicate key: " + key);

            read[key] = true;
            data[key] = line.Substring(i + 1).TrimEnd('\r').Replace("\\n", "\n");
        }
    }
}
