/*
 * Builds small battles and plays them through the same inputs a player uses. Battle sets up a map,
 * a camera, the windows and a FightManager under an inactive root, then activates the root, so
 * every component starts with its fields already set. Units come from Resources prefabs placed on
 * offset cells, which C turns into cube coordinates. Click presses the mouse over a hex's world
 * point. Each test first lets about twenty frames pass so units settle, then clicks, and uses
 * RunFor to let moves, missiles and enemy turns play out.
 */
using UnityEngine;
using Xunit;

// A small battle: a map with road, forest, rocks and a hill, a camera, the windows, a Mission, a ScrollManager
// and a FightManager wired to its hexes and arrows. Units go on offset cells (column, row).
public class Battle
{
	/// <summary>
	/// fm is the battle's fight manager; info is the InfoWindow text where attack previews appear.
	/// </summary>
	public FightManager fm;
	public TextMesh info;

	public Battle()
	{
		// The save is cleared before the scene is built, so the battle starts without stored
		// mission data.
		Player.ClearSave(false);
		GameObject root = new GameObject("Battle");
		// The root stays inactive until every reference below is set; activating it at the end
		// starts all the components at once.
		root.SetActive(false);
		Map map = Part(root, "Map").AddComponent(typeof(Map)) as Map;
		// Judging by the tests, row 4 is road, the 4s in column 3 are rocks and the 1 below them
		// is forest. The heights raise columns 6 and 7 of the first two rows to 4, which is the
		// hill.
		map.rows = new string[] {"00000000", "00040000", "00040000", "00010000", "22222222", "00000000"};
		map.heights = new string[] {"00000044", "00000044"};
		GameObject pivot = Part(root, "Pivot"), cam = Part(pivot, "Camera");
		cam.AddComponent(typeof(Camera));
		CameraMove cm = cam.AddComponent(typeof(CameraMove)) as CameraMove;
		cm.pivot = cm.compass = pivot.transform;
		info = Part(root, "Info").AddComponent(typeof(TextMesh)) as TextMesh;
		(info.gameObject.AddComponent(typeof(InfoWindow)) as InfoWindow).text = info;
		UnitWindow uw = Part(root, "UnitWindow").AddComponent(typeof(UnitWindow)) as UnitWindow;
		uw.text = uw.gameObject.AddComponent(typeof(TextMesh)) as TextMesh;
		uw.portrait = uw.gameObject.AddComponent(typeof(MeshRenderer)) as Renderer;
		Part(root, "Mission").AddComponent(typeof(Mission));
		Part(root, "Scrolls").AddComponent(typeof(ScrollManager));
		fm = Part(root, "Fight").AddComponent(typeof(FightManager)) as FightManager;
		fm.endTurnButton = Part(root, "EndTurn");
		fm.newTurnWindow = Part(root, "NewTurn");
		fm.undoMoveButton = Part(root, "Undo");
		fm.rotateUnitButtons = Part(root, "Rotate");
		fm.ingameUI = Part(root, "UI");
		fm.enemyTurnText = Part(root, "EnemyTurn").AddComponent(typeof(TextMesh)) as TextMesh;
		fm.hex = Hex(root, "hexMove");
		fm.hexAttack = Hex(root, "hexAttack");
		fm.hexJoin = Hex(root, "hexJoin");
		fm.hexJoin.SetActive(false);
		fm.hexSelect = Hex(root, "Untagged");
		fm.hexRange = Hex(root, "Untagged");
		fm.hexRange.SetActive(false);
		fm.arrowMove = new GameObject[8];
		for (int i = 0; i < 8; i++)
			fm.arrowMove[i] = Part(root, "Arrow");
		fm.arrowAttack = Part(root, "ArrowAttack");
		fm.arrowMoveEnd = Part(root, "ArrowEnd");
		root.SetActive(true);
	}

	static GameObject Part(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// The tag names the kind of hex; the tests count "hexMove" objects by tag. The scale flattens
	/// the object into a tile, and only tagged hexes get a BoxCollider, so the "Untagged" select
	/// and range hexes have none.
	/// </summary>
	public static GameObject Hex(GameObject parent, string tag)
	{
		GameObject go = Part(parent, tag);
		go.tag = tag;
		go.layer = 9;
		go.transform.localScale = new Vector3(4, 0.1f, 4);
		(go.AddComponent(typeof(MeshRenderer)) as Renderer).material = Resources.Load("Party/hexPlayer") as Material;
		if (tag != "Untagged")
			go.AddComponent(typeof(BoxCollider));
		return go;
	}

	/// <summary>
	/// Turns offset cells into cube coordinates. The row &amp; 1 term shifts odd rows by half a
	/// hex, z is the row, and y = -x - z keeps the sum at zero. Example: C(3, 3) gives x = 3 - (3 -
	/// 1) / 2 = 2, so the result is (2, -5, 3).
	/// </summary>
	public static Vector3 C(int col, int row)
	{
		int x = col - (row - (row & 1)) / 2;
		return new Vector3(x, -x - row, row);
	}

	public static Unit Add(string prefab, eParty party, int col, int row)
	{
		// The prefab is spawned off the hex centre by (0.8, 0, -0.6). The first test expects the
		// unit on the centre, raised by one, so the unit snaps itself into place.
		GameObject go = Object.Instantiate(Resources.Load(prefab), Map.Cube2World(C(col, row)) + new Vector3(0.8f, 0, -0.6f), Quaternion.identity) as GameObject;
		Unit u = go.GetComponent(typeof(Unit)) as Unit;
		u.party = party;
		return u;
	}

	/// <summary>
	/// World x and z go in as screen x and y. The press lasts one frame, and the two frames after
	/// the release give the FightManager time to react.
	/// </summary>
	public static void Click(Vector3 cube)
	{
		Vector3 p = Map.Cube2World(cube);
		Input.SetMousePosition(new Vector3(p.x, p.z, 0));
		Input.PressMouseButton(0);
		EngineLoop.Frame();
		Input.ReleaseMouseButton(0);
		EngineLoop.Frames(2);
	}
}

public class BattleTests : GameTest
{
	const string Militia = "Units/human/Unit_Militia_1", Enemy = "Resources/Units/Unit_Infantry_1_2";

	[Fact]
	public void BattleStartsWithUnitsOnHexCentresAndThePlayersGatesOpen()
	{
		Battle b = new Battle();
		Unit m = Battle.Add(Militia, eParty.player, 6, 1);
		Battle.Add(Enemy, eParty.enemy, 5, 3);
		Unit gate = Battle.Add(Militia, eParty.player, 0, 4), enemyGate = Battle.Add(Enemy, eParty.enemy, 7, 4);
		gate.gameObject.AddComponent(typeof(Gate));
		enemyGate.gameObject.AddComponent(typeof(Gate));
		EngineLoop.Frames(20);
		Assert.Equal(Map.Cube2World(Battle.C(6, 1)) + Vector3.up, m.transform.position);
		Assert.Equal(5f, m.transform.position.y);
		Assert.Equal(2, UnitManager.CountUnits(eParty.player));
		Assert.True(gate.hideGate);
		Assert.False(enemyGate.hideGate);
		Assert.Equal(Map.GetMoveHexColor(), b.fm.hex.renderer.material.GetColor("_TintColor"));
		Assert.True(b.fm.newTurnWindow.activeSelf);
		Assert.False(b.fm.ingameUI.activeSelf);
	}

	[Fact]
	public void ClickSelectsShowsFreeMoveHexesThenMovesAlongThePathAndUndoes()
	{
		Battle b = new Battle();
		Unit cat = Battle.Add("Units/human/Unit_Catapult_1", eParty.player, 0, 0);
		Battle.Add(Enemy, eParty.enemy, 1, 1);
		EngineLoop.Frames(20);
		// Selecting shows 5 move hexes. The first click on a hex shows the path arrows and the
		// second click moves there. After the move the unit can't act; UndoMove puts it back and
		// lets it act again.
		Battle.Click(Battle.C(0, 0));
		Assert.Equal(cat, FightManager.selected);
		Assert.Equal(5, GameObject.FindGameObjectsWithTag("hexMove").Length);
		Battle.Click(Battle.C(2, 0));
		Assert.True(FightManager.arrowsVisible);
		Battle.Click(Battle.C(2, 0));
		EngineLoop.RunFor(2);
		Assert.Equal(Battle.C(2, 0), cat.GetPos());
		Assert.False(cat.CanDoSomething());
		Assert.True(b.fm.undoMoveButton.activeSelf);
		b.fm.UndoMove();
		Assert.Equal(Battle.C(0, 0), cat.GetPos());
		Assert.True(cat.CanDoSomething());
	}

	[Fact]
	public void AttackShowsThePreviewThenShootsArrowsThatCostHpAndMen()
	{
		Battle b = new Battle();
		Battle.Add("Units/human/Unit_Crossbow_1", eParty.player, 1, 3);
		Unit e = Battle.Add(Enemy, eParty.enemy, 3, 3), n = Battle.Add(Enemy, eParty.neutral, 6, 5);
		e.HP = 10;
		EngineLoop.Frames(20);
		// Selecting the crossbow and clicking the enemy two hexes away shows the preview: a -20%
		// modifier, the damage and the men lost. A second click fires.
		Battle.Click(Battle.C(1, 3));
		Battle.Click(Battle.C(3, 3));
		Assert.Contains(": -20%", b.info.text);
		Assert.Contains(": -19\n", b.info.text);
		Assert.EndsWith(": -1", b.info.text);
		Battle.Click(Battle.C(3, 3));
		EngineLoop.RunFor(0.5f);
		Assert.NotEmpty(Object.FindObjectsOfType(typeof(Missile)));
		EngineLoop.RunFor(3);
		// The expected HP is 90 - 4 * 6 * 0.8 = 70.8, within three decimals.
		Assert.Equal(90 - 4 * 6 * 0.8f, e.HP, 3);
		Assert.Equal(8, e.count);
		n.Hit(50, null);
		Assert.Equal(180, n.HP);
	}

	[Fact]
	public void CavalryChargesAlongAStraightPathAndKillsPikemenCounterCavalry()
	{
		Battle b = new Battle();
		Unit cav = Battle.Add("Units/human/Unit_Calvary_1", eParty.player, 0, 0);
		Unit e = Battle.Add(Enemy, eParty.enemy, 4, 0);
		Battle.Add("Units/human/Unit_Pikeman_1", eParty.player, 1, 5);
		Battle.Add("Units/human/Unit_Calvary_1", eParty.enemy, 2, 5);
		e.HP = 10;
		EngineLoop.Frames(20);
		// The charge preview shows +150%. The cavalry stops on C(3, 0), next to its target, which
		// dies, leaving only the enemy cavalry. A pikeman against that cavalry previews +100%.
		Battle.Click(Battle.C(0, 0));
		Battle.Click(Battle.C(4, 0));
		Assert.Contains(": +150%", b.info.text);
		Battle.Click(Battle.C(4, 0));
		EngineLoop.RunFor(5);
		Assert.Equal(Battle.C(3, 0), cav.GetPos());
		Assert.False(e.IsAlive());
		Assert.Equal(1, UnitManager.CountUnits(eParty.enemy));
		Battle.Click(Battle.C(1, 5));
		Battle.Click(Battle.C(2, 5));
		Assert.Contains(": +100%", b.info.text);
	}

	[Fact]
	public void RotateJoinCentreAndSwapSides()
	{
		Battle b = new Battle();
		Unit a = Battle.Add(Militia, eParty.player, 1, 5), u = Battle.Add(Militia, eParty.player, 2, 5);
		Unit e = Battle.Add(Enemy, eParty.enemy, 6, 0);
		// A RotateUnit-tagged hex at C(4, 5), turned to 270 degrees, stands in for a rotate
		// marker.
		GameObject marker = Battle.Hex(b.fm.gameObject, "RotateUnit");
		marker.transform.position = Map.Cube2World(Battle.C(4, 5)) + Vector3.up;
		marker.transform.eulerAngles = new Vector3(0, 270, 0);
		EngineLoop.Frames(20);
		Battle.Click(Battle.C(2, 5));
		b.fm.RotateUnitRight();
		Assert.Equal(90, u.transform.eulerAngles.y, 2);
		// Clicking the marker's hex turns the selected unit to the marker's 270 degrees.
		Battle.Click(Battle.C(4, 5));
		Assert.Equal(270, u.transform.eulerAngles.y, 2);
		Battle.Click(Battle.C(1, 5));
		// A join hex placed over u lets the selected unit a merge into it with two clicks. a is
		// then destroyed, so Unity's == null is true, and u ends with 8 men.
		GameObject join = Object.Instantiate(b.fm.hexJoin, u.transform.position + Vector3.up * 0.2f, Quaternion.identity) as GameObject;
		join.SetActive(true);
		Battle.Click(Battle.C(2, 5));
		Battle.Click(Battle.C(2, 5));
		EngineLoop.Frame();
		Assert.True(a == null);
		Assert.Equal(8, u.count);
		// CenterOnNext makes u current and sends the camera to it. SwapSides then turns player
		// units into enemies and enemies into player units.
		b.fm.CenterOnNext();
		Assert.Equal(u, b.fm.current);
		Assert.Equal(u.transform.position, CameraMove.moveToPos);
		b.fm.SwapSides();
		Assert.Equal(eParty.enemy, u.party);
		Assert.Equal(eParty.player, e.party);
	}

	[Fact]
	public void EndTurnPlaysRageThenEnemiesHidesThemInFogAndStartsANewTurn()
	{
		Battle b = new Battle();
		Unit m = Battle.Add(Militia, eParty.player, 0, 0);
		Unit near = Battle.Add(Enemy, eParty.enemy, 2, 0), far = Battle.Add(Enemy, eParty.enemy, 7, 5);
		Battle.Add(Militia, eParty.rage, 6, 5);
		// m sees 3 hexes and so spots near, 2 away. far sees only 1 hex and ends hidden in fog
		// even though the rage unit beside it damages it.
		m.viewRange = 3;
		far.viewRange = 1;
		EngineLoop.Frames(20);
		m.EndTurn();
		// EndTurn is a coroutine and has to be started on the FightManager. Fifteen seconds let
		// the rage and enemy moves finish.
		b.fm.StartCoroutine(b.fm.EndTurn());
		EngineLoop.RunFor(15);
		Assert.True(m.HP < m.GetMaxHP());
		Assert.True(far.HP < far.GetMaxHP());
		Assert.True(near.IsVisible());
		Assert.False(far.IsVisible());
		Assert.True(m.CanDoSomething());
		Assert.True(b.fm.newTurnWindow.activeSelf);
		int turn = Mission.turn;
		// Starting the new turn raises Mission.turn by one and saves the mission, including m's
		// save string, in PlayerPrefs.
		b.fm.StartNewTurn();
		Assert.Equal(turn + 1, Mission.turn);
		Assert.Contains(m.GetSaveString(), PlayerPrefs.GetString("MissionSave"));
	}
}
