using System;
using System.IO;
using UnityEngine;

// Base of every test class: a fresh engine, an empty prefs folder and the game's static state as at start.
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "hexheroes-test-" + Guid.NewGuid().ToString("N"));
		LocalisationTests.ResetTrl();
		PlayerTests.FreshProfile();
		UI_Victory.shown = Tutorial.tutorial = Skirmish.skirmish = false;
		Teleport.teleportedUnits = null;
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
	}
}
