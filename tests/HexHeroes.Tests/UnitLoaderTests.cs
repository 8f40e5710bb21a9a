/*
 * Checks how units are found: the player's available units follow the current race and the unit
 * upgrades, each human unit upgrade maps to prefab paths and stronger second levels, and UnitData
 * holds three spawnable prefabs. Player.ClearSave and Field.Lay set up the state the lookups read.
 */
using UnityEngine;
using Xunit;

public class UnitLoaderTests : GameTest
{
	[Fact]
	public void AvailableUnitsFollowTheUpgradesAndTheRace()
	{
		// Clears the save so only the upgrades set here count.
		Player.ClearSave(false);
		Player.SetCurrentRace(eRace.human);
		Upgrades.GetParam((int)eUpgrade.human_Militia).SetVal(2);
		Upgrades.GetParam((int)eUpgrade.human_Calvary).SetVal(1);
		Upgrades.GetParam((int)eUpgrade.human_Hero1).SetVal(1);
		Unit[] u = UnitLoader.GetAvailablePlayerUnits();
		// Hero1 at level 1 adds no unit to the list; the order follows the upgrades.
		Assert.Equal(2, u.Length);
		Assert.Equal(eUpgrade.human_Militia, u[0].upgrade);
		Assert.Equal(2, u[0].upgradeVal);
		Assert.Equal(eUpgrade.human_Calvary, u[1].upgrade);
		Player.SetCurrentRace(eRace.dwarf);
		// A race with no units gives null, not an empty array.
		Assert.Null(UnitLoader.GetAvailablePlayerUnits());
	}

	[Fact]
	public void EveryHumanUnitUpgradeFindsItsPrefabsAndItsSecondLevelIsStronger()
	{
		for (eUpgrade i = eUpgrade.human_ArmySize; i <= eUpgrade.human_ShieldBearerP; i++)
		{
			UParam p = Upgrades.GetParam((int)i);
			// Upgrades without a param or without a unit are skipped.
			if (!p || !p.unit)
				continue;
			Unit l1 = UnitLoader.FindUnitByUpgrade(i, 1), l2 = UnitLoader.FindUnitByUpgrade(i, 2);
			Assert.Equal(i, l2.upgrade);
			Assert.Equal(2, l2.upgradeVal);
			Assert.True(l2.HP > l1.HP && l2.attack > l1.attack);
			Assert.NotNull(l1.GetComponent(typeof(MeshCollider)));
			Assert.NotNull(l1.GetComponent(typeof(Team)));
			Assert.NotNull(l1.prefab.GetComponent(typeof(AnimatedCharacter)));
		}
		Assert.Equal("Units/human/Unit_Pikeman_2", UnitLoader.GetPathByUpgrade(eUpgrade.human_Pikeman, 2));
		// Level 0 has no path, and an upgrade that is not a unit finds no unit.
		Assert.Null(UnitLoader.GetPathByUpgrade(eUpgrade.human_Pikeman, 0));
		Assert.Null(UnitLoader.FindUnitByUpgrade(eUpgrade.removeAds, 1));
	}

	[Fact]
	public void UnitDataLoadsAndSpawnsItsThreePrefabs()
	{
		for (int i = 0; i < 3; i++)
			Assert.NotNull(UnitData.GetUnit(i));
		// Exactly three entries; index 3 gives null.
		Assert.Null(UnitData.GetUnit(3));
		// A field gives the spawned unit a map to stand on.
		Field.Lay("0000", "0000");
		Unit u = UnitData.SpawnUnit(1, Map.Cube2World(Battle.C(2, 1)), 0.5f);
		EngineLoop.Frames(20);
		Assert.Equal(eUnitType.crossbow, u.type);
		Assert.Equal(Battle.C(2, 1), u.GetPos());
		Assert.Equal(0.5f, u.GetCondition());
		Assert.Contains(u, Object.FindObjectsOfType(typeof(Unit)) as Unit[]);
	}
}
