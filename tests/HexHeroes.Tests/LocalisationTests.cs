/*
 * Checks the Trl translations: English with the key itself as fallback, German laid over English,
 * and a choice that survives a restart through PlayerPrefs. It also checks language files stored
 * under GameConfig.languageFilePrefix, the report from Test, and components that swap TextMesh
 * keys for text. ResetTrl clears Trl's statics, so the next call behaves like the first one after
 * a start.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LocalisationTests : GameTest
{

	[Fact]
	public void EnglishThenGermanOverEnglishAndTheChoiceIsKept()
	{
		Assert.Equal("Victory!", Trl.Get("tVictory"));
		Assert.True(Trl.Has("tCredits"));
		Assert.False(Trl.Has("tNoSuchKey"));
		// A missing key comes back unchanged, as the key itself.
		Assert.Equal("tNoSuchKey", Trl.Get("tNoSuchKey"));
		// GetFormat puts the argument into the text's placeholder. GetNoBreaks returns the credits
		// on one line.
		Assert.Equal("No target within 3 hexes", Trl.GetFormat("tNoTargetInRange", "3"));
		Assert.Equal("Hex Heroes  Design and code the Hex Heroes team  Thank you for playing!", Trl.GetNoBreaks("tCredits"));

		Trl.SetLanguage("DE");
		Assert.Equal("Sieg!", Trl.Get("tVictory"));
		Assert.Equal("Defeat the last enemies", Trl.Get("tMT_10")); // missing in DE: English
		EngineLoop.Reset(); // prefs read back from the file
		// After the reset Trl reads the stored choice again and comes back in German.
		ResetTrl();
		Assert.Equal("DE", Trl.GetCurrentLanguageCode());
		Assert.Equal("DE", Trl.GetLanguage());
		Assert.Equal("Sieg!", Trl.Get("tVictory"));
	}

	[Fact]
	public void ASwitchBetweenTwoOtherLanguagesStartsAgainFromEnglish()
	{
		// Polish comes only from this stored file, which has just one key.
		PlayerPrefs.SetString(GameConfig.languageFilePrefix + "PL", "tDefeat=Porażka!");
		Trl.SetLanguage("DE");
		Trl.SetLanguage("PL");
		Assert.Equal("Porażka!", Trl.Get("tDefeat"));
		// After the switch from DE to PL, a key missing in Polish falls back to English, not
		// German.
		Assert.Equal("Victory!", Trl.Get("tVictory"));
	}

	[Fact]
	public void AChangedSystemLanguageDropsTheStoredChoice()
	{
		// The stored system language differs from the current one. The first lookup therefore
		// drops the stored DE choice, writes EN and records the current system language.
		PlayerPrefs.SetString("LastSystemLanguageID", "PL");
		PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, "DE");
		Assert.Equal("Victory!", Trl.Get("tVictory"));
		Assert.Equal(Trl.GetSystemLanguageID(), PlayerPrefs.GetString("LastSystemLanguageID"));
		Assert.Equal("EN", PlayerPrefs.GetString(GameConfig.languagePlayerProfileKey));
	}

	[Fact]
	public void TestReportsExtraAndMissingKeysAndDuplicates()
	{
		// The stored German file has one extra key and tVictory twice.
		PlayerPrefs.SetString(GameConfig.languageFilePrefix + "DE", "tVictory=Sieg!\ntExtra=x\ntVictory=Sieg!!");
		// The report lists each extra key, the count of missing keys and each missing key with its
		// English text, and it names duplicates.
		Trl.Test("DE");
		string log = string.Join("\n", EngineLoop.log);
		Assert.Contains("1 extra keys:\ntExtra", log);
		Assert.Matches("DE - [0-9]+ missing keys:", log);
		Assert.Contains("\ntGoalHuman=Defeat all enemies\n", log);
		Assert.Contains("duplicate key: tVictory", log);

		EngineLoop.log.Clear();
		Trl.SetLanguage("DE"); // not asked: no report
		// The later tVictory wins, and outside Test no duplicate is reported.
		Assert.Equal("Sieg!!", Trl.Get("tVictory"));
		Assert.DoesNotContain(EngineLoop.log, l => l.Contains("duplicate"));
	}

	[Fact]
	public void ComponentsTranslateOnStartAndAfterASwitch()
	{
		var a = new GameObject("a");
		var la = (TextMesh)a.AddComponent(typeof(TextMesh));
		la.text = "tVictory";
		a.AddComponent(typeof(Localization));
		var b = new GameObject("b");
		var lb = (TextMesh)b.AddComponent(typeof(TextMesh));
		lb.text = "tNoTargetInRange";
		((TranslateFormat)b.AddComponent(typeof(TranslateFormat))).param = "4";
		// On their first frame, Localization and TranslateFormat replace the key in their
		// TextMesh; TranslateFormat also fills in its param.
		EngineLoop.Frame();
		Assert.Equal("Victory!", la.text);
		Assert.Equal("No target within 4 hexes", lb.text);

		Trl.SetLanguage("DE");
		// After a switch, each component translates again only when "Translate" is sent to it.
		a.SendMessage("Translate");
		b.SendMessage("Translate");
		Assert.Equal("Sieg!", la.text);
		Assert.Equal("Kein Ziel innerhalb von 4 Feldern", lb.text);
	}

	[Fact]
	public void MainMenuLanguageButtonsSwitchTheLanguage()
	{
		var menu = new GameObject("menu");
		var screen = new GameObject("languages");
		var area = new GameObject("area");
		area.AddComponent(typeof(MeshRenderer));
		area.transform.localScale = new Vector3(6, 6, 1);
		var prefab = new GameObject("button");
		prefab.transform.parent = screen.transform;
		var click = (MUI_click_CallFunction_String)prefab.AddComponent(typeof(MUI_click_CallFunction_String));
		click.target = menu;
		click.function = "SetLanguage";
		new GameObject("label").AddComponent(typeof(TextMesh)).transform.parent = prefab.transform;
		var title = new GameObject("title");
		var text = (TextMesh)title.AddComponent(typeof(TextMesh));
		text.text = "tVictory";
		title.AddComponent(typeof(Localization));
		// MainMenu builds one button per language from the prefab, under the prefab's parent, and
		// spreads them over the area's scale. It then moves the back button below them.
		var mm = (MainMenu)menu.AddComponent(typeof(MainMenu));
		mm.mainScreen = new GameObject("main");
		mm.langButtonArea = area;
		mm.langButtonPrefab = prefab;
		mm.langButtonBack = new GameObject("back");
		EngineLoop.Frame();

		// The implicit bool skips transforms Unity treats as destroyed, so only the two language
		// buttons are left.
		var buttons = screen.transform.Cast<Transform>().Where(t => t).ToArray();
		Assert.Equal(new[] { "EN", "DE" }, buttons.Select(b => b.name));
		Assert.Equal(0.75f, buttons[1].position.y, 3);
		Assert.Equal(-0.6f, mm.langButtonBack.transform.position.y, 3);
		Assert.Equal("Deutsch", ((TextMesh)buttons[1].GetChild(0).GetComponent(typeof(TextMesh))).text);
		// Each button is named for its language code, shows the language name on its label child,
		// and passes the code to SetLanguage.
		Assert.Equal("DE", ((MUI_click_CallFunction_String)buttons[1].GetComponent(typeof(MUI_click_CallFunction_String))).param);

		MUI_Input.hitObjectUp = buttons[1].gameObject; // released on Deutsch
		EngineLoop.Frame();
		MUI_Input.hitObjectUp = null;
		Assert.Equal("DE", Trl.GetLanguage());
		// The switch also translates the Localization title again.
		Assert.Equal("Sieg!", text.text);
	}
}
