/*
 * Checks the player profile's round trip. A save made from the menu keeps gold, gems, race,
 * tutorial flag, stars, upgrades, scrolls and team colors across a restart, and clearing it
 * empties them. Also covers the cloud save's export, comparison, preview and import; the race
 * button and the scene the exit button loads; and the color config window. Restart resets the
 * engine and loads a fresh profile from what was stored.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
	static void Restart()
	{
		EngineLoop.Reset();
		FreshProfile();
	}

	static MenuWindow NewMenu()
	{
		MenuWindow menu = new GameObject("Menu").AddComponent<MenuWindow>();
		menu.textMessage = new GameObject("Text").AddComponent<TextMesh>();
		return menu;
	}

	[Fact]
	public void SaveSurvivesRestartAndClearSaveEmptiesIt()
	{
		string saved = Trl.Get("tGameSavedInfo");
		Player.AddGold(120);
		Player.AddGems(7);
		Player.SetCurrentRace(eRace.dwarf);
		Player.SetTutorialFinished(true);
		MissionManager.AddStar("mission_201");
		MissionManager.AddStar("mission_201");
		Upgrades.GetParam((int)eUpgrade.dwarf_TeamSize).SetVal(3);
		Upgrades.GetParam((int)eUpgrade.dwarf_Rifle).SetUnitsCount(2);
		Player.GetScrolls().AddScroll(eScroll.fireRain, 4);
		TeamColorManager.ChangeColor((int)eRace.dwarf, Color.red, Color.green, Color.blue, 5);
		// The changes stay in memory until the menu's Save, so there is no game save yet.
		Assert.False(Player.HaveGameSave());

		MenuWindow menu = NewMenu();
		menu.Save();
		Assert.Equal(saved, menu.textMessage.text);
		Assert.NotEqual("tGameSavedInfo", saved);

		Restart();
		Assert.True(Player.HaveGameSave());
		Assert.Equal(120, Player.GetGold());
		Assert.Equal(7, Player.GetGems());
		Assert.Equal("dwarf", Player.GetCurrentRacePrefix());
		Assert.True(Player.IsTutorialFinished());
		Assert.Equal(2, MissionManager.GetStars("mission_201"));
		// The team-size upgrade set to 3 comes back as a team size of 7.
		Assert.Equal(7, Player.GetTeamSize());
		Assert.Equal(2, Upgrades.GetParam((int)eUpgrade.dwarf_Rifle).GetUnitsCount());
		Assert.Equal(4, Player.GetScrolls().GetScrollAmount(eScroll.fireRain));
		FlagSetup f = TeamColorManager.GetColors((int)eRace.dwarf);
		Assert.Equal(Color.green, f.color2);
		Assert.Equal(5, f.textureNum);

		menu = NewMenu();
		menu.ClearSave();
		Assert.Equal(Trl.Get("tSaveDeletedInfo"), menu.textMessage.text);
		Assert.False(Player.HaveGameSave());
		// ClearSave empties the profile in memory at once, and nothing comes back after a restart.
		Assert.Equal(0, MissionManager.GetStars("mission_201"));
		Restart();
		Assert.False(Player.HaveGameSave());
		Assert.Equal(0, Player.GetGold());
		Assert.False(Player.IsTutorialFinished());
	}

	[Fact]
	public void CloudExportImportCompareAndPreview()
	{
		CloudSave_Game cloud = new CloudSave_Game();
		Player.AddGold(50);
		MissionManager.AddStar("mission_0");
		// older holds 50 gold and one star; newer adds 3 gems to it.
		string older = cloud.ExportGameSave();
		Player.AddGems(3);
		string newer = cloud.ExportGameSave();

		// The first argument is the local save. A trailing space doesn't count, an empty or blank
		// save is older than any real one, and two empty ones are the same.
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.Same, cloud.CompareSave(newer, newer + " "));
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.NewerRemote, cloud.CompareSave(older, newer));
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.NewerLocal, cloud.CompareSave(newer, older));
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.NewerRemote, cloud.CompareSave("", older));
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.NewerLocal, cloud.CompareSave(older, " "));
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.Same, cloud.CompareSave("", " "));

		// The preview gives stars, gold and gems on three lines, in the same order as the labels.
		Assert.Equal("1\n50\n3", cloud.GetSavePreview(newer));
		Assert.Equal(Trl.Get("tStars") + "\n" + Trl.Get("tGold") + "\n" + Trl.Get("tGems"), cloud.GetSavePreviewLabels());

		// Deleting the local save empties gold and stars; importing older restores them, makes a
		// game save and exports back to the same text.
		cloud.DeleteLocalSaveOnRegister();
		Assert.Equal(0, Player.GetGold());
		Assert.Equal(0, MissionManager.GetAllStars());
		cloud.ImportGameSave(older);
		Assert.Equal(50, Player.GetGold());
		Assert.Equal(1, MissionManager.GetStars("mission_0"));
		Assert.True(Player.HaveGameSave());
		Assert.Equal(older, cloud.ExportGameSave());

		Assert.True(CloudSave_Game.IsCloudEnabled());
		// The flag switches cloud saving off and is reset so the tests that follow see it on.
		Platform.testVersionWithoutSaves = true;
		Assert.False(CloudSave_Game.IsCloudEnabled());
		Platform.testVersionWithoutSaves = false;
	}

	// the mission's exit button, clicked
	static string ExitScene(bool fromMap)
	{
		// The first frame lets the components start; hitObjectUp set for the second frame acts as
		// the click, and the name of the loaded scene is returned.
		GameObject go = new GameObject("Exit");
		go.AddComponent<MUI_click_LoadLevel>();
		go.AddComponent<SetupExitScene>().fromMap = fromMap;
		EngineLoop.Frame();
		MUI_Input.hitObjectUp = go;
		EngineLoop.Frame();
		MUI_Input.hitObjectUp = null;
		return Application.loadedLevelName;
	}

	[Fact]
	public void SetRaceBaseScenesAndTheExitButton()
	{
		SetRace button = new GameObject("Dwarves").AddComponent<SetRace>();
		button.race = eRace.dwarf;
		button.Click();
		Assert.Equal((int)eRace.dwarf, Player.currentRace);
		Assert.Equal("dwarf", Player.GetCurrentRacePrefix());

		// With no star on mission_201 the dwarves have no base, so exit leads to the main menu
		// from the map and to the human map otherwise. One star gives them a base, and both exits
		// then lead to it.
		Assert.False(Player.HasBaseForCurrentRace());
		Assert.Equal(LoadingLevel.levelMainMenu, ExitScene(true));
		Assert.Equal(LoadingLevel.levelHumanMap, ExitScene(false));

		MissionManager.AddStar("mission_201");
		Assert.True(Player.HasBaseForCurrentRace());
		Assert.Equal(LoadingLevel.levelBase, ExitScene(true));
		Assert.Equal(LoadingLevel.levelBase, ExitScene(false));
	}

	static Renderer NewRenderer(string name)
	{
		return new GameObject(name).AddComponent<MeshRenderer>();
	}

	static Team NewTeam(eTeam t)
	{
		Team team = NewRenderer("Unit").gameObject.AddComponent<Team>();
		team.team = t;
		return team;
	}

	[Fact]
	public void ColorConfigShowsPicksAndAcceptsTeamColors()
	{
		Player.SetCurrentRace(eRace.elf);
		// Only the top row holds colors: red, green, blue and white. The slider values below pick
		// a column, 0 giving red and 0.5 giving blue.
		Texture2D palette = new Texture2D(4, 2);
		Color[] cols = { Color.red, Color.green, Color.blue, Color.white };
		for (int x = 0; x < 4; x++) palette.SetPixel(x, 1, cols[x]);
		Team mine = NewTeam(eTeam.elfPlayer);
		Team enemy = NewTeam(eTeam.elfEmpire);

		GameObject go = new GameObject("ColorConfig");
		go.SetActive(false);
		UI_ColorConfig ui = go.AddComponent<UI_ColorConfig>();
		ui.colorTexture = palette;
		ui.textureButton = NewRenderer("FlagButton").gameObject;
		MUI_click_CallFunction_Int choose = ui.textureButton.AddComponent<MUI_click_CallFunction_Int>();
		choose.target = go;
		choose.function = "ChooseTexture";
		ui.flag = NewRenderer("Flag");
		go.SetActive(true);

		FlagSetup elf = TeamColorManager.GetColors((int)eRace.elf);
		Assert.Equal(elf.color1, ui.flag.material.GetColor("_Color1"));
		Assert.Equal(TeamColorManager.GetTexture(elf.textureNum), ui.flag.material.GetTexture("_MainTex"));
		Assert.Equal(0.25f, MUI_data.GetFloat(eSlider.config_color1));
		// The window creates one flag button child per texture.
		Assert.Equal(TeamColorManager.GetMaxTextureNum(), go.transform.childCount);
		for (int i = 0; i < TeamColorManager.GetMaxTextureNum(); i++) Assert.NotNull(TeamColorManager.GetTexture(i));
		EngineLoop.Frame();
		Assert.Equal(elf.color1, mine.renderer.material.GetColor("_Color1"));

		MUI_data.SetFloat(eSlider.config_color1, 0f);
		MUI_data.SetFloat(eSlider.config_color3, 0.5f);
		MUI_Input.hitObjectUp = go.transform.GetChild(6).gameObject; // the seventh flag button
		EngineLoop.Frame();
		MUI_Input.hitObjectUp = null;
		EngineLoop.Frame();
		// The preview changes after a frame. Accept stores the colors and texture 6 for the elves,
		// saves the game and recolors only the elf player's team.
		Assert.Equal(Color.red, ui.flag.material.GetColor("_Color1"));
		Assert.Equal(TeamColorManager.GetTexture(6), ui.flag.material.GetTexture("_MainTex"));

		ui.Accept();
		elf = TeamColorManager.GetColors((int)eRace.elf);
		Assert.Equal(Color.red, elf.color1);
		Assert.Equal(Color.blue, elf.color3);
		Assert.Equal(6, elf.textureNum);
		Assert.True(Player.HaveGameSave());
		Assert.Equal(Color.red, mine.renderer.material.GetColor("_Color1"));
		Assert.NotEqual(Color.red, enemy.renderer.material.GetColor("_Color1"));
	}
}
