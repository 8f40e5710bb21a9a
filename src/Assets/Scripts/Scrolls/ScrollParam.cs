/*
 * Holds one scroll's parameters as set in the editor, with defaults of all races, 3 turns and 100
 * gold. IsAvailable compares race with the player's current race, and Name and Descr build
 * translation keys from the numeric id.
 */
using UnityEngine;

[System.Serializable]
public class ScrollParam : MonoBehaviour
{
  public eScroll		id;
  public eRace		race;
  public eCastPlace	castOn;
  public Material	icon;
  public GameObject prefab;

  public int damage;
  public int range;
  public int turns;
  public int cost_gold;

  public GameObject	castHex;
  public GameObject	castEffect;
  public eSoundFX		castSound;

  public ScrollParam()
  {
    race = eRace.all;
    turns = 3;
    cost_gold = 100;
  }

  public virtual bool IsAvailable()
  {
    // Race all passes for every player; any other race must equal Player.currentRace.
    bool r = (race == eRace.all);
    if (!r) r = ((int)race == Player.currentRace);
    return r;
  }
  
  public virtual string Name()
  {
    int n = (int)id;
    return Trl.Get("tScroll_"+n);
  }

  public virtual string Descr()
  {
    int n = (int)id;
    return Trl.GetFormat("tScrollD_"+n, ""+damage, ""+turns);
  }
}
