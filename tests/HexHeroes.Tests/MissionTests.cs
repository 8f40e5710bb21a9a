/*
 * Drives mission scenes on game objects built by hand: logic nodes whose conditions and actions
 * change units, dialogs and other nodes; victory rewards; saving and reloading a mission; chests;
 * messages and the message box; the mission map; and the goal and exit texts. MissionUI assembles
 * the windows and nodes a scene would hold, so each test wires only what it checks. Every test
 * starts from a cleared player save, and Dispose resets the shared statics afterwards so they
 * don't carry into the next test.
 */
using UnityEngine;
using Xunit;
using static MissionUI;
using C = Condition.eCondition;
using A = Action.eAction;

// The mission's windows and logic nodes as a mission scene holds them.
public static class MissionUI
{
	/// <summary>
	/// Set by Build and read directly by the tests, through the static import, to inspect the
	/// dialog and victory windows.
	/// </summary>
	public static Dialogue dialogue;
	public static UI_Victory victory;

	public static void Build()
	{
		dialogue = new GameObject("Dialogue").AddComponent<Dialogue>();
		dialogue.text = dialogue.gameObject.AddComponent<TextMesh>();
		dialogue.gameObject.AddComponent<AudioSource>();
		// The victory object stays inactive while its fields are filled and is then activated, so
		// its components start with window and text already in place.
		GameObject v = new GameObject("Victory");
		v.SetActive(false);
		victory = v.AddComponent<UI_Victory>();
		victory.window = v;
		victory.text = v.AddComponent<TextMesh>();
		v.SetActive(true);
	}

	// the statics a scene's end would reset
	public static void Clear()
	{
		UI_Victory.shown = Tutorial.tutorial = false;
		Teleport.teleportedUnits = null;
	}

	public static MessageBox Box()
	{
		MessageBox m = new GameObject("Box").AddComponent<MessageBox>();
		m.text = m.gameObject.AddComponent<TextMesh>();
		// The close button reaches the box through the function name OnClickClose, the way a scene
		// button does; buttonYes gets no handler, and the tests only read whether it is active.
		m.gameObject.AddComponent<MUI_Text>().lineLength = 50;
		m.buttonClose = new GameObject("Close");
		MUI_click_CallFunction_String close = m.buttonClose.AddComponent<MUI_click_CallFunction_String>();
		close.target = m.gameObject;
		close.function = "OnClickClose";
		m.buttonYes = new GameObject("Yes");
		return m;
	}

	/// <summary>
	/// Parents the node to Mission.instance, so a Mission must exist before this is called; the
	/// empty arrays let AddCondition and AddAction append to them.
	/// </summary>
	public static MissionLogic Node(bool active)
	{
		MissionLogic n = new GameObject("Node").AddComponent<MissionLogic>();
		n.transform.parent = Mission.instance.transform;
		n.isActive = active;
		n.conditions = new Condition[0];
		n.actions = new Action[0];
		return n;
	}

	/// <summary>
	/// Grows the node through its own AddCondition and fills in the last element; If and Do return
	/// the new entry so callers can set extra fields such as go and range.
	/// </summary>
	public static Condition If(MissionLogic n, C c, int param)
	{
		n.AddCondition();
		Condition x = n.conditions[n.conditions.Length - 1];
		x.condition = c;
		x.param = param;
		return x;
	}

	public static Action Do(MissionLogic n, A a, int id, string str = null)
	{
		n.AddAction();
		Action x = n.actions[n.actions.Length - 1];
		x.action = a;
		x.id = id;
		x.str = str;
		return x;
	}
}

public class MissionTests : GameTest
{
	/// <summary>
	/// Resource path of the infantry prefab used for every unit placed in these tests.
	/// </summary>
	const string Infantry = "Resources/Units/Unit_Infantry_1_2";

	public MissionTests() { Player.ClearSave(true); }

	public override void Dispose() { Clear(); base.Dispose(); }

	[Fact]
	public void NodesActOnUnitsDialogsAndNodesOnceAllTheirConditionsHold()
	{
		new Battle();
		Build();
		// Two player units, one enemy and one neutral; missionID follows array order, so ID 1 is
		// u[0], 2 is u[1], 3 is u[2] and 4 is u[3].
		Unit[] u = { Battle.Add(Infantry, eParty.player, 1, 1), Battle.Add(Infantry, eParty.player, 2, 1), Battle.Add(Infantry, eParty.enemy, 5, 0), Battle.Add(Infantry, eParty.neutral, 6, 5) };
		for (int i = 0; i < 4; i++) u[i].missionID = i + 1;
		MissionLogic a = Node(false), b = Node(false), c = Node(true);
		// Node a starts inactive and needs unit 1 within range 1 of u[1] plus an hp_below 2
		// condition with range 1000. Its actions heal unit 2, remove unit 3, turn neutrals to the
		// player, activate b and show a voiced dialog.
		Condition at = If(a, C.unitID_at_object_range, 1);
		at.go = u[1].gameObject;
		at.range = 1;
		If(a, C.hp_below, 2).range = 1000;
		Do(a, A.healUnit, 2);
		Do(a, A.removeUnit, 3);
		Do(a, A.changeNeutralToPlayer, 0);
		Do(a, A.activateNode, 0).go = b.gameObject;
		Do(a, A.showDialogVO, 0, "tDT_3").clip = Resources.Load("MUSIC/drum1") as AudioClip;
		// RemoveCondition and RemoveAction take the entry to drop from removeNum, which is set
		// just before each call.
		If(b, C.stepEqual, 9);
		If(b, C.unitID_destroyed, 3);
		b.removeNum = 1;
		b.RemoveCondition();
		If(b, C.enemyPartyDestroyed, 0);
		If(b, C.turnEqual, 3);
		Do(b, A.setUnitNeutral, 4);
		// The setUnitNeutral 4 action is dropped, so u[3], which a hands to the player, stays the
		// player's below; the replacement targets unit 1, which is u[0].
		b.removeNum = 1;
		b.RemoveAction();
		Do(b, A.setUnitNeutral, 1);
		Do(b, A.setStep, 5, "5");
		Do(b, A.deactivateNode, 0).go = c.gameObject;
		Do(b, A.showDialog, 0, "tDT_4");
		// Node c is active from the start but refers to unit 98, dialog tNoSuchDialog and unit 99,
		// none of which exist; the 20 frames let it run so that each failed lookup lands in the
		// log. b switches it off later.
		If(c, C.hp_below, 98);
		Do(c, A.showDialog, 0, "tNoSuchDialog");
		Do(c, A.removeUnit, 99);
		EngineLoop.Frames(20);
		Assert.Contains("brak unita o ID:98", EngineLoop.log);
		Assert.Contains("brak dialogu: tNoSuchDialog", EngineLoop.log);
		Assert.Contains("brak unita o id: 99", EngineLoop.log);
		// u[1] is dropped to 50 HP so that a's heal of unit 2 shows; ActiveNode switches a on, and
		// StartTurn then runs its actions.
		u[1].HP = 50;
		a.ActiveNode();
		Mission.StartTurn();
		Assert.Equal(u[1].GetMaxHP(), u[1].HP);
		Assert.Equal(Trl.Get("tDT_3"), dialogue.text.text);
		Assert.True(dialogue.audio.isPlaying);
		// A removed unit is destroyed only at the end of the frame, so u[2] is checked after
		// EngineLoop.Frame.
		EngineLoop.Frame();
		Assert.True(u[2] == null);
		// b holds turnEqual 3, which is met only at the third StartTurn in this test, so after
		// this one b is active but has not acted.
		Mission.StartTurn();
		Assert.True(b.isActive);
		Mission.StartTurn();
		Assert.Equal(eParty.neutral, u[0].party);
		Assert.Equal(eParty.player, u[3].party);
		Assert.Equal(5, Mission.step);
		// After acting, b is no longer active, and its deactivateNode action has switched c off
		// too.
		Assert.False(b.isActive || c.isActive);
		// Closing the first dialog brings up b's tDT_4, the one shown after it.
		dialogue.Close();
		Assert.Equal(Trl.Get("tDT_4"), dialogue.text.text);
	}

	[Fact]
	public void VictoryGivesTheMissionsStarGoldAndScrolls()
	{
		// This scene needs only a Mission object and no Battle. A mission save is stored under
		// SaveLoadManager.key so the test can check that victory deletes it.
		new GameObject("Mission").AddComponent<Mission>();
		Build();
		Player.SetCurrentMission("mission_101");
		PlayerPrefs.SetString(SaveLoadManager.key, "mission_101#");
		Mission.AddGold(50);
		Mission.AddScroll(eScroll.fireRain, 2);
		int gold = Player.GetGold();
		// The victory waits behind the dialogs. tDT_3 is shown and then tDT_4, and the victory
		// window opens only once the last dialog is closed.
		Dialogue.ShowVictory("tDT_3");
		Dialogue.Show("tDT_4");
		dialogue.Close();
		Assert.Equal(Trl.Get("tDT_4"), dialogue.text.text);
		Assert.False(UI_Victory.shown);
		dialogue.Close();
		Assert.False(Dialogue.IsOpen());
		Assert.True(victory.window.activeSelf);
		// The victory gives one star to the current mission and moves the mission's 50 gold and 2
		// fireRain scrolls to the player. It also saves the game and removes the mission save.
		Assert.Equal(1, MissionManager.GetStars("mission_101"));
		Assert.Equal(gold + 50, Player.GetGold());
		Assert.Equal(2, Player.GetScrolls().GetScrollAmount(eScroll.fireRain));
		Assert.True(Player.HaveGameSave());
		Assert.False(PlayerPrefs.HasKey(SaveLoadManager.key));
		// shown is cleared so that Defeat can open the window again; Continue loads the base scene
		// after a frame.
		UI_Victory.shown = false;
		UI_Victory.Defeat("tEndTutorial");
		Assert.Equal(Trl.Get("tEndTutorial"), victory.text.text);
		victory.Continue();
		EngineLoop.Frame();
		Assert.Equal(Player.GetBaseSceneName(), Application.loadedLevelName);
	}

	/// <summary>
	/// Both fields are refilled by each SaveScene call, so after the reload they hold the new
	/// scene's objects.
	/// </summary>
	MissionLogic[] n;
	Chest[] placed = new Chest[17];

	/// <summary>
	/// Builds the same scene before the save and after the reload: mission_101, a Battle, a
	/// SaveLoadManager and two active nodes held on turn 99. It also lays 17 chests in rows of 8 on
	/// every other row, since i / 8 * 2 gives rows 0, 2 and 4. It returns a player unit at (1,1)
	/// and an enemy at (5,5).
	/// </summary>
	Unit[] SaveScene()
	{
		Player.currentMission = "mission_101";
		new Battle();
		new GameObject("Save").AddComponent<SaveLoadManager>();
		n = new MissionLogic[] { Node(true), Node(true) };
		foreach (MissionLogic x in n) If(x, C.turnEqual, 99);
		for (int i = 0; i < placed.Length; i++)
		{
			placed[i] = new GameObject("Chest").AddComponent<Chest>();
			placed[i].transform.position = Map.Cube2World(Battle.C(i % 8, i / 8 * 2));
		}
		return new Unit[] { Battle.Add(Infantry, eParty.player, 1, 1), Battle.Add(Infantry, eParty.enemy, 5, 5) };
	}

	[Fact]
	public void TheMissionSaveBringsTheMissionBack()
	{
		Unit[] u = SaveScene();
		EngineLoop.Frames(20);
		Mission.turn = 3;
		Mission.step = 2;
		Mission.gold = 40;
		Mission.AddScroll(eScroll.rage, 2);
		n[0].isActive = false;
		// Every chest is removed before the save; after the reload the chest save string matches,
		// and the freshly placed chests are destroyed to match it.
		foreach (Chest c in placed) Chest.Remove(c);
		// After the reload, GetTeleportedUnitsCount(5) must read 1 from the state loaded here.
		Teleport.LoadFromString("1@5@");
		u[0].HP = 33;
		u[0].SetParty(eParty.friend);
		u[0].SetPos(Battle.C(4, 0));
		u[0].AddScroll((int)eScroll.shield_50);
		// The enemy is saved with 0 HP, so the reloaded scene has no enemy units and GetUnits
		// returns null for that party.
		u[1].HP = 0;
		string chests = Chest.GetSaveString();
		SaveLoadManager.SaveMission();
		// Reset drops the scene and SaveScene builds it fresh, so every value asserted below can
		// only come from the saved mission.
		EngineLoop.Reset();
		SaveScene();
		EngineLoop.Frames(20);
		// Expected fields: turn 3, step 2, gold 40, the rage scroll as id;2;, then 0 for the node
		// switched off and 1 for the one still active.
		Assert.Equal("3@2@40@" + (int)eScroll.rage + ";2;@0@1@", Mission.GetSaveString());
		Assert.Equal(chests, Chest.GetSaveString());
		foreach (Chest c in placed) Assert.True(c == null);
		Assert.Equal(1, Teleport.GetTeleportedUnitsCount(5));
		Assert.Null(UnitManager.GetUnits(eParty.enemy));
		Unit f = UnitManager.GetUnits(eParty.friend)[0];
		Assert.Equal(33, f.HP);
		Assert.Equal(Battle.C(4, 0), f.GetPos());
		Assert.True(f.HasScroll(eScroll.shield_50));
	}

	[Fact]
	public void OnlyAHeroOpensAChest()
	{
		new Battle();
		Build();
		MessageBox box = Box();
		Chest c = new GameObject("Chest").AddComponent<Chest>();
		c.scroll = eScroll.fireRain;
		c.scrollCount = 2;
		c.goldMin = c.goldMax = 10;
		c.playDialog = "tDT_5";
		// The frames after placing let the chest start before it is checked at (10,0,10).
		Vector3 p = c.transform.position = new Vector3(10, 0, 10);
		EngineLoop.Frames(3);
		// A check 4 units off the chest with false only shows the hero info; the check at the
		// chest with true opens it.
		Chest.Check(p + Vector3.right * 4, false);
		Assert.Equal(Trl.Get("tChestHeroInfo"), box.text.text);
		Chest.Check(p, true);
		// goldMin and goldMax are both 10, so exactly 10 gold is given. The gold and the 2 scrolls
		// go to the mission, not to the player.
		Assert.Equal(Trl.Get("tChestOpened") + "\n2x " + Trl.Get("tScroll_7") + "\n" + Trl.Get("tChestCoins") + " 10", box.text.text);
		Assert.Equal(2, Mission.GetScrolls().GetScrollAmount(eScroll.fireRain));
		Assert.Equal(10, Mission.gold);
		// The chest stays while the box is open. Closing the box removes the chest within two
		// frames and plays its dialog, and the save string records one opened chest by its reduced
		// position.
		EngineLoop.Frames(3);
		Assert.True(c != null);
		box.buttonClose.GetComponent<MUI_click_CallFunction_String>().Click();
		Assert.False(MessageBox.IsVisible());
		EngineLoop.Frames(2);
		Assert.True(c == null);
		Assert.Equal(Trl.Get("tDT_5"), dialogue.text.text);
		Assert.Equal("1@" + Chest.ReducePos(p) + "@", Chest.GetSaveString());
	}

	/// <summary>
	/// Records the first argument the box's callback receives, so the answer can be read back.
	/// </summary>
	class Answer : Boo.Lang.ICallable
	{
		public object given;
		public object Call(object[] args) { given = args[0]; return null; }
	}

	[Fact]
	public void MessagesHideInTimeAndTheBoxAnswers()
	{
		GameObject go = new GameObject("Message");
		go.SetActive(false);
		Message m = go.AddComponent<Message>();
		m.text = new GameObject("Text").AddComponent<TextMesh>();
		m.bkg = new GameObject("Bkg");
		m.bkg.AddComponent<MeshRenderer>();
		m.bkg.AddComponent<MUI_Frame>();
		go.SetActive(true);
		// A message shown for 1 second is visible after a frame and hidden after 1.1 seconds.
		Message.Show("tMT_4", 1);
		EngineLoop.Frame();
		Assert.True(Message.IsVisible());
		EngineLoop.RunFor(1.1f);
		Assert.False(Message.IsVisible());
		MessageBox box = Box();
		Answer a = new Answer();
		// This call hides the close button; No passes false to the callback and closes the box,
		// while a plain Show brings close back and hides yes.
		MessageBox.Show("?", true, false, a);
		Assert.False(box.buttonClose.activeSelf);
		box.OnClickNo();
		Assert.Equal(false, a.given);
		Assert.False(MessageBox.IsVisible());
		MessageBox.Show("!");
		Assert.True(box.buttonClose.activeSelf && !box.buttonYes.activeSelf);
	}

	/// <summary>
	/// The button is built inactive so that MissionButton starts with its id, renderer and text
	/// child in place; buttons sit 10 apart on x at height 5.
	/// </summary>
	static MissionButton Button(GameObject map, string id, float x)
	{
		GameObject go = new GameObject(id);
		go.SetActive(false);
		go.transform.parent = map.transform;
		go.transform.localPosition = new Vector3(x, 5, 0);
		go.AddComponent<MeshRenderer>();
		new GameObject("Text").AddComponent<TextMesh>().transform.parent = go.transform;
		MissionButton b = go.AddComponent<MissionButton>();
		b.id = id;
		go.SetActive(true);
		return b;
	}

	[Fact]
	public void TheMapShowsPlayableMissionsAndStartsOne()
	{
		// One star on mission_101 marks it as played and makes mission_102 the next to play;
		// mission_103 is neither, so its button is destroyed.
		MissionManager.AddStar("mission_101");
		UI_Missions ui = new GameObject("Missions").AddComponent<UI_Missions>();
		ui.description = new GameObject("Description");
		ui.description.SetActive(false);
		ui.title = new GameObject("Title").AddComponent<TextMesh>();
		ui.text = new GameObject("Text").AddComponent<TextMesh>();
		GameObject map = new GameObject("Map");
		map.transform.parent = ui.transform;
		map.AddComponent<ZoomMap>();
		MissionButton played = Button(map, "mission_101", 0), next = Button(map, "mission_102", 10), locked = Button(map, "mission_103", 20);
		EngineLoop.Frames(3);
		Assert.True(locked == null);
		Assert.StartsWith("UI_mission_marker_1", played.renderer.material.name);
		Assert.StartsWith("UI_mission_marker_0", next.renderer.material.name);
		// The next mission's button sits at (10,5,0), and the map is shifted by the negative of
		// that position, which puts the button at the map's origin.
		Assert.Equal(new Vector3(-10, -5, 0), map.transform.localPosition);
		// The next mission's marker keeps changing scale across frames.
		Vector3 s = next.transform.localScale;
		EngineLoop.Frames(5);
		Assert.NotEqual(s, next.transform.localScale);
		next.Click();
		Assert.True(ui.description.activeSelf);
		Assert.Equal(Trl.Get("tmission_102"), ui.title.text);
		Assert.Equal(Trl.Get("tmission_102_Goal"), ui.text.text);
		// StartMission sets the current mission and, after a frame, loads the scene of the same
		// name.
		ui.StartMission();
		EngineLoop.Frame();
		Assert.Equal("mission_102", Player.currentMission);
		Assert.Equal("mission_102", Application.loadedLevelName);
	}

	[Fact]
	public void GoalAndExitTextsFollowTheMission()
	{
		// Both components sit on one object that is only activated after currentMission is set;
		// toggling it off and on makes them read the tutorial mission afterwards.
		GameObject go = new GameObject("Goal");
		go.SetActive(false);
		UI_Goal goal = go.AddComponent<UI_Goal>();
		goal.text = go.AddComponent<TextMesh>();
		UI_ExitMissionConfirm exit = go.AddComponent<UI_ExitMissionConfirm>();
		exit.text = new GameObject("Exit").AddComponent<TextMesh>();
		exit.text.gameObject.AddComponent<MUI_Text>();
		Player.currentMission = "mission_104";
		go.SetActive(true);
		Assert.Equal(Trl.Get("tGoalHuman"), goal.text.text);
		Assert.Equal("Leave the mission? Progress\nwill be lost.", exit.text.text); // broken at 30 characters
		go.SetActive(false);
		Player.currentMission = "Tutorial";
		go.SetActive(true);
		Assert.Equal(Trl.Get("tExitTutorialWarning"), exit.text.text);
	}
}
