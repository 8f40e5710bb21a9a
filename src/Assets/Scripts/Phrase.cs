using System;
using System.Globalization;
using UnityEngine;

[Serializable]
public class Phrase {
    public string name;
    public string[] percussion;
    public string[] addon1;
    public string[] addon2;
    public string[] addon3;
    public float loopTime = 13.714f;
    public virtual void Initialize(string text) {
        // Removing carriage returns lets Windows line endings split on '\n' alone.
        text = text.Replace("\r", string.Empty);
        var lines = text.Split('\n');
        name = lines[0];
        Debug.Log("Loadng phrase: " + name);
        loopTime = float.Parse(lines[1], NumberStyles.Any, CultureInfo.InvariantCulture);
        lines[2] = lines[2].Replace(" ", string.Empty);
        percussion = lines[2].Split(',');
        // A line of zero or one character counts as absent and leaves the addon null: "a" is
        // skipped, while "a,b" gives two entries.
        if (lines.Length > 3 && lines[3].Length > 1) {
            lines[3] = lines[3].Replace(" ", string.Empty);
            addon1 = lines[3].Split(',');
            if (addon1.Length != percussion.Length)
                Debug.LogError("Not matching percussion and Addon1 length in phrase: " + name);
        }
        if (lines.Length > 4 && lines[4].Length > 1) {
            lines[4] = lines[4].Replace(" ", string.Empty);
            addon2 = lines[4].Split(',');
            if (addon2.Length != percussion.Length)
                Debug.LogError("Not matching percussion and Addon2 length in phrase: " + name);
        }
        if (lines.Length > 5 && lines[5].Length > 1) {
            lines[5] = lines[5].Replace(" ", string.Empty);
            addon3 = lines[5].Split(',');
            if (addon3.Length != percussion.Length)
                Debug.LogError("Not matching percussion and Addon3 length in phrase: " + name);
        }
    }
}
