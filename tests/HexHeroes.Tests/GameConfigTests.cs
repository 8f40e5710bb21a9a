/*
 * Checks the remote configuration that GameConfig downloads. Download runs frames until the
 * attempt reports finished, stopping after 500, then runs twenty more so follow-up work can end.
 * The tests read keys, the offer list, a newer application version and languages listed by the
 * server. They also cover the new-language notice, which depends on the stored profile language
 * and Application.systemLanguage.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameConfigTests : GameTest
{

	static void Download()
	{
		// The 500-frame cap ends the wait even if the attempt never reports finished.
		for (int i = 0; i < 500 && !GameConfig.IsConfigDownloadAttemptFinished(); i++)
			EngineLoop.Frame();
		EngineLoop.Frames(20);
	}

	[Fact]
	public void ConfigComesFromTheServerFolder()
	{
		// Before any frame has run, no download attempt has finished.
		Assert.False(GameConfig.IsConfigDownloadAttemptFinished());
		Download();
		Assert.True(GameConfig.IsCurrentConfigDownloadConnectionSucceeded());
		Assert.Equal("https://example.com/hexheroes/android", GameConfig.GetConfigValue("UpdatesLink_Google"));
		// An unknown key gives an empty string.
		Assert.Equal("", GameConfig.GetConfigValue("NoSuchKey"));
		var offers = GameConfig.GetConfigKeysAndValuesStartingWith("OfferWall_");
		// array1 holds the keys and array2 their values at the same index, so the OfferWall_ID
		// value is found by its index.
		Assert.Equal(new[] { "OfferWall_ID", "OfferWall_Name_EN" }, offers.array1.Take(2));
		Assert.Equal(new[] { "castles", "dragons" }, offers.array1.Select((k, i) => k == "OfferWall_ID" ? offers.array2[i] : null).Where(v => v != null));
		Assert.Equal("1.1", GameConfig.GetNewerApplicationVersionAvailable());
		GameConfig.instance.applicationVersion = "1.10"; // numbers, not letters
		// The server offers "1.1". Against an application version of "1.10", nothing is newer, so
		// the result is empty.
		Assert.Equal("", GameConfig.GetNewerApplicationVersionAvailable());
	}

	[Fact]
	public void AServerThatDoesNotAnswer()
	{
		// Init starts a fresh GameConfig, and the server is then pointed at a path that does not
		// exist.
		GameConfig.Init();
		GameConfig.instance.serverUrl = "file://NoConfigServer";
		Download();
		Assert.True(GameConfig.IsConfigDownloadAttemptFinished());
		Assert.False(GameConfig.IsCurrentConfigDownloadConnectionSucceeded());
		Assert.Equal("", GameConfig.GetNewerApplicationVersionAvailable());
		// Without a server only the two built-in languages, EN and DE, are listed.
		Assert.Equal(2, GameConfig.GetLocalizationsInfo().Length);
	}

	[Fact]
	public void ALanguageFromTheServerIsDownloadedWhenChosen()
	{
		Assert.Equal(new[] { "EN", "DE" }, GameConfig.GetLocalizationsInfo().Select(l => l.languageCode));
		Download();
		Assert.Equal("Polski", GameConfig.GetLocalizationsInfo()[2].name);
		// Polski is listed after the download, but its text arrives only once the language is
		// chosen.
		Assert.False(GameConfig.HaveLanguageData("PL"));

		Trl.SetLanguage("PL"); // as MainMenu.SetLanguage does
		GameConfig.instance.CheckUpdateChangedLanguage("PL");
		EngineLoop.Frames(20);
		Assert.True(GameConfig.HaveLanguageData("PL"));
		Assert.Equal("PL", Trl.GetLanguage());
		Assert.Equal("Zwycięstwo!", Trl.Get("tVictory"));
		Assert.Contains("\ntVictory=Sieg!\n", GameConfig.GetLanguageData("DE"));
		// A stored language file under languageFilePrefix replaces the built-in German text
		// completely.
		PlayerPrefs.SetString(GameConfig.languageFilePrefix + "DE", "tVictory=Sieg!!");
		Assert.Equal("tVictory=Sieg!!", GameConfig.GetLanguageData("DE")); // downloaded wins
	}

	[Fact]
	public void TheNewLanguageNoticeAsksOnce()
	{
		PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, "EN");
		Application.systemLanguage = SystemLanguage.German;
		// Reading the message consumes the notice, so a second check finds none. Applying the
		// notice switches to DE and stores it in the profile.
		Assert.True(GameConfig.HaveNewLanguageInfo());
		Assert.Equal("Das Spiel auf Deutsch umstellen?", GameConfig.GetNewLanguageInfoMessage());
		Assert.False(GameConfig.HaveNewLanguageInfo());
		GameConfig.instance.OnApplyNewLanguageChange();
		Assert.Equal("DE", Trl.GetLanguage());
		Assert.Equal("DE", PlayerPrefs.GetString(GameConfig.languagePlayerProfileKey));
	}

	[Fact]
	public void ChoosingALanguageWithTheSystemOneOnTheListAnswersTheNotice()
	{
		PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, "EN");
		Application.systemLanguage = SystemLanguage.German;
		// With German on the list, choosing any language counts as an answer, so no notice is
		// left.
		GameConfig.Init();
		GameConfig.instance.CheckUpdateChangedLanguage("EN");
		Assert.False(GameConfig.HaveNewLanguageInfo());
	}
}
