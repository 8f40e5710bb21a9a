/*
 * Keeps one FlagSetup per race, indexed by race number. LoadSave fills the array while Player
 * loads, and the public getters call Player.Load first so the array exists before they read it.
 * GetSave and LoadSave store four numbers per race in one flat array.
 */
using UnityEngine;

// the colours and flag the player chose for each race (by eRace), saved with the Player
[System.Serializable]
public class TeamColorManager
{
  [System.NonSerialized]
  private static FlagSetup[] flags;
  [System.NonSerialized]
  private static int maxTextureNum = 8;

  public static FlagSetup GetColors(int race)
  {
    Player.Load();
    // race must index one of the four entries that LoadSave creates.
    return flags[race];
  }

  public static void ChangeColor(int race, Color c1, Color c2, Color c3, int textureNum)
  {
    Player.Load();
    flags[race] = new FlagSetup(c1, c2, c3, textureNum);
    Player.RaiseChangesCounter();
  }

  public static Texture GetTexture(int i) { return (Texture)Resources.Load("Flags/flag_" + i); }
  public static int GetMaxTextureNum() { return maxTextureNum; }

  private static int ToInt(Color c)
  {
    // Packs 8 bits per channel and drops alpha; Color.white becomes 0xFFFFFF.
    return Mathf.RoundToInt(c.r * 255) << 16 | Mathf.RoundToInt(c.g * 255) << 8 | Mathf.RoundToInt(c.b * 255);
  }

  private static Color ToColor(long v)
  {
    // The inverse of ToInt, with alpha left at 1; precision is limited to steps of 1/255.
    return new Color((v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
  }

  // four numbers a race: three colours as 0xRRGGBB and the flag
  public static JSONObject GetSave()
  {
    JSONObject a = new JSONObject(JSONObject.Type.ARRAY);
    foreach (FlagSetup f in flags)
    {
      a.Add(ToInt(f.color1));
      a.Add(ToInt(f.color2));
      a.Add(ToInt(f.color3));
      a.Add(f.textureNum);
    }
    return a;
  }

  public static void LoadSave(JSONObject a)
  {
    // Defaults are set first, so races missing from the save keep them.
    flags = new FlagSetup[] {
      new FlagSetup(new Color(0.1f, 0.2f, 0.8f), Color.white, new Color(0.9f, 0.7f, 0.1f), 0),
      new FlagSetup(new Color(0.2f, 0.5f, 0.1f), Color.black, new Color(0.6f, 0.1f, 0.1f), 1),
      new FlagSetup(new Color(0.1f, 0.4f, 0.2f), new Color(0.9f, 0.9f, 0.7f), new Color(0.5f, 0.3f, 0.1f), 2),
      new FlagSetup(new Color(0.6f, 0.1f, 0.1f), new Color(0.3f, 0.3f, 0.3f), new Color(0.9f, 0.7f, 0.1f), 3) };
    if (!a) return;
    // Only complete groups of four are read: 10 numbers load races 0 and 1, and race 2 stops
    // because 11 is not below 10.
    for (int i = 0; i < flags.Length && i * 4 + 3 < a.Count; i++)
      flags[i] = new FlagSetup(ToColor(a[i * 4].i), ToColor(a[i * 4 + 1].i), ToColor(a[i * 4 + 2].i), (int)a[i * 4 + 3].i);
  }
}
