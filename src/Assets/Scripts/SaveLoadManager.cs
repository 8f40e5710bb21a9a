/*
 * Keeps one mission in progress in PlayerPrefs under key as '#'-joined fields: the mission id, the
 * Mission, Chest and Teleport strings, then one field per living unit that has a prefabPath. Start
 * restores the save only when its id equals Player.currentMission, and Clear deletes it.
 */
using UnityEngine;

[System.Serializable]
public class SaveLoadManager : MonoBehaviour
{
	[System.NonSerialized]
	public static string key = "MissionSave";

	// the mission's scene: carry on from the save of this mission
	public virtual void Start()
	{
		string[] s = PlayerPrefs.GetString(key).Split('#');
		if (s[0] == string.Empty || s[0] != Player.currentMission) return;
		foreach (Unit u in FindObjectsOfType(typeof(Unit)) as Unit[])
			if (u.upgrade != eUpgrade.none || !string.IsNullOrEmpty(u.prefabPath)) Destroy(u.gameObject);
		Mission.LoadFromString(s[1]);
		Chest.LoadFromString(s[2]);
		Teleport.LoadFromString(s[3]);
		for (int i = 4; i < s.Length; i++) Unit.CreateUnitFromString(s[i]);
	}

	public static void SaveMission()
	{
		string s = Player.currentMission + "#" + Mission.GetSaveString() + "#" + Chest.GetSaveString() + "#" + Teleport.GetSaveString();
		foreach (Unit u in FindObjectsOfType(typeof(Unit)) as Unit[])
			if (u.IsAlive() && !string.IsNullOrEmpty(u.prefabPath)) s += "#" + u.GetSaveString();
		PlayerPrefs.SetString(key, s);
		PlayerPrefs.Save();
	}

	public static void Clear()
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}
}
