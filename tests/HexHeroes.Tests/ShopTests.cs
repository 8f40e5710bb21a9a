/*
 * Checks the in-app shop and the offer wall. The catalogue holds the consumables plus one
 * non-consumable item for each upgrade that has a sku. A purchase applies its goods to the profile
 * and saves them, owned items are not given twice, and the purchase button waits for approval. The
 * offer wall reads offers from the config in the current language, checks installs, opens store
 * links, downloads icons and pays each app's gold once. Each test starts with ads on and the
 * static texture cache emptied.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Receives the purchase callback by its message name and keeps the sku.
/// </summary>
public class PurchaseReceiver : MonoBehaviour
{
	public string sku;
	public void OnPurchased(string s) { sku = s; }
}

/// <summary>
/// Counts how often the wall's refresh callback runs.
/// </summary>
public class RefreshCounter : Boo.Lang.ICallable
{
	public int calls;
	public object Call(object[] args) { calls++; return null; }
}

public class ShopTests : GameTest
{
	public ShopTests()
	{
		AdsManager.adsRemoved = false;
		((List<OfferTextureCache>)typeof(OfferWall).GetField("textureCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	public override void Dispose() { Platform.google = false; base.Dispose(); }

	/// <summary>
	/// Finds an upgrade's item by IAPSku.prefix plus the upgrade's sku.
	/// </summary>
	static IAPSkuItem Item(eUpgrade u) { return IAPSku.FindItem(IAPSku.prefix + Upgrades.GetParam((int)u).sku); }

	/// <summary>
	/// Hands the catalogue item straight to the purchase handler, with no store step.
	/// </summary>
	static void Buy(string sku) { IAPSku.OnPurchasedItem(IAPSku.FindItem(sku)); }

	[Fact]
	public void CatalogueListsConsumablesAndEveryUpgradeWithASku()
	{
		foreach (string sku in new[] { IAPSku.sku_hexheroes_gems_5, IAPSku.sku_hexheroes_gold_1000, IAPSku.sku_hexheroes_scroll_rage, IAPSku.sku_hexheroes_potion_heal })
			Assert.True(IAPSku.IsConsumable(sku));
		int upgrades = 0;
		// Ids 1 to 306 are scanned. Each upgrade with a sku has a non-consumable item under the
		// upper-cased prefix plus sku, carrying the id and price text; the catalogue holds these
		// plus 9 other items.
		for (int i = 1; i < 307; i++)
		{
			UParam u = Upgrades.GetParam(i);
			if (!u || u.sku == "") continue;
			upgrades++;
			IAPSkuItem item = IAPSku.FindItem((IAPSku.prefix + u.sku).ToUpper());
			Assert.False(item.consumable);
			Assert.Equal(i, item.customValInt1);
			Assert.Equal(u.skuPrice, item.priceInfo);
		}
		Assert.True(upgrades > 5);
		Assert.Equal(9 + upgrades, IAPSku.GetAllItems().Length);
		Assert.Null(IAPSku.FindItem("sku_unknown"));
		Assert.False(IAPSku.IsConsumable("sku_unknown"));

		Assert.False(IAPSku.IsNonConsumablePurchased(IAPSku.sku_hexheroes_remove_ads));
		// Remove ads counts as purchased once its upgrade has value 1.
		Upgrades.GetParam((int)eUpgrade.removeAds).SetVal(1);
		Assert.True(IAPSku.IsNonConsumablePurchased(IAPSku.sku_hexheroes_remove_ads));
	}

	[Fact]
	public void PurchasesGiveTheItemAndAreSaved()
	{
		Buy(IAPSku.sku_hexheroes_gems_10);
		Buy(IAPSku.sku_hexheroes_gold_500);
		Buy(IAPSku.sku_hexheroes_potion_heal);
		IAPSku.OnPurchasedItem(Item(eUpgrade.dwarf_Race));

		// After a reset and a fresh profile the purchases are still there, and the one heal potion
		// reads as 11 healing scrolls.
		EngineLoop.Reset();
		FreshProfile();
		Assert.Equal(10, Player.GetGems());
		Assert.Equal(500, Player.GetGold());
		Assert.Equal(11, Player.GetScrolls().GetScrollAmount(eScroll.healing_100));
		Assert.Equal(Upgrades.GetParam((int)eUpgrade.dwarf_Race).maxVal, Player.GetUpgrade(eUpgrade.dwarf_Race));
	}

	[Fact]
	public void RemoveAdsTellsTheAdsServiceAndAnOwnedItemIsNotGivenTwice()
	{
		// The first remove-ads purchase tells the ads manager; buying it again once owned changes
		// nothing.
		Buy(IAPSku.sku_hexheroes_remove_ads);
		Assert.True(AdsManager.adsRemoved);
		AdsManager.adsRemoved = false;
		Buy(IAPSku.sku_hexheroes_remove_ads);
		Assert.False(AdsManager.adsRemoved);
	}

	[Fact]
	public void EveryPremiumUnitGivesAllTemplarsAndAllTemplarsGivesThem()
	{
		// allTemplars stays 0 until the last premium unit is bought; after a clear, buying
		// allTemplars alone sets each of them to its max.
		foreach (eUpgrade u in UParam.allTemplarsUpgrades)
		{
			Assert.Equal(0, Player.GetUpgrade(eUpgrade.allTemplars));
			IAPSku.OnPurchasedItem(Item(u));
		}
		Assert.True(Player.GetUpgrade(eUpgrade.allTemplars) > 0);

		Player.ClearSave(false);
		IAPSku.OnPurchasedItem(Item(eUpgrade.allTemplars));
		foreach (eUpgrade u in UParam.allTemplarsUpgrades)
			Assert.Equal(Upgrades.GetParam((int)u).maxVal, Player.GetUpgrade(u));
	}

	/// <summary>
	/// The button is built inactive so it starts with its sku, price text, callback and show/hide
	/// lists set; two frames let it fill in the price.
	/// </summary>
	static IAP_click_Purchase NewButton(string sku, GameObject[] hide, GameObject[] show)
	{
		GameObject go = new GameObject("Buy");
		go.SetActive(false);
		IAP_click_Purchase b = go.AddComponent<IAP_click_Purchase>();
		b.sku = sku;
		b.setPriceText = new GameObject("Price").AddComponent<TextMesh>();
		b.callbackAfterPurchaseObjects = new[] { new GameObject("Shop").AddComponent<PurchaseReceiver>().gameObject };
		b.callbackAfterPurchaseFunction = "OnPurchased";
		b.hideObjectsIfPurchased = hide;
		b.showObjectsIfPurchased = show;
		go.SetActive(true);
		EngineLoop.Frames(2);
		return b;
	}

	[Fact]
	public void PurchaseButtonBuysOnlyWhatThePlayerPaidFor()
	{
		IAP_click_Purchase b = NewButton(IAPSku.sku_hexheroes_gold_100, new GameObject[0], new GameObject[0]);
		Assert.Equal("0.99$", b.setPriceText.text);
		// A click only leaves the sku pending; gold comes with ApprovePendingPurchase, which also
		// calls OnPurchased on the callback objects.
		b.Click();
		EngineLoop.Frames(5);
		Assert.Equal(IAPSku.sku_hexheroes_gold_100, IAPManager.Instance().pendingSku);
		Assert.Equal(0, Player.GetGold());

		IAPManager.Instance().ApprovePendingPurchase();
		Assert.Equal(100, Player.GetGold());
		Assert.Equal(IAPSku.sku_hexheroes_gold_100, b.callbackAfterPurchaseObjects[0].GetComponent<PurchaseReceiver>().sku);
	}

	[Fact]
	public void PurchaseButtonShowsAnOwnedItemAsBought()
	{
		// With remove ads owned, the button hides the price, shows the bought marker and starts no
		// purchase on click.
		Upgrades.GetParam((int)eUpgrade.removeAds).SetVal(1);
		GameObject price = new GameObject("PriceTag"), bought = new GameObject("Bought");
		bought.SetActive(false);
		IAP_click_Purchase b = NewButton(IAPSku.sku_hexheroes_remove_ads, new[] { price }, new[] { bought });
		Assert.False(price.activeSelf);
		Assert.True(bought.activeSelf);
		b.Click();
		Assert.Null(IAPManager.Instance().pendingSku);
	}

	// ---- offer wall: offers of the config server (GameConfig), Google build
	static OfferWall NewWall()
	{
		Platform.google = true;
		OfferWall wall = new GameObject("OfferWall").AddComponent<OfferWall>();
		// Runs frames until the wall reports it is initialized, at most 500.
		for (int i = 0; i < 500 && !wall.IsInitializationFinished(); i++) EngineLoop.Frame();
		return wall;
	}

	[Fact]
	public void OffersComeFromTheConfigInTheCurrentLanguage()
	{
		// With the language set to DE, castles comes with its German name and description, while
		// dragons reads Dragon Riders.
		Trl.SetLanguage("DE");
		OfferWall wall = NewWall();
		OfferWallItem castles = wall.GetOfferByID("castles"), dragons = wall.GetOfferByID("dragons");
		Assert.Equal(2, wall.GetOfferItems().Length);
		Assert.Equal("Burgenbauer", castles.name);
		Assert.Equal("Installiere Burgenbauer\nund erhalte 500 Gold", castles.description);
		Assert.Equal("Dragon Riders", dragons.name);
		Assert.Equal("com.example.castles", castles.bundleID);
		Assert.Equal(500, castles.goldReward);
	}

	[Fact]
	public void InstallCheckAndOpenButton()
	{
		// The dragons bundle is marked installed before the wall starts. No CheckAppInstalled
		// object is left once the checks end, and the open button appears only after a player save
		// exists.
		OfferWall.FakeEditorInstall("com.example.dragons");
		OfferWall wall = NewWall();
		Assert.True(wall.GetOfferByID("dragons").installed);
		Assert.False(wall.GetOfferByID("castles").installed);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(CheckAppInstalled)));
		Assert.False(wall.IsOpenButtonVisible()); // no game yet
		Player.SaveToDisk();
		Assert.True(wall.IsOpenButtonVisible());
	}

	[Fact]
	public void RewardsAreGivenOnceAndKept()
	{
		OfferWall wall = NewWall();
		Player.SaveToDisk();
		// With every reward given the open button hides. The saved prefs keep the rewarded flag
		// through a reset, and a rewarded offer is not checked for install again.
		foreach (OfferWallItem offer in wall.GetOfferItems()) wall.GiveAppReward(offer);
		Assert.False(wall.IsOpenButtonVisible());
		PlayerPrefs.Save();

		EngineLoop.Reset();
		wall = NewWall();
		Assert.True(wall.GetOfferByID("castles").rewarded);
		Assert.False(wall.GetOfferByID("castles").installedCheckReceived); // not checked again
		Assert.False(wall.IsOpenButtonVisible());
	}

	[Fact]
	public void InstallAppOpensTheLinkAndRefreshes()
	{
		OfferWall wall = NewWall();
		OfferWallItem castles = wall.GetOfferByID("castles");
		RefreshCounter refresh = new RefreshCounter();
		// InstallApp opens the offer's store link at once; once the install shows up, within about
		// a second, it calls refresh once.
		wall.StartCoroutine(wall.InstallApp(castles, refresh));
		Assert.Equal("https://example.com/castles/android", Application.openedURL);
		OfferWall.FakeEditorInstall(castles.bundleID);
		EngineLoop.RunFor(1f);
		EngineLoop.Frames(3);
		Assert.Equal(1, refresh.calls);
		Assert.True(wall.GetOfferByID("castles").installed);
	}

	[Fact]
	public void IconIsDownloadedFromTheServerOrMarkedFailed()
	{
		OfferWall wall = NewWall();
		OfferWallItem castles = wall.GetOfferByID("castles");
		// An offer whose icon file the server lacks ends with the failed flag, while the castles
		// icon downloads.
		OfferWallItem missing = new OfferWallItem { iconFile = "missing.png" };
		wall.StartCoroutine(wall.DownloadIconTexture(castles));
		wall.StartCoroutine(wall.DownloadIconTexture(missing));
		EngineLoop.Frames(20);
		Assert.True((bool)castles.iconTexture);
		Assert.False(castles.iconTextureDownloadFailed);
		Assert.True(missing.iconTextureDownloadFailed);
	}

	// the window as a scene holds it: a template row with its parts, the buttons calling the window
	static GameObject RowPart(UI_OfferWall ui, string name, string function = null)
	{
		// Adds a part to the template row; given a function name, the part becomes a button that
		// calls it on the window.
		GameObject go = new GameObject(name);
		go.transform.parent = ui.row.group.transform;
		if (function == null) return go;
		MUI_click_CallFunction_String b = go.AddComponent<MUI_click_CallFunction_String>();
		b.target = ui.gameObject;
		b.function = function;
		return go;
	}

	static UI_OfferWall NewWindow()
	{
		GameObject go = new GameObject("UI_OfferWall");
		go.SetActive(false);
		UI_OfferWall ui = go.AddComponent<UI_OfferWall>();
		ui.window = new GameObject("Window");
		ui.window.SetActive(false);
		ui.openButton = new GameObject("Open");
		ui.row = new OfferWallItemObject { group = new GameObject("Row") };
		ui.row.group.transform.parent = ui.window.transform;
		ui.row.name = RowPart(ui, "Name").AddComponent<TextMesh>();
		ui.row.installInfo = RowPart(ui, "Info").AddComponent<TextMesh>();
		ui.row.icon = RowPart(ui, "Icon");
		ui.row.icon.AddComponent<MeshRenderer>();
		ui.row.button = RowPart(ui, "Install", "Install");
		ui.row.descriptionButton = RowPart(ui, "Description", "ShowDescription");
		ui.row.nextPos = RowPart(ui, "Next");
		// Next marks where the following row goes, 3 units down on z.
		ui.row.nextPos.transform.position = new Vector3(0, 0, -3);
		go.SetActive(true);
		return ui;
	}

	[Fact]
	public void TheWindowListsTheOffersAndAnInstalledAppGivesItsGoldOnce()
	{
		// With a save and castles installed, starting the wall pays castles' 500 gold at once;
		// dragons is not installed, so the open button shows.
		Player.SaveToDisk();
		OfferWall.FakeEditorInstall("com.example.castles");
		UI_OfferWall ui = NewWindow();
		NewWall();
		EngineLoop.Frame();
		Assert.Equal(500, Player.GetGold()); // the dragons are not installed
		Assert.True(ui.openButton.activeSelf);
		ui.Open();
		EngineLoop.Frames(20);
		// Rows follow the offer order: castles, marked as rewarded, then dragons with its install
		// text.
		Assert.Equal(new[] { "Castle Builders", "Reward received", "Dragon Riders", "Install it and get 300 gold" },
			ui.window.GetComponentsInChildren<TextMesh>().Select(t => t.text));
		Transform dragons = ui.window.transform.GetChild(2);
		Assert.Equal(new Vector3(0, 0, -3), dragons.position);
		Assert.NotNull(dragons.Find("Icon").renderer.material.GetTexture("_MainTex"));

		// Installing dragons and clicking its button pays 300 more, 800 in all, and the open
		// button hides. After a reset, no gold is paid twice.
		OfferWall.FakeEditorInstall("com.example.dragons");
		dragons.Find("Install").GetComponent<MUI_click_CallFunction_String>().Click();
		EngineLoop.RunFor(1f);
		Assert.Equal(800, Player.GetGold());
		Assert.False(ui.openButton.activeSelf);

		EngineLoop.Reset();
		FreshProfile();
		NewWindow();
		NewWall();
		EngineLoop.Frame();
		Assert.Equal(800, Player.GetGold());
	}
}
