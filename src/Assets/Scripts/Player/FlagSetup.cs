using UnityEngine;

// the team colours and flag of one race
[System.Serializable]
public class FlagSetup
{
  public Color color1;
  public Color color2;
  public Color color3;
  public int textureNum;

  public FlagSetup(Color c1, Color c2, Color c3, int t)
  {
    color1 = c1;
    color2 = c2;
    color3 = c3;
    textureNum = t;
  }
}
