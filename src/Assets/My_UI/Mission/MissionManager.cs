using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class MissionManager : MonoBehaviour
{
	[NonSerialized]
	public static MissionData[] data;
	[NonSerialized]
	public static MissionManager instance;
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
		if (!((UnityEngine.Object)instance))
		{
			if (IsDestroyed())
			{
				Debug.LogError("MissionManager.Init called after destroyed");
			}
			else
			{
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("_PARAMETERS/MissionManager") as GameObject);
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				instance = (MissionManager)(MonoBehaviour)((Component)gameObject).GetComponent(typeof(MissionManager));
				instance.InitLocal();
			}
		}
	}

	private void InitLocal()
	{
		MissionManager missionManager = this;
		int num = missionManager.CountMissions(((Component)this).transform);
		if (num == 0)
		{
			Debug.LogError("Missing UParam children in UpgradesParam object");
		}
		data = new MissionData[num];
		int num2 = missionManager.AddMission(((Component)this).transform, 0);
		Debug.Log(RuntimeServices.op_Addition("Missions Added = ", ((object)num2)));
		missionManager.CheckSaveIDs();
	}

	private void CheckSaveIDs()
	{
		MissionData current;
		MissionData current2;
		int num = 0;
		MissionData[] array = data;
		for (int num2 = ((System.Array)array).Length; num < num2; num++)
		{
			current = array[num];
			int num3 = 0;
			MissionData[] array2 = data;
			for (int num4 = ((System.Array)array2).Length; num3 < num4; num3++)
			{
				current2 = array2[num3];
				if (((object)current) != ((object)current2) && current.GetSaveID() == current2.GetSaveID())
				{
					Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Save ID conflict for: ", current.scene_name), " and "), current2.scene_name));
				}
			}
		}
	}

	private int CountMissions(Transform tran)
	{
		MissionManager missionManager = this;
		int num = 0;
		Transform current;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)tran);
		while (enumerator.MoveNext())
		{
			object current2 = enumerator.Current;
			if (!(current2 is Transform))
			{
				current2 = RuntimeServices.Coerce(current2, typeof(Transform));
			}
			current = (Transform)current2;
			if ((bool)(UnityEngine.Object)(MissionData)(MonoBehaviour)((Component)current).GetComponent(typeof(MissionData)))
			{
				num++;
			}
		}
		Transform current3;
		IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator((object)tran);
		while (enumerator2.MoveNext())
		{
			object current4 = enumerator2.Current;
			if (!(current4 is Transform))
			{
				current4 = RuntimeServices.Coerce(current4, typeof(Transform));
			}
			current3 = (Transform)current4;
			num += missionManager.CountMissions(current3);
			UnityRuntimeServices.Update(enumerator2, current3);
		}
		return num;
	}

	private int AddMission(Transform tran, int index)
	{
		MissionManager missionManager = this;
		Transform current;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object)tran);
		while (enumerator.MoveNext())
		{
			object current2 = enumerator.Current;
			if (!(current2 is Transform))
			{
				current2 = RuntimeServices.Coerce(current2, typeof(Transform));
			}
			current = (Transform)current2;
			MissionData missionData = (MissionData)(MonoBehaviour)((Component)current).GetComponent(typeof(MissionData));
			UnityRuntimeServices.Update(enumerator, current);
			if ((bool)(UnityEngine.Object)missionData)
			{
				if ((bool)(UnityEngine.Object)current.parent)
				{
					MissionData missionData2 = (MissionData)(MonoBehaviour)((Component)current.parent).GetComponent(typeof(MissionData));
					UnityRuntimeServices.Update(enumerator, current);
					if ((bool)(UnityEngine.Object)missionData2)
					{
						missionData.SetPrevious(missionData2.scene_name);
					}
				}
				data[index++] = missionData;
			}
		}
		Transform current3;
		IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator((object)tran);
		while (enumerator2.MoveNext())
		{
			object current4 = enumerator2.Current;
			if (!(current4 is Transform))
			{
				current4 = RuntimeServices.Coerce(current4, typeof(Transform));
			}
			current3 = (Transform)current4;
			index = missionManager.AddMission(current3, index);
			UnityRuntimeServices.Update(enumerator2, current3);
		}
		return index;
	}

	public static MissionData GetData(string scene_name)
	{
		if (!(bool)(UnityEngine.Object)instance)
		{
			Init();
		}
		MissionData current;
		int num = 0;
		MissionData[] array = data;
		for (int num2 = ((System.Array)array).Length; num < num2; num++)
		{
			current = array[num];
			if (current.scene_name == scene_name)
			{
				return current;
			}
		}
		return null;
	}

	public static MissionData GetBySaveID(int sid)
	{
		if (!(bool)(UnityEngine.Object)instance)
		{
			Init();
		}
		MissionData current;
		int num = 0;
		MissionData[] array = data;
		for (int num2 = ((System.Array)array).Length; num < num2; num++)
		{
			current = array[num];
			if (current.GetSaveID() == sid)
			{
				return current;
			}
		}
		return null;
	}

	public static int GetStars(string i)
	{
		if (!(bool)(UnityEngine.Object)instance)
		{
			Init();
		}
		MissionData missionData = GetData(i);
		int result;
		if ((UnityEngine.Object)missionData == (UnityEngine.Object)null)
		{
			result = 0;
		}
		else
		{
			result = missionData.GetStars();
		}
		return result;
	}

	public static string GetPrevious(string i)
	{
		if (!(bool)(UnityEngine.Object)instance)
		{
			Init();
		}
		MissionData missionData = GetData(i);
		string result;
		if ((UnityEngine.Object)missionData == (UnityEngine.Object)null)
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
		if (!(bool)(UnityEngine.Object)instance)
		{
			Init();
		}
		int i = 0;
		MissionData current;
		int num = 0;
		MissionData[] array = data;
		for (int num2 = ((System.Array)array).Length; num < num2; num++)
		{
			current = array[num];
			i += current.GetStars();
		}
		return i;
	}

	public static void AddStar(string i)
	{
		if (!(bool)(UnityEngine.Object)instance)
		{
			Init();
		}
		MissionData missionData = GetData(i);
		if ((bool)(UnityEngine.Object)missionData)
		{
			missionData.AddStar();
		}
	}

	public static void SetStars(string i, int s)
	{
		if (!(bool)(UnityEngine.Object)instance)
		{
			Init();
		}
		MissionData missionData = GetData(i);
		if ((bool)(UnityEngine.Object)missionData)
		{
			missionData.SetStars(s);
		}
	}

	public static void ClearAllMembers()
	{
		if ((bool)(UnityEngine.Object)instance)
		{
			GameObject gameObject = ((Component)instance).gameObject;
			data = null;
			instance = null;
			UnityEngine.Object.Destroy(gameObject);
			Init();
		}
	}

	public static JSONObject GetSave()
	{
		if (!(bool)(UnityEngine.Object)instance)
		{
			Init();
		}
		JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
		JSONObject jSONObject2 = new JSONObject(JSONObject.Type.ARRAY);
		MissionData current;
		int num = 0;
		MissionData[] array = data;
		for (int num2 = ((System.Array)array).Length; num < num2; num++)
		{
			current = array[num];
			if (current.GetStars() > 0)
			{
				jSONObject2.Add(current.GetSaveID());
				jSONObject2.Add(current.GetStars());
			}
		}
		jSONObject.AddField("m", jSONObject2);
		return jSONObject;
	}

	public static void LoadSave(JSONObject jsonSave)
	{
		if (!(bool)(UnityEngine.Object)instance)
		{
			Init();
		}
		if ((bool)jsonSave)
		{
			JSONObject field = jsonSave.GetField("m");
			if ((bool)field && field.type == JSONObject.Type.ARRAY && field.Count > 0)
			{
				for (int i = 0; i < field.Count; i += 2)
				{
					if (i + 1 >= field.Count)
					{
						break;
					}
					int sid = (int)field[i].i;
					MissionData bySaveID = GetBySaveID(sid);
					if ((bool)bySaveID)
					{
						bySaveID.SetStars((int)field[i + 1].i, true);
					}
				}
			}
		}
	}

	public static int GetStarsFromSave(JSONObject jsonSave)
	{
		int result;
		if (!(bool)jsonSave)
		{
			result = 0;
		}
		else
		{
			int num = 0;
			JSONObject field = jsonSave.GetField("m");
			if ((bool)field && field.type == JSONObject.Type.ARRAY && field.Count > 0)
			{
				for (int i = 0; i < field.Count; i += 2)
				{
					if (i + 1 >= field.Count)
					{
						break;
					}
					num = (int)(num + field[i + 1].i);
				}
			}
			result = num;
		}
		return result;
	}

	public virtual void Main()
	{
	}
}
