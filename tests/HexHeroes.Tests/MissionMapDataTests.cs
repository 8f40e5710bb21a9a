/*
 * Checks the mission tree held by MissionManager and the stars per mission. GetPrevious gives a
 * mission's parent, or an empty string for a root or the tutorial. A second manager is built by
 * hand with two nested missions that share a save ID, and its non-public InitLocal is called
 * through reflection so the conflict gets logged.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class MissionMapDataTests : GameTest
{

	[Fact]
	public void TreeAndStars()
	{
		Assert.Equal("mission_101", MissionManager.GetPrevious("mission_102"));
		Assert.Equal("mission_101", MissionManager.GetPrevious("mission_104"));
		Assert.Equal(string.Empty, MissionManager.GetPrevious("mission_101"));
		Assert.Equal(string.Empty, MissionManager.GetPrevious(MissionManager.instance.tutorialMission));
		Assert.DoesNotContain(EngineLoop.log, l => l.Contains("Save ID conflict"));

		// Four stars go to mission_102 but it reads 3, so stars past three are not counted; with
		// mission_301's one star the total is 4.
		for (int i = 0; i < 4; i++) MissionManager.AddStar("mission_102");
		MissionManager.AddStar("mission_301");
		Assert.Equal(3, MissionManager.GetStars("mission_102"));
		Assert.Equal(4, MissionManager.GetAllStars());
		Assert.True(Player.HasMission("mission_301"));
		Assert.False(Player.HasMission("mission_302"));
	}

	static MissionData AddMission(Transform parent, string name, int saveID)
	{
		MissionData d = new GameObject(name).AddComponent<MissionData>();
		d.transform.parent = parent;
		d.scene_name = name;
		d.saveID = saveID;
		return d;
	}

	[Fact]
	public void SaveIDConflictIsReported()
	{
		MissionManager m = new GameObject("Missions").AddComponent<MissionManager>();
		AddMission(AddMission(m.transform, "m_a", 5).transform, "m_b", 5);
		typeof(MissionManager).GetMethod("InitLocal", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m, null);
		Assert.Contains(EngineLoop.log, l => l.Contains("Save ID conflict for: m_a and m_b"));
		Assert.Equal("m_a", MissionManager.data[1].Previous());
	}
}
