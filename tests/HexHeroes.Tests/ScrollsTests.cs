/*
 * Scrolls keeps a count per type: adding sums the counts and removing takes one, failing when
 * there are none. A type left at zero is absent from the JSON save and loads as 0.
 */
using UnityEngine;
using Xunit;

public class ScrollsTests : GameTest
{
	[Fact]
	public void AddAndRemoveOne()
	{
		var s = new Scrolls();
		s.AddScroll(eScroll.fireRain, 2);
		s.AddScroll(eScroll.fireRain, 1);
		Assert.Equal(3, s.GetScrollAmount(eScroll.fireRain));
		Assert.True(s.RemoveOneScroll(eScroll.fireRain));
		Assert.Equal(2, s.GetScrollAmount(eScroll.fireRain));
		Assert.False(s.RemoveOneScroll(eScroll.rage));
	}

	[Fact]
	public void SaveAndLoadRoundTripThroughJson()
	{
		var s = new Scrolls();
		s.AddScroll(eScroll.fireRain, 3);
		s.AddScroll(eScroll.rage, 1);
		s.RemoveOneScroll(eScroll.rage);
		string text = s.GetSave().ToString();

		var loaded = new Scrolls();
		loaded.LoadSave(new JSONObject(text));
		Assert.Equal(3, loaded.GetScrollAmount(eScroll.fireRain));
		Assert.Equal(0, loaded.GetScrollAmount(eScroll.rage));
		Assert.DoesNotContain("rage", text);
	}
}
