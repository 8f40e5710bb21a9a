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

    // language file: one key=value a line, \n in a value is a line break
    static void SetLanguageFromText(string text, bool reportDuplicates)
    {
        if (data == null)
            data = new Hashtable();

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
