/*
 * Finds unit prefabs from upgrade identifiers whose enum names split on '_' into a race prefix and
 * a unit name. It loads "Units/<race>/Unit_<name>_<level>" from Resources. GetAvailablePlayerUnits
 * walks the upgrade enum for the current race, uses each unit upgrade's current value as its
 * level, and returns the Unit components found, or null when none load.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitLoader : MonoBehaviour
{
	public static Unit[] GetAvailablePlayerUnits()
	{
		// A scratch buffer that holds up to 303 loaded prefabs before they are copied into an
		// exactly sized array.
		GameObject[] units = new GameObject[303];
		int count = 0;
		string race = Player.GetCurrentRacePrefix();
		
		for (eUpgrade i = eUpgrade.human_ShieldBearer; i < eUpgrade.num; i++)
		{
			if (i == eUpgrade.human_Hero1) continue;
			
			UParam p = Upgrades.GetParam((int)i);
			if (!p || !p.unit) continue;
			int val = p.GetVal();
			if (val < 1) continue;
			
			string[] split = i.ToString().Split('_');
			// Names that do not split into exactly two parts are skipped, e.g. ones with a second
			// underscore.
			if (split.Length != 2) continue;
			if (split[0] != race) continue;
			
			units[count] = Resources.Load("Units/" + race + "/Unit_" + split[1] + "_" + val) as GameObject;
			if (units[count]) count++;
			else Debug.LogError("Units/" + race + "/Unit_" + split[1] + "_" + val + "   NOT FOUND!!!");
		}
		
		if (count < 1) return null;
		Unit[] outp = new Unit[count];
		// Copying runs back to front over the same indices, so the original order is kept.
		for (count--; count >= 0; count--)
			outp[count] = units[count].GetComponent(typeof(Unit)) as Unit;
		
		return outp;
	}
	
	public static string GetPathByUpgrade(eUpgrade uID, int level)
	{
		// For example, human_ShieldBearer at level 2 yields "Units/human/Unit_ShieldBearer_2";
		// levels below 1 yield null.
		if (level < 1) return null;
		string[] split = uID.ToString().Split('_');
		return (split.Length != 2) ? null : ("Units/" + split[0] + "/Unit_" + split[1] + "_" + level);
	}
	
	public static Unit FindUnitByUpgrade(eUpgrade uID, int level)
	{
		string path = GetPathByUpgrade(uID, level);
		
		if (string.IsNullOrEmpty(path)) return null;
		GameObject obj = Resources.Load(path) as GameObject;
		return (!obj) ? null : obj.GetComponent(typeof(Unit)) as Unit;
	}
}
