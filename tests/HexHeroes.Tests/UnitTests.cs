/*
 * Checks units on a bare field: stat texts, the save string round trip, scrolls over turns,
 * missiles and melee blows. Field.Lay clears the save and builds a Map with a camera rig;
 * Battle.Add places units on it and about twenty frames let them start before the checks.
 */
using UnityEngine;
using Xunit;

// A bare battlefield: a Map of the given rows (one eMapObject digit a cell) and a camera rig.
public static class Field
{
	public static CameraMove Lay(params string[] rows)
	{
		Player.ClearSave(false);
		GameObject root = new GameObject("Field"), pivot = new GameObject("Pivot"), cam = new GameObject("Camera");
		// The root stays inactive while it is wired, so Map and CameraMove start with their fields
		// set.
		root.SetActive(false);
		(root.AddComponent(typeof(Map)) as Map).rows = rows;
		pivot.transform.parent = root.transform;
		cam.transform.parent = pivot.transform;
		CameraMove cm = cam.AddComponent(typeof(CameraMove)) as CameraMove;
		// The pivot serves as the compass too.
		cm.pivot = cm.compass = pivot.transform;
		root.SetActive(true);
		return cm;
	}
}

public class UnitTests : GameTest
{
	const string Militia = "Units/human/Unit_Militia_1", Enemy = "Resources/Units/Unit_Infantry_1_2";

	[Fact]
	public void UnitPrintsItsStatsAndComesBackFromItsSaveString()
	{
		Field.Lay("0000", "0000");
		Unit u = Battle.Add(Militia, eParty.player, 1, 0);
		((Team)u.GetComponent(typeof(Team))).team = eTeam.humanPlayer; // as placed in a mission
		EngineLoop.Frames(20);
		int men = Player.GetTeamSize();
		// Twenty HP per man, so HP scales with the team size.
		Assert.Equal(Trl.Get("tUpgrade_5") + "\nLv. 1   HP " + 20 * men + "\nArm. 10% / 10%\nDmg. 24", u.GetText());
		Unit p = UnitLoader.FindUnitByUpgrade(eUpgrade.human_Militia, 1);
		// The upgrade text has one line more than the slot text.
		Assert.Equal(men + "\n" + 20 * men + "\n10%\n10%\n24\n1\n4\n80\n10", p.GetTextForUpgrades());
		Assert.Equal(men + "\n" + 20 * men + "\n10%\n10%\n24\n1\n4\n10", p.GetTextForUnitSlot());
		Unit crossbow = UnitLoader.FindUnitByUpgrade(eUpgrade.human_Crossbow, 1); // every man of a ranged unit shoots
		Assert.Equal("" + 6 * men, crossbow.GetTextForUpgrades().Split('\n')[4]);
		u.Hit(50, null);
		u.AddScroll((int)eScroll.shield_50);
		u.AddScroll((int)eScroll.haste_3);
		string s = u.GetSaveString();
		// The scrolls are saved inside the unit's string.
		Assert.Contains("@Units/human/Unit_Militia_1@13;2;107;1;@1", s);
		u.Remove();
		// A frame lets the removed unit go, so the only player unit left is the reloaded one.
		EngineLoop.Frame();
		Unit.CreateUnitFromString(s);
		EngineLoop.Frames(20);
		Unit l = UnitManager.GetUnits(eParty.player)[0];
		Assert.Equal(s, l.GetSaveString());
		// The hit of 50 less 10% armor is 45, so the reloaded HP is 20 per man less 45.
		Assert.Equal(20 * men - 45, l.HP);
		Assert.Equal(u.count, l.count);
	}

	[Fact]
	public void ScrollsChangeTheUnitForTheirTurns()
	{
		Field.Lay("0000", "0000");
		Unit u = Battle.Add(Enemy, eParty.enemy, 1, 0);
		EngineLoop.Frames(20);
		foreach (eScroll s in new eScroll[] {eScroll.haste_3, eScroll.weaponDamage50, eScroll.freeze, eScroll.shield_50})
			u.AddScroll((int)s);
		// Haste, doubled damage, freeze and a shield that leaves 0.4 of the damage all hold at
		// once.
		Assert.Equal(15, u.MoveRange());
		Assert.Equal(12, u.GetAttack());
		Assert.False(u.CanDoSomething());
		Assert.Equal(0.4f, u.GetArmorMul(null), 3);
		// After one turn freeze is over and the haste gives less, and the scrolls save shows what
		// is left; after a second turn none remain.
		u.NewTurn();
		EngineLoop.Frame();
		Assert.Equal(12, u.MoveRange());
		Assert.True(u.CanDoSomething());
		Assert.Equal("4;1;13;1;", u.GetScrollsSave());
		u.NewTurn();
		EngineLoop.Frame();
		Assert.Equal("0", u.GetScrollsSave());
		foreach (eScroll s in new eScroll[] {eScroll.poison_30, eScroll.reg_5, eScroll.weakening_50})
			u.AddScroll((int)s);
		u.NewTurn();
		// Poison takes 27 and regeneration gives 5 at the turn; weakening lowers the attack to 4.
		Assert.Equal(180 - 27 + 5, u.HP);
		Assert.Equal(4, u.GetAttack());
	}

	[Fact]
	public void MissilesFlyAndLandOnTheirTarget()
	{
		Field.Lay("00000", "00000");
		Unit a = Battle.Add("Units/human/Unit_Crossbow_1", eParty.player, 0, 0), e = Battle.Add(Enemy, eParty.enemy, 3, 0);
		EngineLoop.Frames(20);
		GameObject arrow = Object.Instantiate(Resources.Load("Units/Arrow"), a.transform.position + Vector3.up, Quaternion.identity) as GameObject;
		(arrow.GetComponent(typeof(Missile)) as Missile).SetData(a, e, 10);
		float d = (arrow.transform.position - e.transform.position).magnitude;
		EngineLoop.RunFor(0.1f);
		// After 0.1 s the arrow is at least 5 closer but not yet there, and has done no damage.
		Assert.InRange((arrow.transform.position - e.transform.position).magnitude, 1, d - 5);
		Assert.Equal(180, e.HP);
		EngineLoop.RunFor(0.3f);
		// On landing it is destroyed and takes 10 HP.
		Assert.True(arrow == null);
		Assert.Equal(170, e.HP);
		GameObject rain = Object.Instantiate(Resources.Load("Scrolls/FireRain"), e.transform.position + Vector3.up * 20, Quaternion.identity) as GameObject;
		(rain.GetComponent(typeof(MissileVertical)) as MissileVertical).SetData(e.transform.position, 60);
		// The fire rain lands between 0.4 and 0.6 s; 60 less 10% armor is 54.
		EngineLoop.RunFor(0.4f);
		Assert.Equal(170, e.HP);
		EngineLoop.RunFor(0.2f);
		Assert.Equal(170 - 54, e.HP, 3);
		GameObject storm = Object.Instantiate(Resources.Load("Scrolls/Storm"), e.transform.position, Quaternion.identity) as GameObject;
		(storm.GetComponent(typeof(MissileDirect)) as MissileDirect).SetData(40);
		EngineLoop.Frame();
		// The storm hits on its first frame for 40 less 10% armor, 36, and is then gone.
		Assert.Equal(170 - 54 - 36, e.HP, 3);
		Assert.True(storm == null);
	}

	[Fact]
	public void SoldiersStrikeAfterTheirSwingAndTheFallenStayDown()
	{
		Field.Lay("0000", "0000");
		Unit a = Battle.Add(Militia, eParty.player, 1, 0), e = Battle.Add(Enemy, eParty.enemy, 2, 0);
		EngineLoop.Frames(20);
		a.StartCoroutine(a.Attack(e));
		EngineLoop.RunFor(0.3f);
		// No damage during the swing; after 1.3 s the hit is 3·8·0.9 = 21.6.
		Assert.Equal(180, e.HP);
		EngineLoop.RunFor(1);
		Assert.Equal(180 - 3 * 8 * 0.9f, e.HP, 3);
		int fallen = 0;
		foreach (AnimatedCharacter c in Object.FindObjectsOfType(typeof(AnimatedCharacter)))
			if (c.state == BodyState.dead)
				fallen++;
		// Exactly one body is down, and it stays down.
		Assert.Equal(1, fallen);
	}
}
