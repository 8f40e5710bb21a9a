/*
 * Every test starts from the tutorial already under way: the constructor lays out the units and
 * marker points, starts the script and plays dialogues tDT_3 to tDT_5, moving the first unit
 * between them. Says waits for a line, checks it against its translation key, closes it and waits
 * for the script; Kill deals overwhelming damage and waits. One test plays on to victory, the
 * other loses at once.
 */
using UnityEngine;
using Xunit;

// The tutorial battle: four units of the player and nine enemies laid out, the script's five marker points.
public class TutorialTests : GameTest
{
	Unit[] u = new Unit[4], e = new Unit[9];

	public TutorialTests()
	{
		new Battle();
		MissionUI.Build();
		// Eighteen coordinate pairs: the first thirteen place the four player units and then the
		// nine enemies, and the last five, from index 26, place the points.
		int[] c = { 0, 0, 0, 2, 0, 3, 7, 0, 5, 0, 6, 0, 7, 1, 5, 2, 6, 2, 7, 2, 5, 5, 6, 5, 7, 5, 2, 0, 1, 5, 2, 5, 0, 0, 0, 2 };
		for (int i = 0; i < 13; i++)
			(i < 4 ? u : e)[i < 4 ? i : i - 4] = Battle.Add(i < 4 ? "Units/human/Unit_Militia_1" : "Resources/Units/Unit_Infantry_1_2", eParty.neutral, c[2 * i], c[2 * i + 1]);
		GameObject go = new GameObject("Tutorial");
		// Kept inactive until the Tutorial's fields are set, so its start-up code sees them.
		go.SetActive(false);
		Tutorial t = go.AddComponent<Tutorial>();
		t.unit = u;
		t.enemy = e;
		t.point = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			t.point[i] = new GameObject("Point").transform;
			t.point[i].position = Map.Cube2World(Battle.C(c[26 + 2 * i], c[27 + 2 * i]));
		}
		go.SetActive(true);
		EngineLoop.Frames(20);
		Mission.StartTurn();
		Says("tDT_3");
		// Units are added as neutral; the script hands them to the player.
		Assert.Equal(eParty.player, u[0].party);
		FightManager.selected = u[0];
		EngineLoop.RunFor(1);
		u[0].SetPos(Battle.C(1, 0));
		Says("tDT_4");
		Mission.StartTurn();
		Says("tDT_5");
	}

	/// <summary>
	/// The mission UI is static, so it is cleared before the base cleanup.
	/// </summary>
	public override void Dispose() { MissionUI.Clear(); base.Dispose(); }

	static void Says(string key)
	{
		// Three seconds for the line to appear; 1.5 s after closing lets the script go on.
		EngineLoop.RunFor(3);
		Assert.Equal(Trl.Get(key), MissionUI.dialogue.text.text);
		MissionUI.dialogue.Close();
		EngineLoop.RunFor(1.5f);
	}

	static void Kill(params Unit[] units)
	{
		foreach (Unit x in units) x.Hit(100000, null);
		EngineLoop.RunFor(3);
	}

	[Fact]
	public void TheScriptRunsToTheEndAndMarksTheTutorialFinished()
	{
		Kill(e[0]);
		Says("tDT_6");
		FightManager.selected = u[1];
		EngineLoop.RunFor(1);
		u[1].SetPos(Battle.C(2, 0));
		Says("tDT_7");
		u[0].SetPos(Battle.C(1, 5));
		u[2].SetPos(Battle.C(2, 5));
		Says("tDT_8");
		Kill(e[1], e[2]);
		Says("tDT_9");
		Kill(e[3], e[4], e[5]);
		Says("tDT_10");
		// The fourth unit joins the player only at this stage.
		Assert.Equal(eParty.player, u[3].party);
		Kill(e[6], e[7], e[8]);
		Assert.True(Player.IsTutorialFinished());
		Assert.Equal(Trl.Get("tEndTutorial"), MissionUI.victory.text.text);
	}

	[Fact]
	public void ALostTutorialStartsAgain()
	{
		// Losing a unit gives the defeat line and then reloads the Tutorial level.
		Kill(u[0]);
		Says("tTutorialDefeat");
		EngineLoop.RunFor(1);
		Assert.Equal("Tutorial", Application.loadedLevelName);
	}
}
