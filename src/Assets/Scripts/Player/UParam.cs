using UnityEngine;

// one upgrade of the base (set in the inspector of the UpgradesParam prefab)
[System.Serializable]
public class UParam : MonoBehaviour
{
  public eUpgrade id;
  public int maxVal = 1;
  public bool unit;
  public bool premium;
  public eUpgrade previous;
  public string sku = "";
  public string skuPrice = "";
  public int unitsCount;
  private int val;

  [System.NonSerialized]
  public static eUpgrade[] allTemplarsUpgrades = { eUpgrade.human_CatapultP, eUpgrade.human_PikemanP, eUpgrade.human_CalvaryP, eUpgrade.human_CrossbowP, eUpgrade.human_ShieldBearerP };

  public virtual int GetVal() { return val; }
  public virtual void SetVal(int v) { SetVal(v, false); }
  public virtual void SetVal(int v, bool fromSave)
  {
    val = v;
    if (!fromSave) Player.RaiseChangesCounter();
  }

  // the next level costs one gem more than the last
  public virtual int UpgradePriceGem() { return val + 1; }

  public virtual bool IsPreviousAvailable()
  {
    return previous == eUpgrade.none || Player.GetUpgrade(previous) > 0;
  }

  public virtual int GetUnitsCount() { return unitsCount; }
  public virtual void SetUnitsCount(int c)
  {
    unitsCount = c;
    Player.RaiseChangesCounter();
  }
}
