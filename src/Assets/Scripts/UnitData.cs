/*
 * Lazily fills a fixed table of unit prefabs from Resources on first use. It hands out either a
 * prefab's Unit component or a fresh instance placed at a position. Out-of-range ids give null.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitData
{
	[NonSerialized] public static GameObject[] prefab;
	private static string[] UnitPrefabName = new string[]
	{
		"Unit_Catapult",
		"Unit_Crossbow_1_2",
		"Unit_Infantry_1_2"
	};

	public static Unit GetUnit(int id)
	{
		if (prefab == null) Init();
		if (id < 0 || id >= UnitPrefabName.Length) return null;
		return prefab[id].GetComponent(typeof(Unit)) as Unit;
	}
	
	public static Unit SpawnUnit(int id, Vector3 pos, float condition)
	{
		if (prefab == null) Init();
		if (id < 0 || id >= UnitPrefabName.Length) return null;
		GameObject go = (GameObject) GameObject.Instantiate(prefab[id], pos, Quaternion.identity);
		Unit output = go.GetComponent(typeof(Unit)) as Unit;
		// Loaded health scales the full stack, e.g. condition 0.5, HP 10 and count 3 give 15.
		output.HPfromLoad = condition * output.HP * output.count;
		return output;
	}

	public static void Init()
	{
		prefab = new GameObject[UnitPrefabName.Length];
		for (int i = 0; i < UnitPrefabName.Length; i++)
			prefab[i] = Resources.Load("Resources/Units/" + UnitPrefabName[i]) as GameObject;
	}
}
