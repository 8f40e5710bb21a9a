using UnityEngine;
using System.Collections.Generic;

// The units on the battlefield. Player, friend and rage units fight the enemy; neutral ones fight nobody.
public class UnitManager
{
	static List<Unit> units = new List<Unit> ();

	public static void Register (Unit u)
	{
		for (int i = units.Count - 1; i >= 0; i--)
			if (units [i] == null)
				units.RemoveAt (i);
		if (!units.Contains (u))
			units.Add (u);
	}

	static List<Unit> Alive ()
	{
		List<Unit> l = new List<Unit> ();
		foreach (Unit u in units)
			if (u != null && u.IsAlive ())
				l.Add (u);
		return l;
	}

	static bool Match (eParty a, eParty b, bool enemies)
	{
		if (a == eParty.neutral || b == eParty.neutral)
			return !enemies && a == b;
		return ((a == eParty.enemy) != (b == eParty.enemy)) == enemies;
	}

	static Unit[] ToArray (List<Unit> l)
	{
		return l.Count > 0 ? l.ToArray () : null;
	}

	public static Unit[] GetUnits (eParty party)
	{
		List<Unit> l = new List<Unit> ();
		foreach (Unit u in Alive ())
			if (u.party == party && u.gameObject.activeInHierarchy)
				l.Add (u);
		return ToArray (l);
	}

	public static Unit[] GetActiveUnits (eParty party)
	{
		List<Unit> l = new List<Unit> ();
		Unit[] ul = GetUnits (party);
		if (ul != null)
			foreach (Unit u in ul)
				if (u.IsReady () && u.CanDoSomething ())
					l.Add (u);
		return ToArray (l);
	}

	public static int CountUnits (eParty party)
	{
		Unit[] ul = GetUnits (party);
		return ul == null ? 0 : ul.Length;
	}

	public static Unit GetUnitAt (Vector3 pos)
	{
		foreach (Unit u in units)
			if (u != null && u.IsObstacle () && u.gameObject.activeInHierarchy && (u.GetPos () - pos).sqrMagnitude < 0.1f)
				return u;
		return null;
	}

	public static Unit GetUnitByID (int missionID)
	{
		foreach (Unit u in Alive ())
			if (u.missionID == missionID)
				return u;
		return null;
	}

	// units of party's side (or of its enemies) at a distance min..max from pos; the player sees no hidden enemy
	public static Unit[] GetUnitsInRange (Vector3 pos, int min, int max, eParty party, bool lineOfSight, bool enemies)
	{
		List<Unit> l = new List<Unit> ();
		foreach (Unit u in Alive ())
		{
			int d = Map.Distance (pos, u.GetPos ());
			if (d >= min && d <= max && Match (party, u.party, enemies) && u.IsObstacle () && u.gameObject.activeInHierarchy)
			if (!lineOfSight || Map.IsVisible (pos, u.GetPos ()))
			if (party != eParty.player || u.IsVisible ())
				l.Add (u);
		}
		return ToArray (l);
	}

	// where a scroll may be cast: units in range not under that scroll yet
	public static Vector3[] GetUnitsPos (eParty party, bool enemies, Vector3 pos, int range, bool heroes, bool woundedOnly, eScroll scroll)
	{
		Unit[] ul = GetUnitsInRange (pos, 0, range, party, false, enemies);
		List<Vector3> l = new List<Vector3> ();
		if (ul != null)
			foreach (Unit u in ul)
				if ((heroes || !u.hero) && (!woundedOnly || u.GetMaxHeal () > 0) && !u.HasScroll (scroll))
					l.Add (u.GetPos ());
		return l.Count > 0 ? l.ToArray () : null;
	}

	public static void ChangeParty (eParty from, eParty to)
	{
		foreach (Unit u in Alive ())
			if (u.party == from)
				u.SetParty (to);
	}

	public static void ExtendViewRange (eParty party)
	{
		foreach (Unit u in Alive ())
			if (u.party == party)
				u.viewRange = 55;
	}

	// the unit of party's side (or of its enemies) with the shortest way from pos
	public static Unit FindNearestUnit (Vector3 pos, eUnitType type, eParty party, bool enemies)
	{
		Unit best = null;
		int len = int.MaxValue;
		foreach (Unit u in Alive ())
			if (Match (party, u.party, enemies) && u.IsObstacle () && u.gameObject.activeInHierarchy)
			{
				Vector3[] path = Map.GetPath (pos, u.GetPos (), type);
				if (path != null && path.Length < len)
				{
					len = path.Length;
					best = u;
				}
			}
		return best;
	}

	public static void EndTurn ()
	{
		foreach (Unit u in Alive ())
			u.NewTurn ();
		UpdateVisibility ();
	}

	// fog of war: an enemy is seen when a player or friend unit has it in its view range
	public static void UpdateVisibility ()
	{
		List<Unit> all = Alive ();
		foreach (Unit u in all)
		{
			bool seen = u.party != eParty.enemy;
			foreach (Unit w in all)
				if ((w.party == eParty.player || w.party == eParty.friend) && Map.Distance (w.GetPos (), u.GetPos ()) <= w.viewRange)
					seen = true;
			u.SetVisible (seen);
		}
	}
}
