/*
 * Keeps one persistent instance, created lazily from a Resources prefab, and flattens its
 * hierarchy of MissionData components into the static data array. Every public lookup first calls
 * Init if there is no instance, then searches that array by scene name or save ID. A mission whose
 * parent object also carries MissionData gets the parent's scene name as its previous mission.
 * Star counts are saved to and loaded from a JSON object whose "m" array alternates save IDs and
 * star counts.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionManager : MonoBehaviour
{
	[NonSerialized]
	public static MissionData[] data;
	[NonSerialized]
	public static MissionManager instance;
	/// <summary>
	/// Read by IsDestroyed, which makes Init refuse to build a new instance.
	/// </summary>
	[NonSerialized]
	private static bool destroyed;
	public string tutorialMission = "mission_0";
	public string humanFirstMission = "mission_101";
	public string greenskinFirstMission = "mission_101";
	public string dwarfFirstMission = "mission_201";
	public string elfFirstMission = "mission_301";

	public virtual void OnDestroy()
	{
	}

	public static bool IsDestroyed()
	{
		return destroyed;
	}

	public static void Init()
	{
		if (!instance)
		{
			if (IsDestroyed())
			{
				Debug.LogError("MissionManager.Init called after destroyed");
			}
			else
			{
				// The copy is kept across scene loads, so the mission table survives scene
				// changes.
				GameObject gameObject = (GameObject)Instantiate(Resources.Load("_PARAMETERS/MissionManager") as GameObject);
				DontDestroyOnLoad(gameObject);
				instance = gameObject.GetComponent<MissionManager>();
				instance.InitLocal();
			}
		}
	}

	private void InitLocal()
	{
		// Counting first sizes the array, and AddMission must walk the hierarchy in the same order
		// so that the slots it fills match this count.
		int count = CountMissions(transform);
		if (count == 0)
		{
			Debug.LogError("Missing UParam children in UpgradesParam object");
		}
		data = new MissionData[count];
		int added = AddMission(transform, 0);
		Debug.Log("Missions Added = " + added);
		CheckSaveIDs();
	}

	private void CheckSaveIDs()
	{
		// Compares every pair, so each clashing pair is logged twice, once from each side.
		foreach (MissionData current in data)
		{
			foreach (MissionData other in data)
			{
				if (((object)current) != ((object)other) && current.GetSaveID() == other.GetSaveID())
				{
					Debug.LogError("Save ID conflict for: " + current.scene_name + " and " + other.scene_name);
				}
			}
		}
	}

	/// <summary>
	/// Counts MissionData on direct children before recursing into each child, the same order in
	/// which AddMission fills slots.
	/// </summary>
	private int CountMissions(Transform tran)
	{
		int count = 0;
		foreach (Transform child in tran)
		{
			if (child.GetComponent<MissionData>())
			{
				count++;
			}
		}
		foreach (Transform child in tran)
		{
			count += CountMissions(child);
		}
		return count;
	}

	private int AddMission(Transform tran, int index)
	{
		foreach (Transform child in tran)
		{
			MissionData missionData = child.GetComponent<MissionData>();
			if (missionData)
			{
				if (child.parent)
				{
					MissionData parentData = child.parent.GetComponent<MissionData>();
					if (parentData)
					{
						missionData.SetPrevious(parentData.scene_name);
					}
				}
				data[index++] = missionData;
			}
		}
		foreach (Transform child in tran)
		{
			// The recursion carries the next free index along and returns it, so slots stay
			// contiguous across levels.
			index = AddMission(child, index);
		}
		return index;
	}

	public static MissionData GetData(string scene_name)
	{
		if (!instance)
		{
			Init();
		}
		foreach (MissionData current in data)
		{
			if (current.scene_name == scene_name)
			{
				return current;
			}
		}
		return null;
	}

	public static MissionData GetBySaveID(int sid)
	{
		if (!instance)
		{
			Init();
		}
		foreach (MissionData current in data)
		{
			if (current.GetSaveID() == sid)
			{
				return current;
			}
		}
		return null;
	}

	public static int GetStars(string scene_name)
	{
		if (!instance)
		{
			Init();
		}
		MissionData missionData = GetData(scene_name);
		int result;
		if (missionData == null)
		{
			result = 0;
		}
		else
		{
			result = missionData.GetStars();
		}
		return result;
	}

	public static string GetPrevious(string scene_name)
	{
		if (!instance)
		{
			Init();
		}
		MissionData missionData = GetData(scene_name);
		string result;
		if (missionData == null)
		{
			result = string.Empty;
		}
		else
		{
			result = missionData.Previous();
		}
		return result;
	}

	public static int GetAllStars()
	{
		if (!instance)
		{
			Init();
		}
		int total = 0;
		foreach (MissionData current in data)
		{
			total += current.GetStars();
		}
		return total;
	}

	public static void AddStar(string scene_name)
	{
		if (!instance)
		{
			Init();
		}
		MissionData missionData = GetData(scene_name);
		if (missionData)
		{
			missionData.AddStar();
		}
	}

	public static void SetStars(string scene_name, int stars)
	{
		if (!instance)
		{
			Init();
		}
		MissionData missionData = GetData(scene_name);
		if (missionData)
		{
			missionData.SetStars(stars);
		}
	}

	/// <summary>
	/// Drops the static references and destroys the current object, then Init builds a fresh
	/// instance and rebuilds the mission table from the prefab.
	/// </summary>
	public static void ClearAllMembers()
	{
		if (instance)
		{
			GameObject gameObject = instance.gameObject;
			data = null;
			instance = null;
			Destroy(gameObject);
			Init();
		}
	}

	public static JSONObject GetSave()
	{
		if (!instance)
		{
			Init();
		}
		JSONObject save = new JSONObject(JSONObject.Type.OBJECT);
		JSONObject missionStars = new JSONObject(JSONObject.Type.ARRAY);
		foreach (MissionData current in data)
		{
			// Only missions with stars are written; save ID 12 with 3 stars and ID 15 with 1 star
			// give m = [12, 3, 15, 1].
			if (current.GetStars() > 0)
			{
				missionStars.Add(current.GetSaveID());
				missionStars.Add(current.GetStars());
			}
		}
		save.AddField("m", missionStars);
		return save;
	}

	public static void LoadSave(JSONObject jsonSave)
	{
		if (!instance)
		{
			Init();
		}
		if (jsonSave)
		{
			JSONObject missionStars = jsonSave.GetField("m");
			if (missionStars && missionStars.type == JSONObject.Type.ARRAY && missionStars.Count > 0)
			{
				for (int i = 0; i < missionStars.Count; i += 2)
				{
					// A trailing unpaired entry is ignored, and pairs whose save ID matches no
					// mission are skipped.
					if (i + 1 >= missionStars.Count)
					{
						break;
					}
					int sid = (int)missionStars[i].i;
					MissionData missionData = GetBySaveID(sid);
					if (missionData)
					{
						missionData.SetStars((int)missionStars[i + 1].i, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sums the star counts at odd positions without creating the instance or changing missions;
	/// for [12, 3, 15, 1] the result is 4.
	/// </summary>
	public static int GetStarsFromSave(JSONObject jsonSave)
	{
		int result;
		if (!jsonSave)
		{
			result = 0;
		}
		else
		{
			int stars = 0;
			JSONObject missionStars = jsonSave.GetField("m");
			if (missionStars && missionStars.type == JSONObject.Type.ARRAY && missionStars.Count > 0)
			{
				for (int i = 0; i < missionStars.Count; i += 2)
				{
					if (i + 1 >= missionStars.Count)
					{
						break;
					}
					stars = (int)(stars + missionStars[i + 1].i);
				}
			}
			result = stars;
		}
		return result;
	}
}
