/*
 * Keeps the running mission's state in statics (turn, step, gold and scrolls) and drives the child
 * nodes by sending each child a message. The children get a test pass and a first step pass a few
 * frames after start, another step pass on each new turn, and deactivation on stop. The state is
 * also packed into an @-separated save string and restored from one.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Mission : MonoBehaviour
{
	public static Mission instance;
	public static int turn = 1;
	public static int step = 0;
	public static int gold = 0;
	private static Scrolls scrolls;

	public static void AddGold(int i)
	{
		gold += i;
	}

	public static void AddScroll(eScroll s, int i)
	{
		scrolls.AddScroll(s, i, true);
	}

	public static ScrollData[] GetScrollsArray() { return scrolls.GetScrollsArray(); }
	public static Scrolls GetScrolls() { return scrolls; }

	public virtual void Awake()
	{
		instance = this;
		turn = 0;
		step = 0;
		gold = 0;
		scrolls = new Scrolls();
	}

	public virtual IEnumerator Start()
	{
		// Waiting four frames lets other objects finish their Start before the nodes are tested
		// and then stepped.
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		instance.Test();
		instance.Work();
	}

	public static void StartTurn()
	{
		turn++;
		instance.Work();
	}

	public virtual void Test()
	{
		foreach (Transform t in transform) {
			t.gameObject.SendMessage("TestLogic");
		}
	}

	public virtual void Work()
	{
		foreach (Transform t in transform) {
			t.gameObject.SendMessage("StepLogic");
		}
	}

	public static void StopLogic()
	{
		foreach (Transform t in instance.transform) {
			t.gameObject.SendMessage("DeactiveNode");
		}
	}

	public virtual string GetScrollsSave()
	{
		string result;
		if (scrolls == null) return "0";

		ScrollData[] a = scrolls.GetScrollsArray();
		if (a == null) return "0";
		string s = string.Empty;
		int count = 0;
		for (int i = 0; i < a.Length; i++) {
			int id = (int)a[i].id;
			// Each scroll appends id;amount;, so two scrolls give something like 2;5;7;1;, while
			// an empty list saves as 0.
			s = s + id + ";" + a[i].amount + ";";
			count++;
		}

		result = (count >= 1 ? s : "0");

		return result;
	}

	public virtual void LoadScrollsFromSave(string s)
	{
		string[] spl = s.Split(';');
		if (spl.Length < 2) return;
		// Reads id and amount pairs, and stopping before Length - 1 skips the empty item after the
		// final semicolon. A lone 0 yields fewer than two items and adds nothing.
		for (int i = 0; i < spl.Length - 1; i += 2) {
			scrolls.AddScroll((eScroll)int.Parse(spl[i]), int.Parse(spl[i + 1]), true);
		}
	}

	public static string GetSaveString()
	{
		string s = string.Empty;
		s += turn + "@";
		s += step + "@";
		s += gold + "@";
		s += instance.GetScrollsSave() + "@";
		foreach (Transform t in instance.transform) {
			s += (!t.gameObject.GetComponent<MissionLogic>().isActive ? "0" : "1") + "@";
		}
		return s;
	}

	public static void LoadFromString(string str)
	{
		string[] spl = str.Split('@');
		turn = int.Parse(spl[0]);
		step = int.Parse(spl[1]);
		gold = int.Parse(spl[2]);
		instance.LoadScrollsFromSave(spl[3]);

		int i = 4;
		foreach (Transform t in instance.transform) {
			// Saved node flags are matched to children in transform order, so the children must
			// keep the order they had when saved.
			if (i >= spl.Length || spl[i] == string.Empty) continue;
			t.gameObject.GetComponent<MissionLogic>().isActive = int.Parse(spl[i]) > 0;
			i++;
		}

		UI_ScrollsWindow.UpdateButtons();
	}
}
