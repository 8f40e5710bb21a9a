/*
 * Awake parses the string rows into flat static arrays; the width is that of the longest row, and
 * shorter rows are padded with noMoveNoShoot. Index and Cube convert between cube coordinates and
 * row-major cell indices, and the per-terrain tables are indexed by eMapObject. Search fills the
 * shared dist and prev arrays, which HexesToMove and GetPath read right after it. Awake must run
 * before any query, and each Search overwrites the previous results.
 */
using UnityEngine;
using System.Collections.Generic;

// The battlefield: pointy-top hexes in cube coordinates (x+y+z=0), cell (0,0,0) at the object's position.
// rows[r] is the row at world z = r * cellSizeZ, one eMapObject digit a cell; heights[r] its heights (digits * heightStep).
[System.Serializable]
public class Map : MonoBehaviour
{
	public string[] rows;
	public string[] heights;
	public float heightStep = 1;
	public Color moveHexColor = new Color (0.5f, 0.5f, 0.5f, 0.5f);

	[System.NonSerialized]
	public static float cellSizeX = 5;
	/// <summary>
	/// Row spacing: 5 times √3/2, which makes the pointy-top hexes 5 wide.
	/// </summary>
	static float cellSizeZ = 4.330127f;
	// by eMapObject: empty, forest, road, water, noMoveNoShoot, noMove, enforced, stairs, house, wall
	[System.NonSerialized]
	public static int[] blockCharge = {0, 1, 0, 0, 0, 0, 1, 1, 0, 1};
	[System.NonSerialized]
	public static int[] canAttack = {1, 1, 1, 0, 0, 0, 1, 1, 0, 1};
	static int[] moveCost = {3, 4, 2, 99, 99, 99, 3, 4, 99, 3}; // thirds of a move point, 99: no way
	static int[] armor = {0, 20, 0, 0, 0, 0, 40, 10, 0, 50};
	static float[] spread = {1, 1.2f, 1, 1, 1, 1, 0.8f, 0.8f, 1, 0.8f};
	/// <summary>
	/// The six neighbour offsets; each sums to 0, so the sum x+y+z stays 0.
	/// </summary>
	static Vector3[] dirs = {new Vector3 (1, -1, 0), new Vector3 (1, 0, -1), new Vector3 (0, 1, -1),
		new Vector3 (-1, 1, 0), new Vector3 (-1, 0, 1), new Vector3 (0, -1, 1)};

	[System.NonSerialized]
	public static Map instance;
	static int width, height;
	static eMapObject[] cells = new eMapObject[0];
	static float[] h;
	/// <summary>
	/// Scratch arrays for Search, reallocated only when the cell count changes.
	/// </summary>
	static int[] dist, prev;
	static Vector3 origin;

	public virtual void Awake ()
	{
		instance = this;
		origin = transform.position;
		height = rows.Length;
		width = 0;
		foreach (string r in rows)
			width = Mathf.Max (width, r.Length);
		cells = new eMapObject[width * height];
		h = new float[cells.Length];
		for (int i = 0; i < cells.Length; i++)
		{
			int r = i / width, c = i % width;
			// A digit minus '0' gives the eMapObject value.
			cells [i] = c < rows [r].Length ? (eMapObject)(rows [r] [c] - '0') : eMapObject.noMoveNoShoot;
			// Heights are optional; a cell without a digit gets height 0, which is origin.y.
			if (heights != null && r < heights.Length && c < heights [r].Length)
				h [i] = (heights [r] [c] - '0') * heightStep;
		}
	}

	static int Index (Vector3 cube)
	{
		int r = Mathf.RoundToInt (cube.z);
		// (r - (r&1))/2 shifts odd and even rows by half a cell. Example: cube (1,-3,2) gives r=2
		// and c=1+1=2, so index 2*width+2; Cube maps that back to (1,-3,2).
		int c = Mathf.RoundToInt (cube.x) + (r - (r & 1)) / 2;
		if (r < 0 || r >= height || c < 0 || c >= width)
			return -1;
		return r * width + c;
	}

	static Vector3 Cube (int i)
	{
		int r = i / width;
		int x = i % width - (r - (r & 1)) / 2;
		return new Vector3 (x, -x - r, r);
	}

	public static bool IsValid (Vector3 cube)
	{
		return Index (cube) >= 0;
	}

	public static eMapObject Get (Vector3 cube)
	{
		int i = Index (cube);
		// Off-map cells count as noMoveNoShoot, so they block movement and sight.
		return i < 0 ? eMapObject.noMoveNoShoot : cells [i];
	}

	public static int GetArmor (Vector3 cube)
	{
		return armor [(int)Get (cube)];
	}

	public static float Spread (Vector3 worldPos)
	{
		return spread [(int)Get (World2Cube (worldPos))];
	}

	public static int GetMoveCost (Vector3 cube, eUnitType type)
	{
		eMapObject o = Get (cube);
		// Forest doubles from 4 to 8 for calvary and vehicles.
		if (o == eMapObject.forest && (type == eUnitType.calvary || type == eUnitType.vehicle))
			return moveCost [(int)o] * 2;
		return moveCost [(int)o];
	}

	public static float GetH (Vector3 worldPos)
	{
		int i = Index (World2Cube (worldPos));
		return i < 0 ? origin.y : origin.y + h [i];
	}

	public static float GetHMax (Vector3 worldPos, float radius)
	{
		float max = GetH (worldPos);
		// Covers ceil(radius/5) rings; radius 7 gives 2.
		foreach (Vector3 v in HexesInRange (World2Cube (worldPos), Mathf.CeilToInt (radius / cellSizeX)))
			max = Mathf.Max (max, GetH (Cube2World (v)));
		return max;
	}

	public static Color GetMoveHexColor ()
	{
		return instance.moveHexColor;
	}

	public static Vector3 World2Cube (Vector3 p)
	{
		float z = (p.z - origin.z) / cellSizeZ;
		// Inverts Cube2World. The rounding below corrects the coordinate with the largest rounding
		// error, so the sum x+y+z stays 0.
		float x = (p.x - origin.x) / cellSizeX - z * 0.5f;
		float y = -x - z;
		float rx = Mathf.Round (x), ry = Mathf.Round (y), rz = Mathf.Round (z);
		float dx = Mathf.Abs (rx - x), dy = Mathf.Abs (ry - y), dz = Mathf.Abs (rz - z);
		if (dx > dy && dx > dz)
			rx = -ry - rz;
		else if (dy > dz)
			ry = -rx - rz;
		else
			rz = -rx - ry;
		return new Vector3 (rx, ry, rz);
	}

	public static Vector3 Cube2World (Vector3 cube)
	{
		Vector3 p = new Vector3 (origin.x + cellSizeX * (cube.x + cube.z * 0.5f), 0, origin.z + cellSizeZ * cube.z);
		p.y = GetH (p);
		return p;
	}

	public static int Distance (Vector3 a, Vector3 b)
	{
		// Half the sum of coordinate differences; (0,0,0) to (2,-1,-1) gives (2+1+1)/2 = 2.
		return Mathf.RoundToInt ((Mathf.Abs (a.x - b.x) + Mathf.Abs (a.y - b.y) + Mathf.Abs (a.z - b.z)) / 2);
	}

	// valid cells at a distance min..max; free: only walkable cells with no unit
	static List<Vector3> Ring (Vector3 pos, int min, int max, bool free)
	{
		List<Vector3> l = new List<Vector3> ();
		for (int x = -max; x <= max; x++)
			for (int y = Mathf.Max (-max, -x - max); y <= Mathf.Min (max, -x + max); y++)
			{
				Vector3 v = pos + new Vector3 (x, y, -x - y);
				if (IsValid (v) && Distance (pos, v) >= min)
				if (!free || (GetMoveCost (v, eUnitType.infantry) < 99 && UnitManager.GetUnitAt (v) == null))
					l.Add (v);
			}
		return l;
	}

	public static Vector3[] HexesInRange (Vector3 pos, int range)
	{
		return Ring (pos, 0, range, false).ToArray ();
	}

	public static Vector3[] HexesInRanges (Vector3 pos, int min, int max)
	{
		List<Vector3> l = Ring (pos, min, max, false);
		// Returns null when empty, unlike HexesInRange, which returns an empty array.
		return l.Count > 0 ? l.ToArray () : null;
	}

	public static Vector3[] HexesEmpty (Vector3 pos, int range)
	{
		List<Vector3> l = Ring (pos, 0, range, true);
		return l.Count > 0 ? l.ToArray () : null;
	}

	// cheapest move costs from start; a cell with a unit is reached but not passed
	static int Search (Vector3 start, eUnitType type, int range)
	{
		if (dist == null || dist.Length != cells.Length)
		{
			dist = new int[cells.Length];
			prev = new int[cells.Length];
		}
		for (int i = 0; i < dist.Length; i++)
			dist [i] = int.MaxValue;
		int s = Index (start);
		// With an off-map start it returns -1 with every dist at MaxValue, so HexesToMove gives
		// null and GetPath gives null.
		if (s < 0)
			return s;
		dist [s] = 0;
		List<int> open = new List<int> ();
		open.Add (s);
		while (open.Count > 0)
		{
			// Picks the open cell with the lowest cost by scanning the whole list.
			int best = 0;
			for (int k = 1; k < open.Count; k++)
				if (dist [open [k]] < dist [open [best]])
					best = k;
			int c = open [best];
			open.RemoveAt (best);
			// Occupied cells get a cost but are not expanded.
			if (c != s && UnitManager.GetUnitAt (Cube (c)) != null)
				continue;
			foreach (Vector3 d in dirs)
			{
				int n = Index (Cube (c) + d);
				if (n < 0)
					continue;
				int cost = GetMoveCost (Cube (n), type);
				// Skips impassable cells, steps over the range and steps that are not cheaper.
				// Example: infantry with range 6 crosses three road cells (2 each) but only one
				// forest cell (4).
				if (cost >= 99 || dist [c] + cost > range || dist [c] + cost >= dist [n])
					continue;
				// A cell enters the list once; a later cheaper cost updates dist in place, and the
				// lowest-cost pick sees it.
				if (dist [n] == int.MaxValue)
					open.Add (n);
				dist [n] = dist [c] + cost;
				prev [n] = c;
			}
		}
		return s;
	}

	public static Vector3[] HexesToMove (Vector3 pos, eUnitType type, int range)
	{
		int s = Search (pos, type, range);
		List<Vector3> l = new List<Vector3> ();
		// Lists reachable cells, leaving out the start and occupied cells.
		for (int i = 0; i < dist.Length; i++)
			if (i != s && dist [i] <= range && UnitManager.GetUnitAt (Cube (i)) == null)
				l.Add (Cube (i));
		return l.Count > 0 ? l.ToArray () : null;
	}

	public static Vector3[] GetPath (Vector3 start, Vector3 end, eUnitType type)
	{
		// The range is practically unbounded. The path excludes the start, includes the end (which
		// may be occupied) and is built by walking prev back.
		int s = Search (start, type, 100000);
		int e = Index (end);
		if (s < 0 || e < 0 || e == s || dist [e] == int.MaxValue)
			return null;
		List<Vector3> l = new List<Vector3> ();
		for (; e != s; e = prev [e])
			l.Insert (0, Cube (e));
		return l.ToArray ();
	}

	// line of sight: no rock or house between the two cells
	public static bool IsVisible (Vector3 from, Vector3 to)
	{
		int n = Distance (from, to);
		Vector3 a = Cube2World (from) + new Vector3 (0.01f, 0, 0.01f), b = Cube2World (to);
		// Only the n-1 points between the ends are sampled, so neighbouring cells are always
		// visible and the end cells never block; at distance 3 the samples are at 1/3 and 2/3.
		for (int i = 1; i < n; i++)
		{
			eMapObject o = Get (World2Cube (Vector3.Lerp (a, b, (float)i / n)));
			if (o == eMapObject.noMoveNoShoot || o == eMapObject.house)
				return false;
		}
		return true;
	}
}
