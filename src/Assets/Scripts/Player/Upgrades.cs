/*
 * Instantiates the UpgradesParam prefab the first time it is needed, keeps it across scene loads,
 * and uses its UParam children as the upgrade table. GetSave writes an id, level, unit-count
 * triple for each non-zero upgrade, and LoadSave zeroes all upgrades before applying the triples.
 */
using UnityEngine;

// the upgrades of the base: UParam children of the _PARAMETERS/UpgradesParam prefab, values saved with the Player
[System.Serializable]
public class Upgrades : MonoBehaviour
{
  private UParam[] p;

  [System.NonSerialized]
  static private Upgrades instance;

  static public UParam GetParam(int id)
  {
    Player.Load();
    if (!instance) Init();
    // A linear search that returns the first UParam with the id, or null.
    foreach (UParam up in instance.p) if ((int)up.id == id) return up;
    return null;
  }

  static private void Init()
  {
    GameObject go = (GameObject)Instantiate(Resources.Load("_PARAMETERS/UpgradesParam") as GameObject);
    // The table survives scene changes, so the values live for the whole session.
    DontDestroyOnLoad(go);
    instance = (Upgrades)go.GetComponent(typeof(Upgrades));
    instance.p = go.GetComponentsInChildren<UParam>();
    if (instance.p.Length == 0) Debug.LogError("Missing UParam children in UpgradesParam object");
  }

  // id, level, units count of each upgrade in use
  static public JSONObject GetSave()
  {
    if (!instance) Init();
    JSONObject a = new JSONObject(JSONObject.Type.ARRAY);
    foreach (UParam up in instance.p)
    {
      // Untouched upgrades are not saved, and LoadSave's reset brings them back as zeros.
      if (up.GetVal() == 0 && up.unitsCount == 0) continue;
      a.Add((int)up.id);
      a.Add(up.GetVal());
      a.Add(up.unitsCount);
    }
    return a;
  }

  static public void LoadSave(JSONObject a)
  {
    if (!instance) Init();
    foreach (UParam up in instance.p)
    {
      // fromSave true keeps the reset from bumping the changes counter.
      up.SetVal(0, true);
      up.unitsCount = 0;
    }
    if (!a) return;
    // Complete triples only; 7 numbers give two upgrades and the last number is ignored.
    for (int i = 0; i + 2 < a.Count; i += 3)
    {
      UParam up = GetParam((int)a[i].i);
      // An id the prefab does not contain is skipped.
      if (!up) continue;
      up.SetVal((int)a[i + 1].i, true);
      up.unitsCount = (int)a[i + 2].i;
    }
  }
}
