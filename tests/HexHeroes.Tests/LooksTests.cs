/*
 * Checks how units look: the floating icon mesh, the unit buttons, the older floating icon, the
 * party and material that SetupUnits gives, and the camera. Field.Lay lays a small map and
 * Battle.Add places units on it. Numbers gives each counter eight separate materials, so a test
 * can check by reference which one a counter shows.
 */
using UnityEngine;
using Xunit;

public class LooksTests : GameTest
{
	const string Militia = "Units/human/Unit_Militia_1";

	static Renderer Part(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent(typeof(MeshRenderer)) as Renderer;
	}

	/// <summary>
	/// Each entry is its own copy of the hexPlayer material, so Assert.Same can tell the entries
	/// apart.
	/// </summary>
	static Material[] Numbers()
	{
		Material[] mat = new Material[8];
		for (int i = 0; i < 8; i++)
			mat[i] = new Material(Resources.Load("Party/hexPlayer") as Material);
		return mat;
	}

	[Fact]
	public void FloatingIconMeshShowsHpMenLevelCoverAndFollowsTheUnit()
	{
		Field.Lay("0000", "0100");
		CameraMove.zoom = 0.5f;
		Unit u = Battle.Add(Militia, eParty.player, 1, 1);
		EngineLoop.RunFor(1.2f);
		UnitIcon_Floating_New icon = Object.FindObjectOfType(typeof(UnitIcon_Floating_New)) as UnitIcon_Floating_New;
		Mesh mesh = (icon.GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh;
		// A fresh unit's icon has 20 + 2 * 4 = 28 vertices; after a hit, its turn ending and a
		// teleport it has 20.
		Assert.Equal(20 + 2 * 4, mesh.vertices.Length);
		Assert.Equal(new Color(90, 221, 0, 255) / 255, mesh.colors[4]);
		Assert.Equal(Party.GetIconColor(0, false), mesh.colors[0]);
		Assert.Equal(0, icon.level);
		Assert.Equal(Party.GetIconColor(0, false), icon.renderer.material.GetColor("_Color1"));
		u.Hit(50, null);
		u.EndTurn();
		u.Teleport(Battle.C(3, 0));
		EngineLoop.RunFor(3);
		mesh = (icon.GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh;
		Assert.Equal(20, mesh.vertices.Length);
		Assert.Equal(new Color(230, 180, 0, 255) / 255, mesh.colors[4]);
		// After the turn ends, colour 0 turns grey (0.6), the counter follows the unit's men and
		// the icon keeps within 0.1 of two units above it.
		Assert.Equal(new Color(0.6f, 0.6f, 0.6f, 1), mesh.colors[0]);
		Assert.Equal(u.count, icon.counter);
		Assert.InRange((u.transform.position + Vector3.up * 2 - icon.transform.position).magnitude, 0, 0.1f);
	}

	[Fact]
	public void UnitButtonsAndOldFloatingIconPrintTheUnit()
	{
		Field.Lay("0000", "0000");
		UI_UnitsWindow w = new GameObject("Units").AddComponent(typeof(UI_UnitsWindow)) as UI_UnitsWindow;
		w.buttonPrefab = new GameObject("Button");
		UnitIcon b = w.buttonPrefab.AddComponent(typeof(UnitIcon)) as UnitIcon;
		b.bkg = Part(w.buttonPrefab, "Bkg").gameObject;
		b.progress = Part(w.buttonPrefab, "Progress");
		b.counter = Part(w.buttonPrefab, "Counter");
		b.mat = Numbers();
		w.buttonPrefab.SetActive(false);
		Unit u = Battle.Add(Militia, eParty.player, 0, 0), v = Battle.Add(Militia, eParty.player, 2, 0);
		Battle.Add(Militia, eParty.enemy, 3, 1);
		u.icon = v.icon = new Material(Resources.Load("Party/hexPlayer") as Material);
		u.icon.SetColor("_Color1", Color.blue);
		GameObject old = new GameObject("Old");
		UnitIcon_Floating f = old.AddComponent(typeof(UnitIcon_Floating)) as UnitIcon_Floating;
		old.AddComponent(typeof(MeshRenderer));
		f.progress = Part(old, "Progress");
		f.counter = Part(old, "Counter");
		f.mat = Numbers();
		EngineLoop.Frames(20);
		// The window has one button for each of the two player units. The enemy unit gets none,
		// and the killed unit's button is gone after a second.
		Assert.Equal(2, w.transform.childCount);
		f.SetUnit(u);
		v.Hit(10000, null);
		u.Hit(20, null);
		u.EndTurn();
		EngineLoop.RunFor(1.1f);
		Assert.Equal(1, w.transform.childCount);
		UnitIcon i = w.transform.GetChild(0).GetComponent(typeof(UnitIcon)) as UnitIcon;
		Assert.Equal(new Color(0.6f, 0.6f, 0.6f, 1), i.bkg.renderer.material.GetColor("_Color1"));
		// The counter shows the material at the unit's count minus two; a count of 8 would pick
		// mat[6].
		Assert.Same(b.mat[u.count - 2], i.counter.sharedMaterial);
		Assert.Equal(u.GetCondition(), i.progress.material.GetFloat("_progress"));
		Assert.Same(f.mat[u.count - 2], f.counter.sharedMaterial);
		Assert.Equal(u.GetCondition(), f.progress.material.GetFloat("_progress"));
		Assert.Equal(new Color(0.6f, 0.6f, 0.6f, 1), old.renderer.material.GetColor("_Color1"));
	}

	[Fact]
	public void SetupUnitsGivesItsChildrenThePartyAndItsMaterial()
	{
		// Clearing SetupUnits.mat makes it build its materials again.
		SetupUnits.mat = null;
		GameObject root = new GameObject("Rage"), group = new GameObject("Group");
		root.SetActive(false);
		group.transform.parent = root.transform;
		Unit a = Battle.Add(Militia, eParty.player, 0, 0), c = Battle.Add(Militia, eParty.player, 1, 0);
		a.transform.parent = root.transform;
		c.transform.parent = group.transform;
		(root.AddComponent(typeof(SetupUnits)) as SetupUnits).setParty = eParty.rage;
		// Activating the root sets the party on a direct child and on a unit nested one level
		// deeper. The nested unit gets SetupUnits.mat[4].
		root.SetActive(true);
		Assert.Equal(eParty.rage, a.party);
		Assert.Equal(eParty.rage, c.party);
		Assert.Same(SetupUnits.mat[4], c.renderer.sharedMaterial);
	}

	[Fact]
	public void CameraPansZoomsClampsLooksAndKeepsToThePlayersUnits()
	{
		CameraMove cm = Field.Lay("0000000", "0000000");
		Unit u = Battle.Add(Militia, eParty.player, 6, 1);
		EngineLoop.Frames(20);
		Input.SetMousePosition(new Vector3(100, 100, 0));
		Input.PressMouseButton(0);
		EngineLoop.Frame();
		// Dragging right by 50 pixels moves the target to negative x. A huge drag stops at the
		// player unit's x + 30.
		Input.SetMousePosition(new Vector3(150, 100, 0));
		EngineLoop.Frames(2);
		Assert.True(CameraMove.moveToPos.x < 0);
		Input.SetMousePosition(new Vector3(-90000, 100, 0));
		EngineLoop.Frames(2);
		Input.ReleaseMouseButton(0);
		Assert.Equal(u.transform.position.x + 30, CameraMove.moveToPos.x, 3);
		Input.SetScrollWheel(1);
		EngineLoop.Frames(2);
		// One notch of the scroll wheel gives zoom 0.1 and -10 gives 1. At zoom 1 the camera sits
		// 35 from its pivot.
		Assert.Equal(0.1f, CameraMove.zoom, 3);
		Assert.True(MUI_data.Get((eCheck)4));
		Input.SetScrollWheel(-10);
		EngineLoop.Frames(2);
		Assert.Equal(1, CameraMove.zoom);
		Assert.False(MUI_data.Get((eCheck)3));
		Assert.Equal(35, (cm.transform.position - cm.pivot.position).magnitude, 3);
		// LookAt brings the pivot over the unit in the ground plane, to within 0.1, in three
		// seconds.
		CameraMove.LookAt(u.transform.position);
		EngineLoop.RunFor(3);
		Vector3 d = u.transform.position - cm.pivot.position;
		Assert.InRange(new Vector3(d.x, 0, d.z).magnitude, 0, 0.1f);
	}
}
