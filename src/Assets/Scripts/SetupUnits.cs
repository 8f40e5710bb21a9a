/*
 * Gives setParty to every Unit among this object's children and grandchildren, and gives each one
 * the hex material for that party.
 */
using UnityEngine;

[System.Serializable]
public class SetupUnits : MonoBehaviour
{
  public eParty setParty;

  [System.NonSerialized]
  static public Material[]	mat;

  public SetupUnits()
  {
    setParty = eParty.enemy;
  }

  public virtual void Awake()
  {
    SetParty();
  }

  public virtual void Init()
  {
    // The materials are loaded once and shared by all instances through the static array, indexed
    // by the eParty value.
    if (mat != null) return;

    mat = new Material[5];
    mat[(int)eParty.player] = Resources.Load("Party/hexPlayer") as Material;
    mat[(int)eParty.enemy] = Resources.Load("Party/hexEnemy") as Material;
    mat[(int)eParty.neutral] = Resources.Load("Party/hexNeutral") as Material;
    mat[(int)eParty.friend] = Resources.Load("Party/hexFriend") as Material;
    mat[(int)eParty.rage] = Resources.Load("Party/hexRage") as Material;
  }

  public virtual void SetParty()
  {
    Init();

    // The search goes two levels deep. A child with a Unit is set and its own children are not
    // checked; otherwise its direct children are checked.
    foreach (Transform child in transform)
    {
      if (child.GetComponent(typeof(Unit)))
      {
        ((Unit)child.GetComponent(typeof(Unit))).party = setParty;
        child.renderer.material = mat[(int)setParty];
      }
      else foreach (Transform child2 in child)
      {
        if (child2.GetComponent(typeof(Unit)))
        {
          ((Unit)child2.GetComponent(typeof(Unit))).party = setParty;
          child2.renderer.material = mat[(int)setParty];
        }
      }
    }
  }
}
