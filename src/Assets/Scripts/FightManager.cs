/*
 * Runs the turn-based hex battle screen. It turns pointer input into selection, move, attack,
 * merge and rotate commands for units, draws pooled hex markers and path arrows, and plays the
 * turns of the computer-driven parties. Update treats a press and release on the same object as a
 * click and routes it by tag to a Process handler. The first click on a marker previews the action
 * (arrows and an InfoWindow estimate), and a second click on the same marker (selectedHex) carries
 * it out. The static selected and instance are shared with other code. The busy flag blocks input
 * while moves, attacks or the AI turn animate.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FightManager : MonoBehaviour
{
	[System.NonSerialized]
	public static Unit selected;
	public GameObject endTurnButton;
	public GameObject newTurnWindow;
	public GameObject undoMoveButton;
	public GameObject rotateUnitButtons;
	
	public GameObject ingameUI;

	public TextMesh enemyTurnText;
	public GameObject hex;
	public GameObject hexAttack;
	public GameObject hexJoin;
	public GameObject hexSelect;
	public GameObject hexRange;
	
	/// <summary>
	/// One arrow per path step. A path longer than this array is drawn only up to the array's
	/// length.
	/// </summary>
	public GameObject[] arrowMove;
	public GameObject arrowAttack;
	public GameObject arrowMoveEnd;
	/// <summary>
	/// Marker pools are created on first use and then reused. Clearing deactivates them, except the
	/// join markers in hexesJ, which are destroyed.
	/// </summary>
	private GameObject[] hexes; 
	private GameObject[] hexesA;
	private GameObject[] hexesAM;
	private GameObject[] hexesR;
	private GameObject[] hexesJ;
	/// <summary>
	/// True while a player move, an attack animation or the AI turn is running. Update ignores all
	/// input then, and PrepareUndoMove waits for it to clear.
	/// </summary>
	private bool busy;
	private bool arrowsShow;
	[System.NonSerialized]
	public static FightManager instance;
	[System.NonSerialized]
	public static Color ambient;
	
	public virtual void Awake () 
	{
		instance = this;
		
	}
	
	public virtual IEnumerator Start ()
	{ 
		// Captures the scene's ambient light at start into the static ambient.
		ambient = RenderSettings.ambientLight;
		undoMoveButton.SetActive (false);
		enemyTurnText.gameObject.SetActive (false);
		rotateUnitButtons.SetActive (false);
		InfoWindow.Hide();
		UnitWindow.Hide();
		HideArrows();
		hex.SetActive(false);
		hexSelect.SetActive(false);
		hexAttack.SetActive(false);
		arrowMoveEnd.SetActive(false);
		
		yield return null;
		
		
		// After the input layers are registered, the coroutine yields seven more frames before the
		// player turn opens.
		MUI_Input.AddLayer ("unit");
		MUI_Input.AddLayer ("hex");
		MUI_Input.AddLayer ("ground");
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		yield return null;
		
		yield return null;
		
		yield return null;
		
		
		Gate.StartTurn(eParty.player);
		// The move-hex template is tinted here. The pooled copies that BuildHexes later clones
		// from it carry the same tint.
		hex.renderer.material.SetColor ("_TintColor", Map.GetMoveHexColor ());
		ingameUI.SetActive (false);
		newTurnWindow.SetActive (true);
	}
	

	
	/// <summary>
	/// A click needs the press and the release on the same object. The press stores downGO and
	/// downU, and a drag clears them so dragging never clicks. On release, a unit press goes to
	/// ProcessClickUnit. Otherwise the released object's tag picks the handler, and any other hit
	/// object unselects. A release over nothing does nothing.
	/// </summary>
	public virtual void Update () 
	{
		if (busy)
			return;
		
		if (ScrollManager.Busy ())
		    return;
		
		if (MUI_Input.drag)
		{
			downU = null;
			downGO = null;
		}
		
		if (MUI_Input.bUp)
		{
			if (downU && downGO == MUI_Input.hitObjectUp)
				ProcessClickUnit (downU); 
			else
			if (downGO == MUI_Input.hitObjectUp)
			{
				if (MUI_Input.hitObjectUp && MUI_Input.hitObjectUp.tag == "RotateUnit")
					ProcessRotateUnit (MUI_Input.hitObjectUp);
				else
				if (MUI_Input.hitObjectUp && MUI_Input.hitObjectUp.tag == "hexMove")
					ProcessHexMove (MUI_Input.hitObjectUp);
				else
				if (MUI_Input.hitObjectUp && MUI_Input.hitObjectUp.tag == "hexAttack")
					ProcessHexAttack (MUI_Input.hitObjectUp);
				else
				if (MUI_Input.hitObjectUp && MUI_Input.hitObjectUp.tag == "hexJoin")
					ProcessHexJoin (MUI_Input.hitObjectUp);
				else
				if (MUI_Input.hitObjectUp) 
					CommandUnselect ();
			}
		}
		else
		if (MUI_Input.hitObject)
		{
			// Pressing a scroll hex clears downGO, so its release cannot match a press and no
			// click fires. Pressing anything else cancels any scroll in progress.
			if (MUI_Input.hitObject.tag == "hexScroll")
			{
				downGO = null;
			}
			else
			{
				ScrollManager.Cancel ();
				downU = MUI_Input.hitObject.GetComponent (typeof (Unit)) as Unit;
				downGO = MUI_Input.hitObject;
			}
		}
	}
	
	private Unit downU;
	private GameObject downGO;
	private GameObject selectedHex;
	private Vector3[] path;
	private Unit target;
	[System.NonSerialized]
	public static bool arrowsVisible;
	
	
		
	public static void Cancel ()
	{
		instance.CancelNow();
	}
	
	
	/// <summary>
	/// Drops the previewed target, path and marker, but keeps the current selection.
	/// </summary>
	public virtual void CancelNow () 
	{
		target = null;
		path = null;
		selectedHex = null;
		ClearHexes ();
		HideArrows ();
	}
	
	/// <summary>
	/// Ignored while busy. The selection is cleared and the end-turn button hidden while AITurn
	/// runs with busy set. UnitManager.EndTurn follows, and the new-turn window opens unless the
	/// victory screen is showing.
	/// </summary>
	public virtual IEnumerator EndTurn ()
	{
		if (busy) 
			yield break;
		
		ScrollManager.Cancel ();
		CommandUnselect ();
		endTurnButton.SetActive (false);
		busy = true;
		
		yield return StartCoroutine(AITurn ());
		
		busy = false;
		UnitManager.EndTurn ();

		endTurnButton.SetActive (true);
		if (!UI_Victory.shown)
		{ 
			ingameUI.SetActive (false);
			newTurnWindow.SetActive (true);
		}
	}
	
	public virtual void StartNewTurn  () 
	{
		// The mission is saved before Mission.StartTurn runs.
		SaveLoadManager.SaveMission ();
		Mission.StartTurn ();
	}
	
	public static bool IsHeroSelected ()
	{
		if (!instance || !selected)
			return false;
		return selected.hero && selected.party == eParty.player;
	}
	
	/// <summary>
	/// Clicking the already selected unit rebuilds its markers and shows its window. For a player
	/// unit, a new selection builds every marker type. For rage, enemy and friend units, only the
	/// move, attack and range builders run, and BuildHexesAttack returns early for them, so only
	/// move and range markers appear.
	/// </summary>
	public virtual void ProcessClickUnit (Unit u) 
	{	
		target = null;
		path = null;
		selectedHex = null;
		
		if (u == selected)
		{ 
			ClearHexes ();
			UnitWindow.Show (selected);
			InfoWindow.Hide ();
			HideArrows ();
			BuildHexes ();
			if (selected.party == eParty.player)
			{
				BuildHexesAttack ();
				BuildHexesMoveAttack ();
			}
			BuildHexesRange (selected.GetPos ());
			return;
		}
		
		// Dead or not-ready units cannot be newly selected. Re-clicking the current selection is
		// handled before this check.
		if (!u.IsAlive () || !u.IsReady ())
		    return;
		
		if (u.party == eParty.player)
		{
			selected = u;
			u.Select ();
			undoMoveButton.SetActive (false);
			hexSelect.SetActive (true);
			hexSelect.transform.parent = selected.transform;
			hexSelect.transform.localPosition = Vector3.zero;
			// Keeps the marker's local x and z angles and zeroes its local yaw, so it lines up
			// with the unit's facing.
			hexSelect.transform.localEulerAngles = new Vector3 (hexSelect.transform.localEulerAngles.x, 0, hexSelect.transform.localEulerAngles.z);
			HideArrows ();
			ClearHexes ();
			UnitWindow.Show (selected);
			HideArrows ();
			BuildHexes ();
			BuildHexesAttack ();
			BuildHexesMoveAttack ();
			BuildHexesRange (selected.GetPos ());
			BuildHexesJoin ();
		}
		else
		{
			selected = u;
			u.Select ();
			undoMoveButton.SetActive (false);
			hexSelect.SetActive (true);
			hexSelect.transform.parent = u.transform;
			hexSelect.transform.localPosition = Vector3.zero;
			UnitWindow.Show (selected);
			HideArrows ();
			ClearHexes ();
			// Neutral units get a selection ring but no markers.
			if (u.party == eParty.rage || u.party == eParty.enemy || u.party == eParty.friend)
			{
				BuildHexes ();
				BuildHexesAttack ();
				BuildHexesRange (selected.GetPos ());
			}
		}
			
	}
	
	public virtual void ProcessHexAttack (GameObject go) 
	{
		if (selected == null)
		    return;
		// Direct-attack markers from BuildHexesAttack are named "A". Markers from
		// BuildHexesMoveAttack carry the "x;y" of the hex to attack from.
		if (go.name != "A")
			ProcessHexAttackMove (go);
		else
			ProcessHexAttackSimple (go);
	}
	
	public virtual void ProcessHexAttackSimple (GameObject go) 
	{
		if (!selected)
		    return;
		// A second click on the previewed marker attacks. The first click stores the target and
		// shows the damage estimate.
		if (go == selectedHex)
		{
			CommandAttack ();
			return;
		}
		selectedHex = go;
		target = UnitManager.GetUnitAt (Map.World2Cube (go.transform.position));
		if (!target)
		    return;
		
		ClearHexesRange ();
		HideArrows ();
		path = null;
		ShowAttackArrow (selected.transform.position);
	}
	
	public virtual void ProcessHexAttackMove (GameObject go) 
	{
		if (!selected)
		    return;
		if (go == selectedHex)
		{
			StartCoroutine(CommandMoveAndAttack (go));
			return;
		}
		selectedHex = go;
		HideArrows ();
		UnitWindow.Show ();
		// Rebuilds the attack-from hex as a cube coordinate whose components sum to zero. For
		// example, "2;-3" gives (2, -3, 1).
		string[] s = go.name.Split (';');
		Vector3 v = new Vector3 (0, 0, 0);
		v.x = float.Parse (s [0]);
		v.y = float.Parse (s [1]);
		v.z = -v.x - v.y;
		path = Map.GetPath (selected.GetPos (), v, selected.type);
		// Without a path, selectedHex is cleared so the next click previews again instead of
		// executing.
		if (path == null)
		{
			selectedHex = null;
			return;
		}
		
		// Each arrow is placed at the previous step (starting at the unit), lifted one unit above
		// the ground height, and aimed at the next path cell with its pitch zeroed. After the
		// loop, i is the number of arrows drawn.
		Vector3 start = selected.transform.position + Vector3.up;

		int i = 0;
		for (; i < path.Length && i < arrowMove.Length; i ++)
		{
			arrowMove [i].SetActive (true);
			arrowMove [i].transform.position = start;
			arrowMove [i].transform.position = new Vector3(arrowMove [i].transform.position.x, 
															Map.GetH (arrowMove [i].transform.position) + 1, 
															arrowMove [i].transform.position.z);
			start = Map.Cube2World (path [i]) + Vector3.up;
			arrowMove[i].transform.LookAt(start);
			arrowMove [i].transform.localEulerAngles = new Vector3 (0, arrowMove [i].transform.localEulerAngles.y, arrowMove [i].transform.localEulerAngles.z);
			arrowsVisible = true;
		}
		arrowMoveEnd.SetActive(true);
		// Marks the last drawn step, which is the path's end when the path fits in arrowMove.
		arrowMoveEnd.transform.position = Map.Cube2World (path [i-1]) + Vector3.up;
		ClearHexesRange ();
		
		target = UnitManager.GetUnitAt (Map.World2Cube (go.transform.position));
		ShowAttackArrow (start);
	}
	
	public virtual void ProcessHexJoin (GameObject go) 
	{
		if (!selected)
		    return;
		// The second click merges the selected unit into the target via target.Join and clears the
		// selection. The first click only shows the join arrow and text.
		if (go == selectedHex)
		{
			HideArrows ();
			ClearHexes ();
			InfoWindow.Hide ();
			UnitWindow.Hide ();
			hexSelect.transform.parent = null;
			hexSelect.SetActive (false);
			if (selected && target)
				target.Join (selected);
			target = null;
			selected = null;
			return;
		}
		selectedHex = go;
		target = UnitManager.GetUnitAt (Map.World2Cube (go.transform.position));
		if (!target)
		    return;
		HideArrows ();
		ShowJoinArrow ();

	}

	public virtual void ClearHexes () 
	{ 
		if (hexes != null)
		foreach (GameObject g in hexes)
		{
			if (g.activeSelf)
				g.SetActive (false);
		}
		if (hexesA != null)
		foreach (GameObject g in hexesA)
		{
			if (g.activeSelf)
				g.SetActive (false);
		}
		if (hexesAM != null)
		foreach (GameObject g in hexesAM)
		{
			if (g.activeSelf)
				g.SetActive (false);
		}
		if (hexesR != null)
		foreach (GameObject g in hexesR)
		{
			if (g.activeSelf)
				g.SetActive (false);
		}
		if (hexesJ != null)
		foreach (GameObject g in hexesJ)
		{
			// Join markers are destroyed rather than pooled, and the array is reset so nothing
			// stale is destroyed twice.
			Destroy (g);
		}
		hexesJ = null;
	}
	
	/// <summary>
	/// Shows up to 128 reachable hexes. Markers are indexed by position in the reachable list, so
	/// occupied hexes leave their pool slot inactive, and entries past 128 are not shown.
	/// </summary>
	public virtual void BuildHexes () 
	{
		if (selected == null)
		     return;
		if (hexes == null)
		{ 
			hexes = new GameObject[128];
			hex.SetActive (false);
			for (int j = 0; j < hexes.Length; j++)
			{
				hexes [j] = Instantiate (hex, Vector3.zero, hex.transform.rotation) as GameObject;
			}
		}
		Vector3[] v = Map.HexesToMove (selected.GetPos (), selected.type, selected.MoveRange ());
		if (v == null) 
		     return;
		for (int i = 0; i < v.Length && i < hexes.Length; i++)
		{
			if (IsFree(v[i]))
			{
				hexes [i].transform.position = Map.Cube2World (v[i]);
				hexes [i].transform.position  = new Vector3(hexes [i].transform.position.x, 
				                                            Map.GetH (hexes [i].transform.position) + 1, 
				                                            hexes [i].transform.position.z);
				hexes [i].SetActive (true);
			}
		}
	}
	
	public virtual void BuildHexesJoin () 
	{
	}
	
	/// <summary>
	/// Places up to 32 "A" markers on units in attack range of a ready player unit. They sit at
	/// height +1.1, just above move markers at +1.
	/// </summary>
	public virtual void BuildHexesAttack () 
	{
		if (selected == null)
		     return;
		
		if (!selected.CanAttack () || !selected.CanDoSomething() || selected.party != eParty.player)
		    return;
		Unit[] ul = UnitManager.GetUnitsInRange (selected.pos, selected.attackRangeMin, selected.attackRange, eParty.player, !selected.mortar, true);
		if (ul == null) 
		   return;
		if (hexesA == null)
		{
			hexesA = new GameObject[32];
			hexAttack.SetActive (false);
			for (int j = 0; j < hexesA.Length; j++)
			{
				hexesA [j] = Instantiate (hexAttack, Vector3.zero, hex.transform.rotation) as GameObject;
			}
		}
		
		for (int i = 0; i < ul.Length && i < hexesA.Length; i++)
		{
			hexesA[i].transform.position = Map.Cube2World (ul[i].GetPos ());
			hexesA[i].transform.position  = new Vector3(hexesA[i].transform.position.x, 
			                                            Map.GetH (hexesA[i].transform.position) + 1.1f, 
			                                            hexesA[i].transform.position.z);
			hexesA [i].SetActive (true);
			hexesA [i].name = "A";
			if (selected.party != eParty.player)
				hexesA [i].layer = 1;
			else
				hexesA [i].layer = 9;
			
		}
		
	}
	
	/// <summary>
	/// Finds units the selected unit could hit only after moving. The unit is moved with SetPos to
	/// each free reachable hex and queried from there. Units attackable from the current spot and
	/// units already recorded are skipped, so each unit gets one marker tied to the first hex, in
	/// HexesToMove order, from which it can be hit.
	/// </summary>
	public virtual void BuildHexesMoveAttack () 
	{
		if (selected == null)
		     return;
		if (!selected.CanMoveAndAttack () || selected.party != eParty.player)
		    return;
		Unit u = selected;
		
		Vector3[] mr = Map.HexesToMove (u.GetPos (), u.type, u.MoveRange ());
		if (mr == null || mr.Length < 1) 
		    return;
		
		mr [0] = u.GetPos ();
		Unit[] units = UnitManager.GetUnitsInRange (selected.pos, selected.attackRangeMin, selected.attackRange, eParty.player, !selected.mortar, true);
		// Result tables are sized by the number of enemy-party units.
		Unit[] t = new Unit[UnitManager.CountUnits (eParty.enemy)];
		Vector3[] p = new Vector3[t.Length];
		int n = 0;
		Vector3 oldPos = u.GetPos ();
		foreach (Vector3 v in mr)
		{
			if (!IsFree (v))
			   continue;
			u.SetPos (v);
			Unit[] ul = UnitManager.GetUnitsInRange (v, u.attackRangeMin, u.attackRange, u.party, !u.mortar, true);
			if (ul == null || ul.Length <= 0)
			    continue;
			foreach (Unit eu in ul)
			{
				if (!IsInTable (eu, units) && !IsInTable (eu, t))
				{
					t [n] = eu;
					p [n] = v;
					n ++;
				}
			}
		}
		// Restores the real position before any return, so later range checks see where the unit
		// actually stands.
		u.SetPos (oldPos);
		if (n < 1) 
		    return;
		
		if (hexesAM == null)
		{
			hexesAM = new GameObject[32];
			hexAttack.SetActive (false);
			for (int j = 0; j < hexesAM.Length; j++)
			{
				hexesAM [j] = Instantiate (hexAttack, Vector3.zero, hex.transform.rotation) as GameObject;
			}
		}
		
		
		for (int i = 0; i < n; i++)
		{
			hexesAM[i].transform.position = Map.Cube2World (t [i].GetPos ());
			hexesAM[i].transform.position  = new Vector3(hexesAM[i].transform.position.x, 
			                                            Map.GetH (hexesAM[i].transform.position) + 1.1f, 
			                                            hexesAM[i].transform.position.z);
			hexesAM [i].SetActive (true);
			// Stores only x and y of the attack-from hex. ProcessHexAttackMove recomputes z from
			// them.
			hexesAM [i].name = "" + p [i].x + ";" + p [i].y;
		}
		
		
	}
	
	/// <summary>
	/// Membership by reference. A null table counts as not containing the unit.
	/// </summary>
	private bool IsInTable (Unit u, Unit[] a)
	{
		if (a == null)
		    return false;
		
		foreach (Unit eu in a)
		{
			if (eu == u)
			    return true;
		}
		return false;
	}
	
	public virtual void ClearHexesAttack () 
	{
		if (hexesA != null)
		foreach (GameObject g in hexesA)
		{
			if (g.activeSelf)
				g.SetActive (false);
		}
		if (hexesAM != null)
		foreach (GameObject g in hexesAM)
		{
			if (g.activeSelf)
				g.SetActive (false);
		}
	}
	
	public virtual void ClearHexesRange () 
	{
		if (hexesR != null)
		foreach (GameObject g in hexesR)
		{
			if (g.activeSelf)
				g.SetActive (false);
		}
	}
	
	/// <summary>
	/// pos may be a previewed path end rather than the unit's spot. The method shows hexes between
	/// the minimum and maximum attack range whose terrain has a positive Map.canAttack entry.
	/// Non-mortar units also need Map.IsVisible from pos. The pool holds 256 markers.
	/// </summary>
	public virtual void BuildHexesRange (Vector3 pos) 
	{
		ClearHexesRange ();
		if (selected == null)
		    return;
		if (!selected.CanAttack () || !selected.CanDoSomething())
		    return;
		
		Vector3[] v = Map.HexesInRanges (pos, selected.attackRangeMin, selected.attackRange);
		if (v == null) 
		   return;
		if (hexesR == null)
		{
			hexesR = new GameObject[256];
			hexRange.SetActive (false);
			for (int j = 0; j < hexesR.Length; j++)
				hexesR [j] = Instantiate (hexRange, Vector3.zero, hex.transform.rotation) as GameObject;
		}
		for (int i = 0; i < v.Length && i < hexesR.Length; i++)
		if (Map.canAttack [(int)Map.Get (v[i])] > 0)
		if (selected.mortar || Map.IsVisible (pos, v [i]))
		{
			hexesR [i].transform.position = Map.Cube2World (v[i]);
			hexesR [i].transform.position  = new Vector3(hexesR [i].transform.position.x, 
			                                            Map.GetH (hexesR [i].transform.position) + 1, 
			                                            hexesR [i].transform.position.z);
			hexesR [i].SetActive (true);
		}
	}
	
	
	/// <summary>
	/// A hex is free when it lies on the map and no unit stands on it.
	/// </summary>
	public virtual bool IsFree (Vector3 pos)
	{
		if (!Map.IsValid (pos))
		     return false;
		return UnitManager.GetUnitAt (pos) == null;
	}
	
	public virtual void ProcessHexMove (GameObject h) 
	{
		InfoWindow.Hide ();
		// The else belongs to the inner if: with no selection nothing happens, and a second click
		// on the same hex moves.
		if (selected)
		if (h == selectedHex)
		{ 
			StartCoroutine(CommandMove ());
			return;
		}
		else
		{
			selectedHex = h;
			HideArrows ();
			UnitWindow.Show ();
			
			path = Map.GetPath (selected.GetPos (), Map.World2Cube (h.transform.position), selected.type);
			if (path == null)
			{
				selectedHex = null;
				return;
			}
			
			Vector3 start = selected.transform.position + Vector3.up;

			int i = 0;
			for (; i < path.Length && i < arrowMove.Length; i ++)
			{
				arrowMove [i].SetActive (true);
				arrowMove [i].transform.position = start;
				arrowMove [i].transform.position = new Vector3(arrowMove [i].transform.position.x, 
				                                                Map.GetH (arrowMove [i].transform.position) + 1, 
				                                                arrowMove [i].transform.position.z);
				start = Map.Cube2World (path [i]) + Vector3.up;
				arrowMove[i].transform.LookAt(start);
				arrowMove [i].transform.localEulerAngles = new Vector3 (0, arrowMove [i].transform.localEulerAngles.y, arrowMove [i].transform.localEulerAngles.z);
				arrowsVisible = true;
			}
			arrowMoveEnd.SetActive(true);
			arrowMoveEnd.transform.position = Map.Cube2World (path [i-1]) + Vector3.up;
			// If the unit can still attack after moving, range markers are drawn from the path's
			// last drawn step.
			if (selected.CanMoveAndAttack ())
				BuildHexesRange (path [i-1]);
			else
				ClearHexesRange ();
		}
	}
	
	/// <summary>
	/// Builds the fight estimate text. The unit's base damage is multiplied by the armour or
	/// shield, height, charge and pikeman factors. attackMul only adds a text line here. For
	/// example, dmg 20 × 0.8 × 1.25 = 20. Against 50 HP with max HP 100 and 10 max men, nHP 30
	/// gives ceil(3.0) = 3 men, so a unit of 5 shows HP -20 and Men -2.
	/// </summary>
	public virtual void ShowAttackArrow (Vector3 arrowPos) 
	{
		if (!target)
		     return;
		arrowAttack.SetActive (true);
		arrowAttack.transform.position = target.transform.position;
		float dmg = selected.GetUnitDamage (target);
		float attackMul = selected.GetAttackMul (target);
		float armorMul;
		// Units with reach beyond one hex are checked against the target's shield, and adjacent
		// attackers against its armour.
		if (selected.attackRange > 1)
			armorMul = target.GetShieldMul (selected);
		else
				armorMul = target.GetArmorMul (selected);
		float heightMul = target.GetHeightMul (selected);
		float chargeMul;
		// Cavalry following a previewed path get a charge bonus from the path's straightness
		// instead of GetChargeMul.
		if (path != null && selected.type == eUnitType.calvary)
			chargeMul = CalculateChargeMulFromPath ();
		else
			chargeMul =  selected.GetChargeMul (target);
		float pikemanMul = selected.GetPikemanMul (target);
		
		string text = Trl.Get ("tFightResult");
		if (attackMul > 1.05f)
			text += "\n" + Trl.Get ("tAttackBonus") + ": +" + Mathf.Round ((attackMul - 1) * 100) + "%";
		if (armorMul < 1)
			text += "\n" + Trl.Get ("tShieldBonus") + ": -" + Mathf.Round ((1 - armorMul) * 100) + "%";
		if (heightMul > 1)
			text += "\n" + Trl.Get ("tHeigthBonus") + ": +" + Mathf.Round ((heightMul -1) * 100) + "%"; 
		if (heightMul < 1)
			text += "\n" + Trl.Get ("tHeigthBonus") + ": " + Mathf.Round ((heightMul-1) * 100) + "%"; 
		if (chargeMul > 1)
			text += "\n" + Trl.Get ("tChargeBonus") + ": +" + Mathf.Round ((chargeMul -1) * 100) + "%"; 
		if (chargeMul < 1)
			text += "\n" + Trl.Get ("tPikemanBonus") + ": -" + Mathf.Round ((1 - chargeMul) * 100) + "%"; 
		if (pikemanMul > 1)
			text += "\n" + Trl.Get ("tPikemanBonus") + ": +" + Mathf.Round ((pikemanMul - 1) * 100) + "%"; 
		
		dmg *= armorMul;
		dmg *= heightMul;
		dmg *= chargeMul;
		dmg *= pikemanMul;
		
		float HP = target.HP;
		float nHP = Mathf.Max (0, target.HP - dmg);
		int count = target.count;
		int nCount = (int) Mathf.Ceil (nHP / target.GetMaxHP () * target.GetMaxCount ());
		text += "\n" + Trl.Get ("tHP") + ": -" + Mathf.Round (HP - nHP);
		if (count - nCount > 0)
			text += "\n" + Trl.Get ("tMen") + ": -" + (count - nCount);
		
		InfoWindow.Show (text);
	
	}
	
	/// <summary>
	/// Frames the path with the start and the target cell, then walks back from the final step
	/// while each earlier step has the same direction, adding 0.5 per match. The 2.4 check caps the
	/// result at 2.5. For example, three steps in a line, followed by the target in line, give 1.5,
	/// 2.0, then 2.5. A turn just before the target gives 1.0.
	/// </summary>
	public virtual float CalculateChargeMulFromPath ()
	{
		Vector3[] full = new Vector3[path.Length + 2];
		full [path.Length + 1] = target.GetPos ();
		full [0] = selected.GetPos ();
		for (int i = 0; i < path.Length; i++)
		{
			full [i + 1] = path [i];
		}
		float mul = 1;
		int k = path.Length + 1;
		Vector3 fwd = full [k] - full [k - 1];
		for (; k > 1 && mul < 2.4f; k--)
		{
			if (fwd == full [k - 1] - full [k - 2])
				mul += 0.5f;
			else
				break;
		}
		return mul;
	}

	/// <summary>
	/// Reuses the attack arrow, pointing from the selected unit to the merge target.
	/// </summary>
	public virtual void ShowJoinArrow () 
	{
		if (!target)
		    return;
		arrowAttack.SetActive (true);
		arrowAttack.transform.position = selected.transform.position + Vector3.up;
		arrowAttack.transform.LookAt(target.transform.position);
		
		string text = Trl.Get ("tMergeUnits");
		
		InfoWindow.Show (text);
	
	}
	
	public virtual void HideArrows () 
	{
		arrowsVisible = false;
		arrowAttack.SetActive (false);
		arrowMoveEnd.SetActive (false);
		foreach (GameObject g in arrowMove)
			g.SetActive (false);
	}
	
	/// <summary>
	/// Only player units move here. PrepareUndoMove starts before the move, so it records the undo
	/// state while the unit is still at its start. After the move, the markers are rebuilt if the
	/// selection still exists.
	/// </summary>
	public virtual IEnumerator CommandMove () 
	{
		if (selected && selected.party != eParty.player)
		    yield break;
		HideArrows ();
		ClearHexes ();
		selectedHex = null;
		if (selected && path != null)
		{
			busy = true;
			StartCoroutine (PrepareUndoMove());
			hexSelect.SetActive (false);
			yield return StartCoroutine(selected.Move (path));
			busy = false;
			HideArrows ();
			if (selected)
			{ 
				InfoWindow.Hide ();
				UnitWindow.Show (selected);
				hexSelect.SetActive (true);
				BuildHexes ();
				BuildHexesAttack ();
				BuildHexesMoveAttack ();
				BuildHexesRange (selected.GetPos ());
				BuildHexesJoin ();
			}
		}
	}
	
	public virtual IEnumerator CommandMoveAndAttack (GameObject go) 
	{
		if (selected && selected.party != eParty.player)
		    yield break;
		// The target is read again from the clicked marker's position before the unit walks the
		// previewed path. busy is released before CommandAttack, and Fight sets it again.
		target = UnitManager.GetUnitAt (Map.World2Cube (go.transform.position));
		HideArrows ();
		ClearHexes ();
		if (selected && path != null)
		{
			busy = true;
			hexSelect.SetActive (false);
			yield return StartCoroutine (selected.Move (path));
			busy = false;
			HideArrows ();
			if (selected)
			{ 
				InfoWindow.Hide ();
				UnitWindow.Show (selected);
				hexSelect.SetActive (true);
			}
			CommandAttack ();
		}
	}

	public static void ClearUndoMove ()
	{
		instance.undoMoveButton.SetActive (false);
	}

	/// <summary>
	/// Skipped in the tutorial. The undo state is captured as soon as this starts, and the undo
	/// button appears only after busy clears at the end of the move.
	/// </summary>
	public virtual IEnumerator PrepareUndoMove ()
	{
		if (Tutorial.tutorial)
		    yield break;
		
		selected.PrepareUndoMove ();
		while (busy)
			yield return null;
		
		undoMoveButton.SetActive (true);
	}
	
	/// <summary>
	/// Hides the undo button first, so one move can be undone only once, then rebuilds markers at
	/// the restored position.
	/// </summary>
	public virtual void UndoMove () 
	{
		undoMoveButton.SetActive (false);
		InfoWindow.Hide ();
		HideArrows ();
		ClearHexes ();
		if (selected)
		{ 
			selected.UndoMove ();
			BuildHexes ();
			BuildHexesAttack ();
			BuildHexesMoveAttack ();
			BuildHexesRange (selected.GetPos ());
		}
	}
	
	/// <summary>
	/// target is cleared right away, since Fight already holds its own references. undoMoveButton
	/// is hidden, so an attack cannot be undone.
	/// </summary>
	public virtual void CommandAttack () 
	{
		undoMoveButton.SetActive (false);
		HideArrows ();
		ClearHexes ();
		InfoWindow.Hide ();
		if (selected && target)
			StartCoroutine(Fight (selected, target));
		target = null;
	}
	
	/// <summary>
	/// The attack animation is not awaited. busy is held for GetAttackTime seconds instead. If the
	/// attacker died, it is unselected; otherwise only move markers are rebuilt.
	/// </summary>
	public virtual IEnumerator Fight (Unit attacker, Unit defender) 
	{
		StartCoroutine(attacker.Attack (defender));
		busy = true;
		hexSelect.SetActive (false);
		yield return new WaitForSeconds (attacker.GetAttackTime (defender));
		busy = false;
		if (selected)
		{
			UnitWindow.Show (selected);
			if (!selected.IsAlive ())
			{
				CommandUnselect ();
				yield break;
			}
			hexSelect.SetActive (true);
			HideArrows ();
			BuildHexes ();
			BuildHexesJoin ();
		}
	}
	
	public static void Unselect () 
	{
		instance.CommandUnselect ();
	}
	
    /// <summary>
    /// Clears the selection, the preview, the markers and both windows.
    /// </summary>
    public virtual void CommandUnselect () 
	{
		HideArrows ();
		ClearHexes ();
		undoMoveButton.SetActive (false);
		hexSelect.SetActive (false);
		selected = null;
		target = null;
		InfoWindow.Hide ();
		UnitWindow.Hide ();
	}
	
	public virtual void CenterOnSelected () 
	{
		if (selected)
		CameraMove.LookAt (selected.transform.position);
	}
	
	/// <summary>
	/// Maps a rotation handle's yaw to a direction index, truncated by the int cast. For example,
	/// yaw 90 gives (60/60)+5 = 6, which becomes 0; yaw 330 gives 10, which becomes 4.
	/// </summary>
	public virtual void ProcessRotateUnit (GameObject go) 
	{
		if (selected.party == eParty.player)
			TurnSelected ((int) ((go.transform.eulerAngles.y - 30)/ 60 + 5));
	}
	
	public virtual void RotateUnitLeft () 
	{
		if (!selected)
		    return;
		selected.TurnBy (-60);
	}
	
	public virtual void RotateUnitRight () 
	{
		if (!selected)
		    return;
		selected.TurnBy (60);
	}
	
	/// <summary>
	/// Normalises dir to 0..5 for values from -6 up. The unit then turns toward a world point five
	/// times the chosen offset away from its position.
	/// </summary>
	public virtual void TurnSelected (int dir) 
	{
		if (dir < 0)
			dir += 6;
		dir %= 6;
		Vector3[] dirs = 
		{
			new Vector3 (1, 0, 0),
			new Vector3 (1, 0, -2),
			new Vector3 (-1, 0, -2),
			new Vector3 (-1, 0, 0),
			new Vector3 (-1, 0, 2),
			new Vector3 (1, 0, 2)
		};
		if (!selected)
		    return;
		selected.TurnTo (selected.transform.position + dirs [dir] * 5);
		
	}
	
	/// <summary>
	/// Plays rage units, then friends, then enemies, each party opened through Gate.StartTurn.
	/// Neutral units only have their scrolls cleared. Unit visibility is refreshed before the enemy
	/// turn. The camera position is saved, then restored one second after control returns to the
	/// player.
	/// </summary>
	public virtual IEnumerator AITurn () 
	{
		CameraMove.SavePos ();
		Gate.StartTurn (eParty.rage);
		undoMoveButton.SetActive (false);
		ingameUI.SetActive (false);
		enemyTurnText.gameObject.SetActive (true);
		Unit[] ul = UnitManager.GetUnits (eParty.rage);
		int i = 1;
		if (ul != null)
		foreach (Unit u in ul)
		{
			enemyTurnText.text = Trl.Get ("tRageTurn") + "\n" + i + " / " + ul.Length;
			i ++;
			yield return StartCoroutine (UnitTurn (u));
			TurnToBiggestThreat (u);
			u.ClearScrolls ();
		}
		
		
		Gate.StartTurn (eParty.friend);
		ul = UnitManager.GetUnits (eParty.friend);
		if (ul != null)
		for (i = 0; i < ul.Length; i++)
		{
			Unit u = ul [i];
			enemyTurnText.text = Trl.Get ("tFriendTurn") + "\n" + (i+1) + " / " + ul.Length;
			yield return StartCoroutine (UnitTurn (u));
			TurnToBiggestThreat (u);
			u.ClearScrolls ();
			// After each friend or enemy unit acts, the nearest visible unit among those still
			// waiting is swapped into the next slot, so the party acts in a chain of near
			// neighbours. Rage units keep list order.
			int j = FindNearest (ul, i);
			if (j > i + 1)
			{
				u = ul [j];
				ul [j] = ul [i+1];
				ul [i+1] = u;
			}
		}
		UnitManager.UpdateVisibility();
		Gate.StartTurn (eParty.enemy);
		ul = UnitManager.GetUnits (eParty.enemy);
		i = 1;
		if (ul != null)
		for (i = 0; i < ul.Length; i++)
		{
			Unit u = ul [i];
			enemyTurnText.text = Trl.Get ("tEnemyTurn") + "\n" + (i+1) + " / " + ul.Length;
			yield return StartCoroutine (UnitTurn (u));
			TurnToBiggestThreat (u);
			u.ClearScrolls ();
			int j = FindNearest (ul, i);
			if (j > i + 1)
			{
				u = ul [j];
				ul [j] = ul [i+1];
				ul [i+1] = u;
			}
		}
		ul = UnitManager.GetUnits (eParty.neutral);
		if (ul != null)
		foreach (Unit u in ul)
		{
			u.ClearScrolls ();
		}
		
		enemyTurnText.gameObject.SetActive (false);
		Gate.StartTurn (eParty.player);
		
		yield return new WaitForSeconds (1);
		CameraMove.RestorePos ();
	}
	
	/// <summary>
	/// Returns -1 when index is the last slot or out of range. Distances are squared and truncated
	/// to int. Only units under 10000 (closer than 100 world units) can be picked, otherwise -1.
	/// </summary>
	public virtual int FindNearest (Unit[] u, int index)
	{
		if (index <0 || index >= u.Length - 1)
			return -1;
		int ind = -1, val = 10000;
		for (int i = index + 1; i < u.Length; i++)
		{
			if (!u[i].IsVisible())
			   continue;
			float d = (u[index].transform.position - u[i].transform.position).sqrMagnitude;
			if (d < val)
			{
				val = (int)d;
				ind = i;
			}
		}
		return ind;
	}
	
	/// <summary>
	/// Units that cannot move and attack, or that reach beyond 4 hexes, first try to strike from
	/// where they stand. Otherwise every free reachable hex plus the current spot is scored by the
	/// best damage achievable from it. The unit moves to the best hex and attacks if that target is
	/// within view range. Failing that, it walks toward the nearest unit in view.
	/// </summary>
	public virtual IEnumerator UnitTurn (Unit u) 
	{
		if (!u || !u.gameObject.activeSelf || !u.CanDoSomething())
		    yield break;
			
		bool visible = u.IsVisible ();
		
		if (!u.CanMoveAndAttack () || u.attackRange > 4)
		{
			Unit[] enemies = UnitManager.GetUnitsInRange (u.GetPos (), u.attackRangeMin, u.attackRange, u.party, !u.mortar, true);
			if (enemies != null)
			{
				Unit target = FindBestTarget (u, enemies);
				if (target)
				{
					if (visible)
						CameraMove.LookAt ((u.transform.position + target.transform.position) / 2);
					yield return StartCoroutine(FightAI (u, target));
					yield break;
				}
			}
		}
		
		Vector3[] mr = Map.HexesToMove (u.GetPos (), u.type, u.MoveRange ());
		Vector3[] p;
		if (mr != null)
		{
			// Slot 0 holds the current position, which is checked even though the unit itself
			// occupies it.
			p = new Vector3[mr.Length+1];
			for (int i = 0; i < mr.Length; i++)
			{
				p[i+1] = mr [i];
			}
		}
		else
			p = new Vector3[1];
		p [0] = u.GetPos ();
		Vector3 attackFrom = p [0];
		Unit enemy = null;
		float val = -1;
		for (int j = 0; j < p.Length; j++)
		if (IsFree(p[j]) || j == 0)
		{
			Vector3 candidatePos = p[j];
			u.SetPos (p [j]);
			Unit[] targets = UnitManager.GetUnitsInRange (candidatePos, u.attackRangeMin, u.attackRange, u.party, !u.mortar, true);
			if (targets != null && targets.Length > 0)
			{
				// The target is chosen with the unit back at its start, so FindBestTarget's
				// view-range check measures from where the unit actually stands.
				u.SetPos (p[0]);
				Unit target =  FindBestTarget (u, targets);
				u.SetPos (p[j]);
				
				if (target)
				{
					float value = target.GetTakenDamage (u.GetUnitDamage (target), u);
					if (value > val)
					{
						enemy = target;
						attackFrom = candidatePos;
						val  = value;
					}
				}
			}
		}
		// Restores the real position after the trial placements.
		u.SetPos (p[0]);
		if (enemy && Map.Distance (enemy.GetPos (), u.GetPos ()) <= u.viewRange)
		{
			if (attackFrom != u.GetPos ())
			{
				Vector3[] path = Map.GetPath (u.GetPos (), attackFrom, u.type);
				if (path == null)
				    yield break;
				if (visible)
					CameraMove.LookAt (u.transform.position * 0.3f + 0.7f * Map.Cube2World (attackFrom));
				yield return StartCoroutine(u.Move (path));
			}
			if (visible)
				CameraMove.LookAt ((u.transform.position + enemy.transform.position) / 2);
			yield return StartCoroutine(FightAI (u, enemy));
			yield break;
		}
		
		
		enemy = UnitManager.FindNearestUnit (u.GetPos (), u.type, u.party, true);
		if (enemy && Map.Distance (enemy.GetPos (), u.GetPos ()) <= u.viewRange)
		{
			Vector3[] path = Map.GetPath (u.GetPos (), enemy.GetPos (), u.type);
			if (path == null)
			    yield break;
			if (visible)
				CameraMove.LookAt (u.transform.position * 0.5f + 0.5f * Map.Cube2World (path [Mathf.Min (2, path.Length - 1)]));
			yield return StartCoroutine(u.Move (path));
		}
	}
	
	public virtual void TurnToBiggestThreat (Unit u) 
	{
	}
	
	public virtual IEnumerator FightAI (Unit attacker, Unit defender)
	{
		StartCoroutine(attacker.Attack (defender));
		yield return new WaitForSeconds (attacker.GetAttackTime (defender));
	}
	
	/// <summary>
	/// Picks the target within view range that would take the most damage. A score of 0 or less
	/// never wins, so the result can be null.
	/// </summary>
	public virtual Unit FindBestTarget (Unit u, Unit[] targets)
	{
		Unit best = null;
		float val = 0;
		foreach (Unit eu in targets)
		if (Map.Distance (eu.GetPos (), u.GetPos ()) <= u.viewRange)
		{
			float d = eu.GetTakenDamage (u.GetUnitDamage (eu), u);
			if (d > val)
			{
				val = d;
				best = eu;
			}
		}
		return best;
	}
	
	/// <summary>
	/// Cursor for CenterOnNext, kept between calls.
	/// </summary>
	public Unit current;

	
	/// <summary>
	/// Steps the camera to the next active player unit and wraps at the end. If current is missing,
	/// dead or no longer in the list, it starts again at the first unit.
	/// </summary>
	public virtual void CenterOnNext ()
	{
		Unit[] u = UnitManager.GetActiveUnits (eParty.player);
		if (u == null)   
		    return;
		Unit next = null;
		if (!current || !current.IsAlive ())
			current = u [0];
		else
		{
			for (int i = 0; i < u.Length; i ++)
			if (u [i] == current)
			{
				if (i == u.Length - 1)
					next = u [0];
				else
					next = u [i+1];
				break;
			}
				
		}	
		
		
		
		if (next != null)
			current = next;
		else
			current = u [0];
		
		
		if (current != null)
			CameraMove.LookAt (current.transform.position);
	}
	
	/// <summary>
	/// Both lists are fetched before any change, so no unit is switched twice.
	/// </summary>
	public virtual void SwapSides ()
	{
		CommandUnselect ();
		Unit[] up = UnitManager.GetUnits (eParty.player);
		Unit[] ue = UnitManager.GetUnits (eParty.enemy);
		if (up != null)
			foreach (Unit u in up)
				u.SetParty ( eParty.enemy);
		if (ue != null)
			foreach (Unit u in ue)
				u.SetParty ( eParty.player);
	}
}
