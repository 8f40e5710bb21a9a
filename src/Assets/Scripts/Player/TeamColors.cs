using UnityEngine;

// paints the player's teams in the colours chosen in TeamColorManager
[System.Serializable]
public class TeamColors
{
  // race (eRace) of each eTeam; -1 for the teams that keep their own colours
  [System.NonSerialized]
  private static int[] raceOfTeam = { -1, (int)eRace.human, -1, -1, (int)eRace.dwarf, -1, (int)eRace.greenskin, -1, (int)eRace.elf };

  public static void UpdateColors()
  {
    foreach (Team t in Object.FindObjectsOfType(typeof(Team)) as Team[]) Apply(t);
  }

  public static void Apply(Team t)
  {
    // Indexed by the eTeam number, so this table must follow eTeam's order. A team past its end
    // throws.
    int race = raceOfTeam[(int)t.team];
    if (race < 0) return;
    FlagSetup f = TeamColorManager.GetColors(race);
    foreach (Renderer r in t.GetComponentsInChildren<Renderer>())
    {
      // Renderer.material gives each renderer its own material copy, so shared materials stay
      // untouched.
      r.material.SetColor("_Color1", f.color1);
      r.material.SetColor("_Color2", f.color2);
      r.material.SetColor("_Color3", f.color3);
    }
  }
}
