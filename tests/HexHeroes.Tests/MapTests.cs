/*
 * Checks Map geometry, move costs, paths and line of sight on the map that Battle lays out. C is
 * short for Battle.C.
 */
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
	static Vector3 C(int col, int row) { return Battle.C(col, row); }

	[Fact]
	public void CoordinatesDistancesAndRanges()
	{
		new Battle();
		Vector3 c = C(4, 2);
		Assert.Equal(3, Map.Distance(C(0, 0), C(3, 0)));
		// One ring holds the centre and 6 neighbours, the ring at exactly 2 holds 12, and the
		// corner C(0, 0) has only 3 hexes within 1.
		Assert.Equal(7, Map.HexesInRange(c, 1).Length);
		Assert.Equal(12, Map.HexesInRanges(c, 2, 2).Length);
		Assert.Equal(3, Map.HexesInRange(C(0, 0), 1).Length);
		// Within 5 of C(5, 0) the highest ground is the hill, at height 4.
		Assert.Equal(4f, Map.GetHMax(Map.Cube2World(C(5, 0)), 5));
	}

	[Fact]
	public void RoadsAreCheapForestsDearForHorsesAndRocksClosed()
	{
		new Battle();
		// With 6 points, infantry gets three hexes along the road but not across the plain in row
		// 5. Infantry can enter the forest with 4 points and cavalry cannot.
		Assert.Contains(C(3, 4), Map.HexesToMove(C(0, 4), eUnitType.infantry, 6));
		Assert.DoesNotContain(C(3, 5), Map.HexesToMove(C(0, 5), eUnitType.infantry, 6));
		Assert.Contains(C(3, 3), Map.HexesToMove(C(2, 3), eUnitType.infantry, 4));
		Assert.DoesNotContain(C(3, 3), Map.HexesToMove(C(2, 3), eUnitType.calvary, 4));
		// Even 12 points don't reach the rocks. With 1 point nothing can be reached and the result
		// is null.
		Assert.DoesNotContain(C(3, 1), Map.HexesToMove(C(2, 1), eUnitType.infantry, 12));
		Assert.Null(Map.HexesToMove(C(2, 1), eUnitType.infantry, 1));
	}

	[Fact]
	public void PathGoesAroundRocksAndUnits()
	{
		new Battle();
		Battle.Add("Resources/Units/Unit_Infantry_1_2", eParty.enemy, 3, 0);
		EngineLoop.Frames(10);
		Vector3[] path = Map.GetPath(C(2, 1), C(4, 1), eUnitType.infantry);
		Vector3 prev = C(2, 1);
		// Every step moves one hex and avoids rocks and the enemy on C(3, 0), and the last step is
		// the target.
		foreach (Vector3 p in path)
		{
			Assert.Equal(1, Map.Distance(prev, p));
			Assert.NotEqual(eMapObject.noMoveNoShoot, Map.Get(p));
			Assert.NotEqual(C(3, 0), p);
			prev = p;
		}
		Assert.Equal(C(4, 1), prev);
		// A path to a rock hex is null.
		Assert.Null(Map.GetPath(C(2, 1), C(3, 1), eUnitType.infantry));
	}

	[Fact]
	public void RocksBlockTheLineOfSight()
	{
		new Battle();
		// The rocks in column 3 hide C(4, 2) from C(2, 1). The open road and the top row leave
		// their ends in sight of each other.
		Assert.False(Map.IsVisible(C(2, 1), C(4, 2)));
		Assert.True(Map.IsVisible(C(0, 4), C(7, 4)));
		Assert.True(Map.IsVisible(C(2, 0), C(4, 0)));
	}
}
