/*
 * Checks the teleport: its save string, its capacity from the upgrades and from skirmish mode, the
 * effect it shows per free place, and the recruit window a click on it opens. Gold and the
 * skirmish flag are static, so the constructor zeroes gold and Dispose clears the flag. SlotPrefab
 * builds an inactive slot template with name, counter and stats texts, which the window clones
 * once for each available unit.
 */
using UnityEngine;
using Xunit;

public class TeleportTests : GameTest
{
	public TeleportTests() { Mission.gold = 0; }
	public override void Dispose() { Skirmish.skirmish = false; base.Dispose(); }

	/// <summary>
	/// Adds a child with the given component and a TextMesh and returns the text, so a slot's
	/// fields can point at it.
	/// </summary>
	static TextMesh Child(GameObject parent, System.Type kit)
	{
		var go = new GameObject();
		go.transform.parent = parent.transform;
		go.AddComponent(kit);
		return go.AddComponent<TextMesh>();
	}

	static GameObject SlotPrefab()
	{
		var go = new GameObject();
		go.AddComponent<BoxCollider>();
		UI_UnitSlot slot = go.AddComponent<UI_UnitSlot>();
		slot.uName = Child(go, typeof(MUI_Text));
		slot.portrait = slot.uName.gameObject; // portrait and name on one object here
		slot.counter = Child(go, typeof(MUI_Counter)).gameObject;
		slot.uStats = Child(go, typeof(MUI_Text));
		go.SetActive(false);
		return go;
	}

	[Fact]
	public void SaveStringCapacityAndAnEffectPerFreePlace()
	{
		Upgrades.GetParam((int)eUpgrade.human_ArmySize).SetVal(2);
		Upgrades.GetParam((int)eUpgrade.extraTeleportSlot).SetVal(1);
		// Loading and saving must give back the same string.
		Teleport.LoadFromString("1@7@");
		Assert.Equal("1@7@", Teleport.GetSaveString());
		Assert.Equal(2, Teleport.GetCapacity());
		TeleportEffects fx = new GameObject().AddComponent<TeleportEffects>();
		fx.mainEffect = new GameObject();
		fx.effect = new[] { new GameObject(), new GameObject(), new GameObject() };
		// One frame lets the effects read the capacity: with two free places effect 1 shows and
		// effect 2 stays off.
		EngineLoop.Frame();
		Assert.False(fx.effect[2].activeSelf);
		Assert.True(fx.effect[1].activeSelf && fx.mainEffect.activeSelf);
		Skirmish.skirmish = true;
		// Skirmish mode sets the capacity to 6 whatever the upgrades are.
		Assert.Equal(6, Teleport.GetCapacity());
	}

	[Fact]
	public void AClickOpensTheWindowAndARecruitedUnitComesThroughForGold()
	{
		// One army place, the cheap teleport, two pikemen recruited and mages unlocked with none
		// recruited.
		Upgrades.GetParam((int)eUpgrade.human_ArmySize).SetVal(1);
		Upgrades.GetParam((int)eUpgrade.cheapTeleport).SetVal(1);
		UParam pikemen = Upgrades.GetParam((int)eUpgrade.human_Pikeman);
		pikemen.SetVal(1);
		pikemen.SetUnitsCount(2);
		Upgrades.GetParam((int)eUpgrade.human_Mage).SetVal(1); // none recruited
		Mission.gold = 20;
		// A camera and the ground layer let the click ray hit the teleport's collider.
		MUI_Input.SetCamera(new GameObject().AddComponent<Camera>());
		MUI_Input.AddLayer("ground");
		var tp = new GameObject();
		tp.layer = LayerMask.NameToLayer("ground");
		tp.transform.position = new Vector3(30, 0, 10);
		tp.AddComponent<BoxCollider>();
		tp.AddComponent<Teleport>();
		UI_Teleport window = new GameObject().AddComponent<UI_Teleport>();
		window.slotPrefab = SlotPrefab();
		Input.SetMousePosition(new Vector3(30, 10, 0));
		// Press and release on separate frames make one click.
		Input.PressMouseButton(0);
		EngineLoop.Frame();
		Input.ReleaseMouseButton(0);
		EngineLoop.Frame();

		Assert.True(window.gameObject.activeSelf);
		UI_UnitSlot[] slots = window.GetComponentsInChildren<UI_UnitSlot>();
		Assert.Equal(UnitLoader.GetAvailablePlayerUnits().Length, slots.Length);
		UI_UnitSlot pike = null;
		// Only the pikemen slot shows a counter of 1; every other slot has its collider off and
		// can't be picked.
		foreach (UI_UnitSlot s in slots)
			if (s.counter.GetComponent<TextMesh>().text == "1")
				pike = s;
			else
				Assert.False(s.GetComponent<BoxCollider>().enabled);
		Assert.EndsWith("\n5", pike.uStats.text); // half the teleport cost
		Assert.Equal("Pikemen", pike.uName.text);

		pike.TeleportNow();
		Assert.False(window.gameObject.activeSelf);
		// 20 gold less the halved cost of 5 leaves 15, and the one army place is now used, so the
		// capacity is 0.
		Assert.Equal(15, Mission.gold);
		Assert.Equal(1, Teleport.GetTeleportedUnitsCount((int)eUpgrade.human_Pikeman));
		Assert.Equal(0, Teleport.GetCapacity());
		Unit unit = (Unit)Object.FindObjectOfType(typeof(Unit));
		// The unit appears at the teleport's position and takes the human team colors after a
		// frame.
		Assert.Equal(tp.transform.position, unit.transform.position);
		EngineLoop.Frame();
		Assert.Equal(TeamColorManager.GetColors((int)eRace.human).color1, unit.renderer.material.GetColor("_Color1"));
	}
}
