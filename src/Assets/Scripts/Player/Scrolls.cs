/*
 * Keeps a stock of scrolls as an array of id and amount pairs, which grows by one slot each time a
 * new id is added. Adding and removing raise Player.RaiseChangesCounter, except when an add comes
 * from loading a save. GetSave writes only entries with a positive amount. LoadSave sends each
 * saved entry back through AddScroll, so a duplicate id in a save is summed. GetScrollsArray
 * returns copies of the positive entries usable by the current race, and CopyScrollsFrom adds
 * those into this stock.
 */
using UnityEngine;

[System.Serializable]
public class ScrollData
{
  public eScroll	id;
  public int 		amount;

  public ScrollData()
  {
  }

  /// <summary>
  /// Copies both fields into this object, so changing the copy later leaves the source entry as it
  /// was.
  /// </summary>
  public virtual void CloneFrom(ScrollData sd)
  {
    id		= sd.id;
    amount	= sd.amount;
  }
}

[System.Serializable]
public class Scrolls
{
  protected ScrollData[]	aSD;

  public Scrolls()
  {
    aSD = new ScrollData[0];
  }

  public virtual int GetScrollAmount(eScroll id)
  {
    foreach (ScrollData sd in aSD) if (sd.id == id) return sd.amount;
    return 0;
  }

  public virtual void AddScroll(eScroll id, int val) {AddScroll(id, val, false);}
  /// <summary>
  /// An existing id gets val added to its amount, and val may be negative. When fromSave is true
  /// the change counter is not raised.
  /// </summary>
  public virtual void AddScroll(eScroll id, int val, bool fromSave)
  {
    foreach (ScrollData sd in aSD)
    {
      if (sd.id == id) 
      {
        sd.amount += val;
        if (!fromSave) Player.RaiseChangesCounter();
        return;
      }
    }

    // ak tam taky scroll neni, tak dopln
    ScrollData[] aSDTemp = aSD;
    // The array grows by exactly one slot, so 3 entries become 4. The old entries are copied in
    // order and the new id goes last.
    aSD = new ScrollData[aSD.Length+1];
    int i = 0;
    for (; i < aSDTemp.Length; i++) aSD[i] = aSDTemp[i];
    aSD[i] = new ScrollData ();
    aSD[i].id = id;
    aSD[i].amount = val;
    if (!fromSave) Player.RaiseChangesCounter();
  }

  /// <summary>
  /// Takes one from the first entry with this id that still has a positive amount. It returns false
  /// when the id is missing or already at zero, which lets a caller try another stock.
  /// </summary>
  public virtual bool RemoveOneScroll(eScroll id)
  {
    foreach (ScrollData sd in aSD)  
    {
      if (sd.id == id && sd.amount > 0)
      {
        sd.amount--;
        Player.RaiseChangesCounter();
        return true;
      }
    }

    // ak tam taky scroll neni, tak je false - neda sa vyhodit
    return false;
  }

  public virtual JSONObject GetSave(){
    JSONObject jsonData = new JSONObject(JSONObject.Type.OBJECT);

  // Create json array of scrolls
    JSONObject jsonItems = new JSONObject(JSONObject.Type.ARRAY);
    for (int i = 0; i < aSD.Length; i++)
    {
      // Entries at zero are skipped, so used-up ids drop out of the save.
      if (aSD[i].amount > 0){
        JSONObject jsonItem = new JSONObject(JSONObject.Type.OBJECT);
        jsonItem.AddField("e", aSD[i].id.ToString());
        jsonItem.AddField("v", aSD[i].amount);
        jsonItems.Add(jsonItem);
      }
    }
    jsonData.AddField("aSD", jsonItems);
    return jsonData;
  }

  public virtual void LoadSave(JSONObject jsonSave)
  {
    if (!jsonSave) return;

    JSONObject jsonArray = jsonSave.GetField("aSD");
    if (jsonArray != null)
    {
      if (jsonArray.type == JSONObject.Type.ARRAY){
        foreach (JSONObject jsonItem in jsonArray.list)
        {
          string e = null; jsonItem.GetField(ref e, "e");
          int 	 v = 0; jsonItem.GetField(ref v, "v");
          // Names that are not defined in eScroll are skipped without an error. Valid names are
          // parsed back to the enum value.
          if (System.Enum.IsDefined(typeof(eScroll),e)) AddScroll((eScroll)System.Enum.Parse(typeof(eScroll), e), v, true);
        }   
      }
    }
  }

  public virtual ScrollData[] GetScrollsArray()
  {
    int count = 0;
    foreach (ScrollData sd in aSD) if (sd.amount > 0 && ScrollsParam.Get(sd.id).IsAvailable()) count++;
    // Returns null rather than an empty array when no entry qualifies.
    if (count < 1) return null;

    ScrollData[] sdArr = new ScrollData[count];

    int i = 0;
    foreach (ScrollData sd in aSD) if (sd.amount > 0 && ScrollsParam.Get(sd.id).IsAvailable())
    {
      sdArr[i] = new ScrollData();
      sdArr[i].CloneFrom(sd);
      i++;
    }
    return sdArr;
  }

  public virtual void CopyScrollsFrom(Scrolls s){
    if (s == null) return;

    ScrollData[] sdArr = s.GetScrollsArray();

    if (sdArr != null)
    {
      // Amounts are added onto any matching entries. The counter is raised once for each copied id
      // and once more below, even when nothing was copied.
      foreach (ScrollData sd in sdArr) if (sd.amount > 0) AddScroll(sd.id, sd.amount);
    }

    Player.RaiseChangesCounter();
  }
}
