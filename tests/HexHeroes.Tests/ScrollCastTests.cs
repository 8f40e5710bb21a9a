/*
 * Plays scroll casting in a small battle. The window's count adds mission and player scrolls, a
 * heal with no wounded target in range reports that, and casting spends the mission scroll first.
 * A hero casts once per turn, and rage and fire rain are aimed by clicking hexes.
 */
using UnityEngine;
using Xunit;

public class ScrollCastTests : GameTest
{
	const string Hero = "Units/human/Unit_Hero1_1", Infantry = "Resources/Units/Unit_Infantry_1_2";

	static int Hexes() { return GameObject.FindGameObjectsWithTag("hexScroll").Length; }

	static UI_ScrollButton First(GameObject w) { return w.transform.GetChild(0).GetComponent<UI_ScrollButton>(); }

	static string Window() { return (Object.FindObjectOfType(typeof(UnitWindow)) as UnitWindow).text.text; }

	[Fact]
	public void AHeroCastsOnceATurnMissionScrollsFirst()
	{
		Battle b = new Battle();
		Upgrades.GetParam(21).SetVal(1);
		Battle.Add(Hero, eParty.player, 1, 1);
		Unit friend = Battle.Add(Hero, eParty.player, 2, 1);
		Unit enemy = Battle.Add(Infantry, eParty.enemy, 1, 3), enemyHero = Battle.Add(Hero, eParty.enemy, 2, 3);
		GameObject w = new GameObject("Scrolls"), t = new GameObject("Button");
		w.SetActive(false);
		w.AddComponent<UI_ScrollsWindow>().button = t;
		UI_ScrollButton sb = t.AddComponent<UI_ScrollButton>();
		sb.icon = t.AddComponent<MeshRenderer>();
		sb.count = t.AddComponent<TextMesh>();
		w.SetActive(true);
		EngineLoop.Frames(20);
		Mission.AddScroll(eScroll.healing_100, 1);
		Player.GetScrolls().AddScroll(eScroll.healing_100, 1);
		UI_ScrollsWindow.UpdateButtons();
		Assert.Equal("2", First(w).count.text);
		Battle.Click(Battle.C(1, 1));
		First(w).Click();
		// Every unit is at full HP, so the heal finds no target, and the message names range 4.
		Assert.EndsWith(Trl.GetFormat("tNoTargetInRange", "4"), Window());
		friend.HP -= 150;
		// Phase1 marks the target hex. Clicking the friend heals 100 of its 150 damage and spends
		// the mission's scroll, leaving the player's scroll.
		ScrollManager.Phase1((int)eScroll.healing_100);
		Assert.Equal(1, Hexes());
		Battle.Click(Battle.C(2, 1));
		Assert.Equal(friend.GetMaxHP() - 50, friend.HP);
		Assert.Equal(0, Mission.GetScrolls().GetScrollAmount(eScroll.healing_100));
		Assert.Equal(1, Player.GetScrolls().GetScrollAmount(eScroll.healing_100));
		Assert.Equal("1", First(w).count.text);
		ScrollManager.Phase1((int)eScroll.rage);
		Assert.EndsWith(Trl.Get("tCantCastInThisTurn"), Window());

		Mission.StartTurn();
		ScrollManager.Phase1((int)eScroll.rage);
		Assert.Equal(1, Hexes());
		// Clicking the caster's own hex cancels and clears the marks; the next rage cast on the
		// enemy moves it to the rage party.
		Battle.Click(Battle.C(1, 1));
		Assert.Equal(0, Hexes());
		ScrollManager.Phase1((int)eScroll.rage);
		Battle.Click(Battle.C(1, 3));
		Assert.Equal(eParty.rage, enemy.party);

		Mission.StartTurn();
		// hex2red is set to a hidden hex from the battle's field. The first click on (2,3) marks 7
		// hexes, the second confirms, and after 6 seconds both enemies have lost HP.
		ScrollManager.instance.hex2red = Battle.Hex(b.fm.gameObject, "hexScroll");
		ScrollManager.instance.hex2red.SetActive(false);
		ScrollManager.Phase1((int)eScroll.fireRain);
		Battle.Click(Battle.C(2, 3));
		Assert.Equal(7, Hexes());
		Battle.Click(Battle.C(2, 3));
		EngineLoop.RunFor(6);
		Assert.True(enemyHero.HP < enemyHero.GetMaxHP());
		Assert.True(enemy.HP < enemy.GetMaxHP());
	}
}
