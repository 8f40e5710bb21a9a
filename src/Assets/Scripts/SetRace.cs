/*
 * Button handler that sets the player's current race to the one chosen in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class SetRace : MonoBehaviour
{
  public eRace race;

  public SetRace()
  {
  }

  public virtual void Click()
  {
    Player.SetCurrentRace(race);
  }
}
