using UnityEngine;

// the team a unit or soldier belongs to; the player's teams wear the colours chosen for their race
[System.Serializable]
public class Team : MonoBehaviour
{
  public eTeam team;

  public virtual void Start()
  {
    // Colours are applied once at start, so changing team later needs TeamColors.Apply again.
    TeamColors.Apply(this);
  }
}
