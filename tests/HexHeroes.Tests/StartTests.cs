/*
 * Checks the start-up flow: the start scene's wait and where it goes next, level loading with or
 * without the loading scene, and the main menu's version texts, language offer, update notice,
 * start, cloud and exit buttons and credits scroll. Each test drives the engine loop by frames or
 * by seconds and then checks scene names, texts and flags. Menu builds a MainMenu whose fields all
 * hold bare objects and runs one frame so its start-up code has run before any test uses it. The
 * platform flags the tests set are static, so Dispose clears them before the base cleanup.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Counts how often LoadingLevel.LoadLevel calls its completion callback; the arguments are ignored
/// and null is returned.
/// </summary>
public class LoadCounter : Boo.Lang.ICallable { public int calls; public object Call(object[] a) { calls++; return null; } }

public class StartTests : GameTest
{
	public override void Dispose() { Platform.steam = Platform.testVersionWithoutSaves = Platform.google = false; base.Dispose(); }

	static TextMesh Text() { return new GameObject().AddComponent<TextMesh>(); }

	static MainMenu Menu()
	{
		MainMenu m = new GameObject().AddComponent<MainMenu>();
		// The main screen and the language back button share one object here.
		m.mainScreen = m.langButtonBack = new GameObject();
		m.langButtonArea = Text().gameObject;
		m.versionText = Text();
		m.versionUnderscore = Text();
		m.versionInfo = Text();
		m.newLanguageChangeText = Text();
		m.newLanguageChangeScreen = new GameObject();
		m.newLanguageChangeScreen.SetActive(false);
		m.langButtonPrefab = new GameObject();
		// The prefab's click component targets the menu, so every language button cloned from it
		// calls back into the menu; the child TextMesh added next gives it a label.
		m.langButtonPrefab.AddComponent<MUI_click_CallFunction_String>().target = m.gameObject;
		Text().transform.parent = m.langButtonPrefab.transform;
		m.updateAvailableInfo = Text();
		m.updateAvailableInfo.gameObject.AddComponent<MUI_click_OpenUrl>();
		// One frame lets the menu's start-up code run before the caller asserts.
		EngineLoop.Frame();
		return m;
	}

	[Theory]
	[InlineData(false, false, "cloudsave mainmenu")]
	[InlineData(false, true, "mainmenu")]
	[InlineData(true, false, "")]
	public void StartWaitsThenGoesToTheMainMenuOrShowsTheSteamWindow(bool steam, bool noSaves, string scenes)
	{
		// Three cases: normally the start scene goes through cloudsave to mainmenu; with saves off
		// it skips cloudsave; with the steam flag it loads nothing, shows the not-initialized
		// window and leaves the frame rate at -1 instead of 60.
		Platform.steam = steam;
		Platform.testVersionWithoutSaves = noSaves;
		string seen = "";
		StartApplication s = null;
		EngineLoop.RegisterScene("start", () => {
			s = new GameObject().AddComponent<StartApplication>();
			s.loadingText = new GameObject();
			s.steamNotInitializedWindow = new GameObject();
			s.steamNotInitializedWindow.SetActive(false);
		});
		// Only the CloudSave_Scene added here can move on to mainmenu, so the first case also
		// checks that the cloud save scene hands over by itself.
		EngineLoop.RegisterScene("cloudsave", () => { seen += "cloudsave "; new GameObject().AddComponent<CloudSave_Scene>(); });
		EngineLoop.RegisterScene("mainmenu", () => seen += "mainmenu");
		Application.LoadLevel("start");
		EngineLoop.Frames(10);
		// Nothing may load in the first ten frames, so the start scene must wait; by twenty frames
		// the whole chain has run.
		Assert.Equal("", seen);
		EngineLoop.Frames(10);
		Assert.Equal(scenes, seen);
		Assert.Equal(steam ? -1 : 60, Application.targetFrameRate);
		Assert.Equal(steam, s.steamNotInitializedWindow.activeSelf);
	}

	[Fact]
	public void TheStartSceneHoldsTheGameConfigSoTheMenuListsTheServersLanguages()
	{
		// GameConfig.Init runs in the start scene, and the menu built later must still list the
		// server's languages, so the config has to outlive the scene changes.
		EngineLoop.RegisterScene("start", () => { new GameObject().AddComponent<StartApplication>().loadingText = new GameObject(); GameConfig.Init(); });
		EngineLoop.RegisterScene("cloudsave", () => new GameObject().AddComponent<CloudSave_Scene>());
		Application.LoadLevel("start");
		// At most 100 frames, so a start scene that never leaves ends the loop instead of hanging
		// the test.
		for (int i = 0; i < 100 && Application.loadedLevelName != "mainmenu"; i++)
			EngineLoop.Frame();
		Menu();
		Assert.NotNull(GameObject.Find("PL"));
	}

	[Fact]
	public void LevelLoadsAtOnceOrThroughTheLoadingScene()
	{
		var done = new LoadCounter();
		// Without the loading scene the level loads at once and the callback runs inside this
		// call.
		LoadingLevel.LoadLevel("base", false, done);
		Assert.Equal(1, done.calls);
		Material bar = null;
		EngineLoop.RegisterScene("loading", () => {
			LoadingLevel l = new GameObject().AddComponent<LoadingLevel>();
			l.progressBar = new GameObject();
			// The bar needs a material with a _ProgressPos property; the instance read through
			// renderer.material is kept for the check at the end.
			l.progressBar.AddComponent<MeshRenderer>().material = (Material)Resources.Load("FogMaterial");
			bar = l.progressBar.renderer.material;
		});
		LoadingLevel.LoadLevel("map_human", true, done);
		// After one frame the callback has not run yet; after the second the level is loaded, the
		// bar stands at 0.9 and the callback has run once more.
		EngineLoop.Frame();
		Assert.Equal(1, done.calls);
		EngineLoop.Frame();
		Assert.Equal("map_human", Application.loadedLevelName);
		Assert.Equal(0.9f, bar.GetFloat("_ProgressPos"));
		Assert.Equal(2, done.calls);
	}

	[Fact]
	public void MainMenuShowsVersionInfoLanguagesAndNotices()
	{
		Platform.google = true;
		// The saved choice is EN and the system language is German, so the menu offers a switch to
		// German.
		PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, "EN"); // chosen before German was on the list
		Application.systemLanguage = SystemLanguage.German;
		MainMenu m = Menu();
		Assert.Equal("Version 1.0", m.versionText.text);
		// The underscore must be at least as wide as the version text.
		Assert.True(m.versionUnderscore.renderer.bounds.size.x >= m.versionText.renderer.bounds.size.x);
		Assert.Equal("Hex Heroes 1.0\nKeys: arrows move the map, Esc goes back", m.versionInfo.text);
		EngineLoop.Frames(100); // the config download
		Assert.Equal("Version 1.1 is available: tap to update", m.updateAvailableInfo.text);
		// A tap release on the notice; it is cleared after one frame so later frames don't tap
		// again.
		MUI_Input.hitObjectUp = m.updateAvailableInfo.gameObject;
		EngineLoop.Frame();
		MUI_Input.hitObjectUp = null;
		Assert.Equal("https://example.com/hexheroes/android", Application.openedURL);
		Assert.Equal("Das Spiel auf Deutsch umstellen?", m.newLanguageChangeText.text);
	}

	[Theory]
	[InlineData(false, false, "Tutorial")]
	[InlineData(true, false, "map_human")]
	[InlineData(true, true, "base")]
	public void StartGameGoesByThePlayersProgress(bool tutorialDone, bool hasBase, string level)
	{
		// No tutorial gives the Tutorial level; tutorial done without a star on mission_101 gives
		// map_human; with that star it gives base.
		Player.SetTutorialFinished(tutorialDone);
		if (hasBase)
			MissionManager.AddStar("mission_101");
		Menu().gameObject.SendMessage("OnStartGame");
		// The menu fades out before loading, and 0.55 s covers the fade and the load.
		Assert.NotNull(Object.FindObjectOfType(typeof(FadeInOut)));
		EngineLoop.RunFor(0.55f);
		Assert.Equal(level, Application.loadedLevelName);
	}

	[Fact]
	public void CloudUnlessSavesAreOffAndExit()
	{
		Menu().gameObject.SendMessage("OnCloud");
		EngineLoop.RunFor(0.4f);
		Assert.Equal("cloudsave", Application.loadedLevelName);
		EngineLoop.Reset();
		// With saves off, OnCloud must load nothing, which is why the level name below is still
		// empty after Reset.
		Platform.testVersionWithoutSaves = true;
		MainMenu m = Menu();
		m.gameObject.SendMessage("OnCloud");
		// The music value set just before exit must be stored, since Reset reads the prefs back.
		MUI_data.SetFloat(eSlider.music, 0.5f);
		m.gameObject.SendMessage("OnExit");
		EngineLoop.RunFor(1f);
		Assert.True(Application.quitRequested);
		Assert.Equal("", Application.loadedLevelName);
		EngineLoop.Reset(); // prefs read again
		Assert.Equal(0.5f, MUI_data.GetFloat(eSlider.music));
	}

	[Fact]
	public void CreditsSizedByTheirTextScrollFromTheTop()
	{
		MainMenu m = Menu();
		m.creditsAnchor = m.creditsAnchorTop = new GameObject();
		m.creditsAnchor.AddComponent<MUI_Anchor>();
		m.creditsText = Text();
		m.creditsBkg = new GameObject();
		m.creditsBkg.AddComponent<MeshRenderer>();
		m.creditsScroller = new GameObject();
		m.creditsScroller.AddComponent<MUI_Scroll>();
		// The background grows with the text's line count.
		m.UpdateCreditsText();
		Assert.Equal(10.6f, m.creditsBkg.transform.localScale.y, 3); // 6 lines of 1.6 more
		Input.SetScrollWheel(-30);
		EngineLoop.Frame();
		Assert.Equal(16.6f, m.creditsScroller.transform.localPosition.y, 3); // its height, and 3, and 3
		// Rebuilding the credits sets the scroller back to the top.
		m.UpdateCreditsText();
		Assert.Equal(0f, m.creditsScroller.transform.localPosition.y);
	}
}
