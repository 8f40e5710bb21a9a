/*
 * Drives the house screen (UI_House), the jeweller and the gem counter through a scene built by
 * hand. The helpers create named children that carry the text meshes, buttons and renderers the
 * house reads. Open shows a building from a hidden screen, and Click fakes a released press for
 * one frame. The tests then read texts, button states and progress materials, and check gold,
 * gems, levels and unit counts in Player and Upgrades. Those values carry over from one step of a
 * test to the next, so every step starts from what the previous one left.
 */
using UnityEngine;
using Xunit;

public class BaseTests : GameTest
{

	/// <summary>
	/// Makes a named child of p, so each part of the screen can be found by name under the house
	/// object.
	/// </summary>
	static GameObject Obj(GameObject p, string n)
	{
		GameObject g = new GameObject(n);
		g.transform.parent = p.transform;
		return g;
	}

	/// <summary>
	/// Uses the non-generic AddComponent and casts the result back to T.
	/// </summary>
	static T Part<T>(GameObject p, string n) where T : Component { return Obj(p, n).AddComponent(typeof(T)) as T; }

	/// <summary>
	/// Description, soldier and jeweller texts also get an MUI_Text next to their TextMesh; the
	/// name and price texts stay plain TextMeshes.
	/// </summary>
	static TextMesh Text(GameObject p, string n)
	{
		TextMesh t = Part<TextMesh>(p, n);
		t.gameObject.AddComponent<MUI_Text>();
		return t;
	}

	/// <summary>
	/// The button calls the named function on p, which is the house object here; Build and Upgrade
	/// both call "Upgrade".
	/// </summary>
	static GameObject Button(GameObject p, string n, string function)
	{
		MUI_click_CallFunction_String b = Part<MUI_click_CallFunction_String>(p, n);
		b.target = p;
		b.function = function;
		return b.gameObject;
	}

	/// <summary>
	/// hitObjectUp marks the object under a released press. It is cleared after the one frame so
	/// later frames don't see the click again.
	/// </summary>
	static void Click(GameObject button)
	{
		MUI_Input.hitObjectUp = button;
		EngineLoop.Frame();
		MUI_Input.hitObjectUp = null;
	}

	/// <summary>
	/// Fills every field UI_House uses. The final frame lets the house start before any test opens
	/// it.
	/// </summary>
	static UI_House House()
	{
		GameObject g = new GameObject("UI_House");
		UI_House h = g.AddComponent<UI_House>();
		h.ingameUI = new GameObject("IngameUI");
		h.textName = Part<TextMesh>(g, "Name"); h.textDescription = Text(g, "Description");
		h.textSName = Part<TextMesh>(g, "SName"); h.textSoldier = Text(g, "Soldier");
		h.uPrice = Part<TextMesh>(g, "UPrice"); h.rPrice = Part<TextMesh>(g, "RPrice");
		h.unit1Text = Part<TextMesh>(g, "Unit1"); h.unit2Text = Part<TextMesh>(g, "Unit2");
		h.soldierBox = Obj(g, "SoldierBox");
		h.upgradeButton = Button(g, "Upgrade", "Upgrade");
		h.buildButton = Button(g, "Build", "Upgrade");
		h.recruitButton = Button(g, "Recruit", "Recruit");
		h.portrait = Part<MeshRenderer>(g, "Portrait");
		h.progressL = Part<MeshRenderer>(g, "ProgressL"); h.progressU = Part<MeshRenderer>(g, "ProgressU");
		h.progressMat = new Material[] { Resources.Load("Party/hexPlayer") as Material };
		EngineLoop.Frame();
		return h;
	}

	/// <summary>
	/// Hiding the screen first means Open always starts from a hidden house, as after a Build
	/// closes it; the frame lets the house fill its texts before they are read.
	/// </summary>
	static void Open(UI_House h, eUpgrade u)
	{
		h.gameObject.SetActive(false);
		UI_House.Open(u);
		EngineLoop.Frame();
	}

	/// <summary>
	/// An active button whose click component is disabled counts as off, as does an inactive one.
	/// </summary>
	static bool On(GameObject button) { return button.activeSelf && button.GetComponent<MUI_click_CallFunction_String>().enabled; }

	[Fact]
	public void HouseBuildsUpgradesRecruitsAndTheJewellerSellsGems()
	{
		UI_House h = House();
		GameObject jg = new GameObject("Jeweller");
		jg.SetActive(false);
		UI_Jeveler jeweller = jg.AddComponent<UI_Jeveler>();
		jeweller.text = Text(jg, "Text");
		UI_Gem gem = new GameObject("Gems").AddComponent<UI_Gem>();
		gem.text = Part<TextMesh>(gem.gameObject, "Text");
		UParam militia = Upgrades.GetParam((int)eUpgrade.human_Militia);

		// With no gems the Build button is off, and clicking it anyway leaves the militia at level
		// 0.
		Open(h, eUpgrade.human_Militia);
		Assert.Equal("Militia Barracks", h.textName.text);
		Assert.Equal("Trains the militia.\nLevel: 0\n\nBuild: 1 gem", h.textDescription.text);
		Assert.False(On(h.buildButton));
		Assert.False(h.soldierBox.activeSelf);
		Click(h.buildButton);
		Assert.Equal(0, militia.GetVal());

		// A buy with no gold only changes the message. After 1000 gold, one buy costs 250 (1000 -
		// 250 = 750) and raises the next price to 350.
		jg.SetActive(true);
		Assert.Equal("Buy a gem for 250 gold\nThe price rises with each gem", jeweller.text.text);
		jeweller.Buy();
		Assert.Equal("Buy a gem for 250 gold\nNot enough gold", jeweller.text.text);
		gem.AddGold(1000);
		jeweller.Buy();
		Assert.Equal("Buy a gem for 350 gold\nGems purchased", jeweller.text.text);
		Assert.Equal(750, Player.GetGold());
		// The gem counter shows the new gem only after a little over a second has run.
		EngineLoop.RunFor(1.1f);
		Assert.Equal("1", gem.text.text);

		// Building spends the one gem, sets level 1, closes the house and shows the ingame UI.
		Open(h, eUpgrade.human_Militia);
		Assert.True(On(h.buildButton));
		Click(h.buildButton);
		Assert.Equal(1, militia.GetVal());
		Assert.Equal(0, Player.GetGems());
		Assert.False(h.gameObject.activeSelf);
		Assert.True(h.ingameUI.activeSelf);

		// At level 1 an upgrade needs 2 gems, so that button is off. Recruiting the first militia
		// costs 80: 750 - 80 = 670.
		Open(h, eUpgrade.human_Militia);
		Assert.EndsWith("Upgrade: 2 gems", h.textDescription.text);
		Assert.False(On(h.upgradeButton));
		Assert.Equal("Militia", h.textSName.text);
		Assert.Equal("80", h.rPrice.text);
		Assert.StartsWith("1\n4\n80\n", h.unit1Text.text);
		Assert.StartsWith("2\n", h.unit2Text.text);
		Assert.Equal(0.2f, h.progressL.material.GetFloat("_progress"));
		Click(h.recruitButton);
		Assert.Equal(670, Player.GetGold());
		Assert.Equal(1, militia.GetUnitsCount());

		// 670 - 600 leaves 70, below the second recruit's price of 120. The button is off, a click
		// adds no unit and the house stays open; the upgrade progress reads one unit of six.
		Player.AddGold(-600);
		Open(h, eUpgrade.human_Militia);
		Assert.Equal("120", h.rPrice.text);
		Assert.False(On(h.recruitButton));
		Click(h.recruitButton);
		Assert.Equal(1, militia.GetUnitsCount());
		Assert.True(h.gameObject.activeSelf);
		Assert.Equal(1f / 6, h.progressU.material.GetFloat("_progress"));
	}

	[Fact]
	public void BuildingWithoutItsPreviousBuildingRefuses()
	{
		// Calling Upgrade directly, without the button, still refuses while the Militia Barracks
		// is missing, and the 5 gems stay.
		UI_House h = House();
		Player.AddGems(5);
		Open(h, eUpgrade.human_Crossbow);
		Assert.EndsWith("Build: 1 gem\nRequires: Militia Barracks", h.textDescription.text);
		Assert.False(On(h.buildButton));
		h.Upgrade();
		Assert.Equal(0, Player.GetUpgrade(eUpgrade.human_Crossbow));
		Assert.Equal(5, Player.GetGems());
	}

	[Fact]
	public void RecruitingStopsAtSix()
	{
		UI_House h = House();
		Player.AddGold(5000);
		// The level is set straight on the param, so no build is needed.
		Upgrades.GetParam((int)eUpgrade.human_Militia).SetVal(1);
		Open(h, eUpgrade.human_Militia);
		// Reopening after each recruit refreshes the button. The loop ends when the button goes
		// off or is hidden.
		while (On(h.recruitButton))
		{
			h.Recruit();
			Open(h, eUpgrade.human_Militia);
		}
		Assert.Equal(6, Upgrades.GetParam((int)eUpgrade.human_Militia).GetUnitsCount());
		// Prices rise by 40 from 80: 80 + 120 + 160 + 200 + 240 + 280 = 1080, which is 80 * 27 /
		// 2, leaving 3920.
		Assert.Equal(5000 - 80 * (2 + 3 + 4 + 5 + 6 + 7) / 2, Player.GetGold());
		Assert.True(h.soldierBox.activeSelf);
		Assert.False(h.recruitButton.activeSelf);
	}
}
