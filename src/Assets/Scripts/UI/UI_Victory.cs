/*
 * Victory awards a star, the gold and the mission's scrolls, then saves and opens the window.
 * shown guards every award and window, and Continue loads the base scene or the fallback scene.
 */
using UnityEngine;

[System.Serializable]
public class UI_Victory : MonoBehaviour
{
	public GameObject window;
	public TextMesh text;

	[System.NonSerialized]
	public static bool shown;
	[System.NonSerialized]
	static UI_Victory instance;

	public virtual void Awake()
	{
		instance = this;
		// Reset on every scene load.
		shown = false;
		window.SetActive(false);
	}

	public static void Victory()
	{
		// A second victory or defeat in the same scene is ignored.
		if (shown) return;
		MissionManager.AddStar(Player.currentMission);
		Player.AddGold(Mission.gold);
		Player.GetScrolls().CopyScrollsFrom(Mission.GetScrolls());
		Player.SaveImmediatelyAfterImportantChange();
		instance.Open(Trl.Get("tVictory") + "\n" + Trl.Get("tChestCoins") + " " + Mission.gold);
	}

	public static void Defeat()
	{
		Defeat("tDefeat");
	}

	public static void Defeat(string key)
	{
		if (shown) return;
		instance.Open(Trl.Get(key));
	}

	public virtual void Open(string t)
	{
		shown = true;
		// The battle's save state is cleared whichever way it ended.
		SaveLoadManager.Clear();
		window.SetActive(true);
		text.text = t;
	}

	// the continue button
	public virtual void Continue()
	{
		LoadingLevel.LoadLevel(Player.GetBaseSceneName(), false);
	}
}
