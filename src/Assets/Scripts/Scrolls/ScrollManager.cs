/*
 * Runs the casting of a scroll during a fight. Phase1 picks a scroll for the selected hero and
 * spawns target markers within castRange. Update then watches touch input: releasing on a marker
 * casts through Phase2, or, for a scroll with an area range, first shows that area through
 * PreparePhase2 so that a second tap casts. ProcessHex applies the effect and uses up one cast
 * from castCount, which is refilled from the upgrade value whenever the mission turn changes. The
 * static fields and the instance hold the chosen scroll, its parameters and the phase, and Cancel
 * resets all of them.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScrollManager : MonoBehaviour
{
  public GameObject		hex2red;

  private GameObject[]	hexes;

  // singleton
  [System.NonSerialized]
  static public ScrollManager	instance;

  [System.NonSerialized]
  static private int				scrollID;
  [System.NonSerialized]
  static private ScrollParam	sParam;

  /// <summary>
  /// 0 means idle, 1 means target markers are shown, and 2 means an area preview is shown. Busy
  /// reports any phase other than 0.
  /// </summary>
  private int	phase;
  [System.NonSerialized]
  static private int	turn;

  /// <summary>
  /// These defaults apply only until Start reads the upgrades.
  /// </summary>
  static private int castRange = 5;
  static private int castCount = 1;

  private GameObject hitHex;
  private bool terrainHit;

  public virtual void Awake()
  {
    instance = this;
    scrollID = -1;
  }

  public virtual void Start()
  {
    // The range is the upgrade value plus 4, so an upgrade value of 1 gives 5 hexes.
    castRange = Upgrades.GetParam((int)eUpgrade.human_ScrollRange).GetVal()+4;
    castCount = Upgrades.GetParam((int)eUpgrade.human_ScrollCount).GetVal();
  }

  static public bool Busy()
  {
    return instance.phase > 0;
  }

  static public void Cancel()
  {
    // The unit window holds scroll text only while a scroll is chosen.
    if (scrollID > -1) UnitWindow.Hide();
    
    scrollID = -1;
    instance.terrainHit = false;
    instance.hitHex = null;
    instance.phase = 0;
    instance.ClearHexes();
  }

  static public void Phase1(int id)
  {
    if (!FightManager.IsHeroSelected()) return;

    // The first cast attempt in a new mission turn refills castCount from the upgrade. Later
    // attempts in the same turn keep the reduced count.
    if (turn != Mission.turn){
      turn = Mission.turn;
      castCount = Upgrades.GetParam((int)eUpgrade.human_ScrollCount).GetVal();
    }

    // The hero's position becomes the centre for every target marker.
    Vector3 cPos = FightManager.selected.GetPos();

    FightManager.Cancel();

    // Choosing the same scroll again turns it off, and choosing a different one replaces the
    // current choice.
    if (scrollID == id) Cancel();
    else
    {
      if (scrollID > -1) Cancel();

      scrollID = id;
      sParam = ScrollsParam.Get((eScroll)scrollID);
      string t = Trl.Get("tScroll_"+scrollID)+"\n"+Trl.GetFormat("tScrollD_"+scrollID, ""+sParam.damage, ""+sParam.turns);
      
      // With no cast left, or with no target found by BuildHexes, scrollID goes back to -1 and the
      // window shows the scroll text followed by the reason.
      if (castCount < 1)
      {
        scrollID = -1;
        t += "\n\n"+Trl.Get("tCantCastInThisTurn");
      }
      else if (instance.BuildHexes(cPos))
      {
        instance.phase = 1;

        // Ids ordered after the ___POTIONS___ member get the drink prompt. Other scrolls get a
        // ground prompt or a unit prompt, depending on castOn.
        if (sParam.id > eScroll.___POTIONS___) 
        {
          t += "\n\n"+Trl.Get("tTapUnitToDrink");
        }
        else if (sParam.castOn == eCastPlace.anywhere || sParam.castOn == eCastPlace.emptyGround) 
        {
          t += "\n\n"+Trl.Get("tTapGroundToCast");
        }
        else
        {
          t += "\n\n"+Trl.Get("tTapUnitToCast");
        }
      }
      else
      {
        scrollID = -1;
        t += "\n\n"+Trl.GetFormat("tNoTargetInRange", ""+castRange);
      }

      InfoWindow.Hide();
      UnitWindow.ShowScroll(t, sParam.icon);
    }
  }

  public virtual void Update()
  {
    // While the pointer is over an object, a marker tagged hexScroll is remembered, and any other
    // object counts as a terrain hit.
    if (MUI_Input.hitObject)
    {
      if (MUI_Input.hitObject.tag == "hexScroll") hitHex = MUI_Input.hitObject;
      else terrainHit = true;
    }
    else
    {
      // A drag forgets the pending hit, so the drag neither casts nor cancels.
      if (MUI_Input.drag)
      {
        hitHex = null;
        terrainHit = false;
      }

      // On release, a terrain hit cancels and a marker hit casts. The exception is the first tap
      // on a scroll with range > 0, which only previews the area.
      if (MUI_Input.bUp)
      {
        if (terrainHit) Cancel();
        else if (hitHex)
        {
          if (phase == 1 && sParam.range > 0) PreparePhase2(hitHex);
          else Phase2(hitHex);
        }
      }
    }
  }

  public virtual void PreparePhase2(GameObject selectedHex)
  {
    // Once phase is 2, the next release on a marker goes to Phase2 instead of starting another
    // preview.
    phase = 2; // ak mame pouzit skrolu
    Vector3[] hPos = null;
    Vector3 cPos = Map.World2Cube(selectedHex.transform.position);

    hPos = Map.HexesInRange(cPos, sParam.range);

    ClearHexes();		// zmazat posledne hexes

    hexes = new GameObject[hPos.Length];
    for (int j = 0; j < hPos.Length; j++)
    {
      // The tapped centre is marked with hex2red, and every other hex in the area with the
      // scroll's castHex.
      if (cPos == hPos[j]) hexes[j] = (GameObject)Instantiate(hex2red, Map.Cube2World(hPos[j]), hex2red.transform.rotation);
      else
      {
        hexes[j] = (GameObject)Instantiate(sParam.castHex, Map.Cube2World(hPos[j]), sParam.castHex.transform.rotation);
        hexes[j].layer = 0; // hex ikona je bez efektu
      }

      // zistit vysku len pre Y
      float h = Map.GetH(hexes[j].transform.position)+1.2f;
      // Each marker is lifted to 1.2 units above the terrain height given by Map.GetH.
      Vector3 pos1 = hexes[j].transform.position;
      pos1.y = h;
      hexes[j].transform.position = pos1;

      hexes[j].SetActive(true);
    }
  }

  public virtual void Phase2(GameObject selectedHex)
  {
    FightManager.ClearUndoMove();

    instance.ProcessHex(selectedHex);
    // The scroll is taken from the mission's stock first, and from the player's stock only when
    // the mission has none of this id left.
    if (!Mission.GetScrolls().RemoveOneScroll((eScroll)scrollID)) Player.GetScrolls().RemoveOneScroll((eScroll)scrollID);
    UI_ScrollsWindow.UpdateButtons();

    // After every cast, Cancel clears the markers and resets the phase and the scroll id.
    Cancel();
  }

  public virtual void ClearHexes()
  {
    if (hexes != null)
    {
      for (int j = 0; j < hexes.Length; j++) Destroy(hexes[j]);
      hexes = null;
    }
  }

  public virtual bool BuildHexes(Vector3 cPos)
  {
    Vector3[] hPos = null;

    // castOn chooses the candidate hexes: any hex in range, empty hexes, or unit positions from
    // UnitManager with flags that differ for each cast place.
    switch (sParam.castOn)
    {
      case eCastPlace.anywhere:
        hPos = Map.HexesInRange(cPos, castRange);
        break;
      case eCastPlace.emptyGround:
        hPos = Map.HexesEmpty(cPos, castRange);
        break;
      case eCastPlace.friend:
        hPos = UnitManager.GetUnitsPos(eParty.player, false, cPos, castRange, true, false, (eScroll)scrollID);
        break;
      case eCastPlace.woundedFriend:
        hPos = UnitManager.GetUnitsPos(eParty.player, false, cPos, castRange, true, true, (eScroll)scrollID);
        break;
      case eCastPlace.enemy:
        hPos = UnitManager.GetUnitsPos(eParty.player, true, cPos, castRange, true, false, (eScroll)scrollID);
        break;
      case eCastPlace.enemyNoHero:
        hPos = UnitManager.GetUnitsPos(eParty.player, true, cPos, castRange, false, false, (eScroll)scrollID);
        break;
    }

    // Only a null result means no target. Any non-null array returns true, an empty one included.
    if (hPos != null)
    {
      hexes = new GameObject[hPos.Length];
      for (int j = 0; j < hPos.Length; j++)
      {
        hexes[j] = (GameObject)Instantiate(sParam.castHex, Map.Cube2World(hPos[j]), sParam.castHex.transform.rotation);

        // zistit vysku len pre Y
        float h = Map.GetH(hexes[j].transform.position)+1.2f;
        Vector3 pos1 = hexes[j].transform.position;
        pos1.y = h;
        hexes[j].transform.position = pos1;

        hexes[j].SetActive(true);
      }
      return true;
    }

    return false;
  }

  public virtual void ProcessHex(GameObject selectedHex)
  {
    // Nothing happens without scroll parameters or a hex.
    if (!sParam || !selectedHex) return;

    Vector3 cPos = Map.World2Cube(selectedHex.transform.position);
    Unit u = UnitManager.GetUnitAt(cPos);
    
    // A scroll with a duration (turns > 0) is also attached to the unit standing on that hex.
    if (u && sParam.turns > 0) u.AddScroll(scrollID);

    if (sParam.castEffect) Instantiate(sParam.castEffect, selectedHex.transform.position, sParam.castEffect.transform.rotation);
    SoundManager.Play(sParam.castSound, selectedHex);

    // One cast is used up here, whichever effect follows.
    castCount--;

    switch (scrollID)
    {
      case (int)eScroll.poison_cloud:
        u.Hit(sParam.damage, null);
        break;
      case (int)eScroll.healing_50:
        u.Heal(50);
        break;
      case (int)eScroll.healing_100:
        u.Heal(100);
        break;
      case (int)eScroll.healing_200:
        u.Heal(200);
        break;
      case (int)eScroll.spawn_Skeletons:
      case (int)eScroll.spawn_SkeletonsArchers:
        Instantiate(sParam.prefab, selectedHex.transform.position, Quaternion.identity);
        break;
      case (int)eScroll.rage: // mind control
        u.SetParty(eParty.rage);
        u.viewRange = 55; // vid vsetky enemies
        break;
      case (int)eScroll.mindControl:
        u.SetParty(eParty.player);
        break;
      case (int)eScroll.fireRain:
        // Fire rain and storm send missiles onto every hex within sParam.range of the target, with
        // damage 100 and 40.
        StartCoroutine(DeployRangeSpell(sParam.prefab, selectedHex.transform.position, 100));
        break;
      case (int)eScroll.storm:
        StartCoroutine(DeployDirectSpell(sParam.prefab, selectedHex.transform.position, 40));
        break;
    }
  }

  public virtual IEnumerator DeployRangeSpell(GameObject missilePrefab, Vector3 pos, int damage)
  {
    Vector3[] hPos = null;
    Vector3 cPos = Map.World2Cube(pos);

    hPos = Map.HexesInRange(cPos, sParam.range);

    for (int i = 0; i < hPos.Length; i++)
    {    
      // zistit vysku len pre Y
      Vector3 p = Map.Cube2World(hPos[i]);
      p.y = Map.GetH(p)+1.2f;

      // Each missile starts 8 units along x and 20 units up from its hex, and is given the hex
      // point to land on.
      GameObject go = (GameObject)Instantiate(missilePrefab, p + new Vector3(8,20,0), Quaternion.identity);			
      MissileVertical mis = (MissileVertical)go.GetComponent (typeof(MissileVertical));
      if (mis) mis.SetData(p, damage);  
      // The delay is a random 0.5 to 4 seconds divided by the hex count, which keeps the whole
      // volley within about that span. With 7 hexes, each wait is about 0.07 to 0.57 s.
      yield return new WaitForSeconds(Random.Range(0.5f, 4)/hPos.Length);
    }
  }

  public virtual IEnumerator DeployDirectSpell(GameObject missilePrefab, Vector3 pos, int damage)
  {
    Vector3[] hPos = null;
    Vector3 cPos = Map.World2Cube(pos);

    hPos = Map.HexesInRange(cPos, sParam.range);

    for (int i = 0; i < hPos.Length; i++)
    {    
      // zistit vysku len pre Y
      Vector3 p = Map.Cube2World(hPos[i]);
      p.y = Map.GetH(p)+1.2f;

      // A direct missile spawns on the hex itself and is given only the damage.
      GameObject go = (GameObject)Instantiate(missilePrefab, p, Quaternion.identity);			
      MissileDirect mis = (MissileDirect)go.GetComponent (typeof(MissileDirect));
      if (mis) mis.SetData(damage);  
      yield return new WaitForSeconds(Random.Range(0.5f, 4)/hPos.Length);
    }
  }
}
