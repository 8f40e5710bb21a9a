using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// Base of every test class: a fresh engine, an empty prefs folder and the game's static state as at start.
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		EngineLoop.Reset();
		// Each test gets its own prefs folder, so prefs from one test never reach another. Dispose
		// deletes the folder.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "hexheroes-test-" + Guid.NewGuid().ToString("N"));
		ResetTrl();
		FreshProfile();
		UI_Victory.shown = Tutorial.tutorial = Skirmish.skirmish = false;
		Teleport.teleportedUnits = null;
	}

	// Trl keeps its table and language in statics: a fresh start of the game
	protected static void ResetTrl()
	{
		// Trl's private statics are found by name, and a renamed field makes f null here. Strings
		// go back to "", bools to false and anything else to null.
		foreach (var n in new[] { "data", "current", "initialized" })
		{
			var f = typeof(Trl).GetField(n, BindingFlags.Static | BindingFlags.NonPublic);
			f.SetValue(null, f.FieldType == typeof(string) ? "" : f.FieldType == typeof(bool) ? (object)false : null);
		}
		Trl.updatedChangedSystemLanguageID = false;
		Application.systemLanguage = SystemLanguage.English;
	}

	// the next use of the Player reads PlayerPrefs again
	protected static void FreshProfile()
	{
		// Like ResetTrl, this depends on the private field name "loaded".
		typeof(Player).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Player.currentMission = string.Empty;
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
	}
}
