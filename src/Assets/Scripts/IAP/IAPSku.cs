/*
 * Builds a store item catalogue once and applies each item's reward when a purchase is reported.
 * FillAllItems lists fixed consumable packs, then adds one non-consumable item for each upgrade id
 * from 1 to 306 that has a non-empty sku. Each item carries a CallableAction that routes to one of
 * the Purchase methods, which read customValInt1 as an amount, a scroll type or an upgrade id.
 * OnPurchasedItem runs that callback and then forces a save. Whether a non-consumable is owned is
 * read from the player's upgrade values by IsNonConsumablePurchased.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Pairs an upgrade with a sku string; it is Serializable so Unity can store it in serialized data.
/// </summary>
[Serializable]
public class USkuPair
{
	public eUpgrade upgrade;
	public string sku;
}

/// <summary>
/// Adapts a typed Action&lt;T&gt; to the untyped ICallable interface, so a callback can be stored
/// as ICallable and invoked with an object array.
/// </summary>
public class CallableAction<T> : Boo.Lang.ICallable
{
	protected Action<T> action;

	public CallableAction(Action<T> action)
	{
		this.action = action;
	}

	public object Call(object[] args)
	{
		// Only the first argument is used and it is cast to T, so callers must pass at least one
		// element of that type; null is always returned.
		action((T)args[0]);
		return null;
	}
}

[Serializable]
public class IAPSku
{
	[NonSerialized]
	public static string system_prefix = "";
	/// <summary>
	/// Static initializers run in textual order, so prefix reads system_prefix once at type
	/// initialization; assigning system_prefix later does not change prefix or the sku strings
	/// built from it.
	/// </summary>
	[NonSerialized]
	public static string prefix = system_prefix + "sku_hexheroes_";

	[NonSerialized]
	public static string sku_hexheroes_remove_ads = prefix + "remove_ads";
	[NonSerialized]
	public static string sku_hexheroes_gems_5 = prefix + "gems_5";
	[NonSerialized]
	public static string sku_hexheroes_gems_10 = prefix + "gems_10";
	[NonSerialized]
	public static string sku_hexheroes_gems_20 = prefix + "gems_20";
	[NonSerialized]
	public static string sku_hexheroes_gold_100 = prefix + "gold_100";
	[NonSerialized]
	public static string sku_hexheroes_gold_500 = prefix + "gold_500";
	[NonSerialized]
	public static string sku_hexheroes_gold_1000 = prefix + "gold_1000";
	[NonSerialized]
	public static string sku_hexheroes_scroll_fire_rain = prefix + "scroll_fire_rain";
	[NonSerialized]
	public static string sku_hexheroes_scroll_rage = prefix + "scroll_rage";
	[NonSerialized]
	public static string sku_hexheroes_potion_heal = prefix + "potion_heal";
	
	/// <summary>
	/// Filled once by GetAllItems and then returned to every caller as the same array.
	/// </summary>
	[NonSerialized]
	protected static IAPSkuItem[] allItemsCached = null;

	protected static void FillAllItems(List<IAPSkuItem> items)
	{
		items.Clear();

		// In the consumable packs, the last argument carries the gem count, gold count or eScroll
		// value that the attached callback reads back from the item.
		items.AddRange(new IAPSkuItem[]
		{
			new IAPSkuItem(sku_hexheroes_gems_5, true, "1.49$/1.99$", new CallableAction<IAPSkuItem>(PurchaseGems), 5),
			new IAPSkuItem(sku_hexheroes_gems_10, true, "2.49$/2.99$", new CallableAction<IAPSkuItem>(PurchaseGems), 10),
			new IAPSkuItem(sku_hexheroes_gems_20, true, "4.49$/4.99$", new CallableAction<IAPSkuItem>(PurchaseGems), 20),
			
			new IAPSkuItem(sku_hexheroes_gold_100, true, "0.99$", new CallableAction<IAPSkuItem>(PurchaseGold), 100),
			new IAPSkuItem(sku_hexheroes_gold_500, true, "3.99$", new CallableAction<IAPSkuItem>(PurchaseGold), 500),
			new IAPSkuItem(sku_hexheroes_gold_1000, true, "6.99$", new CallableAction<IAPSkuItem>(PurchaseGold), 1000),
			
			new IAPSkuItem(sku_hexheroes_scroll_fire_rain, true, "3.99$", new CallableAction<IAPSkuItem>(PurchaseScroll), (int)eScroll.fireRain),
			new IAPSkuItem(sku_hexheroes_scroll_rage, true, "3.99$", new CallableAction<IAPSkuItem>(PurchaseScroll), (int)eScroll.rage),
			new IAPSkuItem(sku_hexheroes_potion_heal, true, "2.99$", new CallableAction<IAPSkuItem>(PurchaseScroll), (int)eScroll.healing_100),
		});

		// fill all upgrades - uparam must exist
		for (int i = 1; i < 307; i++)
		{
			// Upgrades with no param or an empty sku are skipped. Each remaining upgrade's sku is
			// stored without the prefix, which is prepended here, and the upgrade id i is kept for
			// PurchaseUpgrade.
			var upgrade = Upgrades.GetParam(i);
			if (!upgrade || upgrade.sku == "")
				continue;

			items.Add(new IAPSkuItem(prefix + upgrade.sku, false, upgrade.skuPrice, new CallableAction<IAPSkuItem>(PurchaseUpgrade), i));
		}
	}

	/// <summary>
	/// Scans the same id range as FillAllItems and matches prefix + upgrade.sku exactly, which is
	/// case-sensitive, unlike FindItem. The first match decides: the item counts as purchased when
	/// the player's upgrade value is above zero. A sku with no match, including every consumable,
	/// logs an error and returns false.
	/// </summary>
	public static bool IsNonConsumablePurchased(string sku)
	{
		for (int i = 1; i < 307; i++)
		{
			var upgrade = Upgrades.GetParam(i);
			if (upgrade) if (prefix + upgrade.sku == sku)
				return Player.GetUpgrade((eUpgrade)i) > 0;
		}

		Debug.LogError("IAPSku.IsNonConsumablePurchased - unknown/or consumable sku " + sku);
		return false;
	}

	public static IAPSkuItem[] GetAllItems()
	{
		// Built on the first call only, so sku changes made to upgrades afterwards are not
		// reflected in the catalogue.
		if (allItemsCached == null)
		{
			var items = new List<IAPSkuItem>();
			FillAllItems(items);
			allItemsCached = items.ToArray();
		}
		
		return allItemsCached;
	}

	public static IAPSkuItem FindItem(string sku)
	{
		IAPSkuItem[] AllItems = GetAllItems();

		// Comparison ignores case. When system_prefix is non-empty, the item sku with that prefix
		// cut off is also compared, so a sku given without the system prefix still matches.
		// Returns null when nothing matches.
		for (int i = 0; i < AllItems.Length; ++i)
			if (String.Equals(AllItems[i].sku, sku, StringComparison.OrdinalIgnoreCase) ||
				system_prefix.Length > 0 && String.Equals(AllItems[i].sku.Substring(system_prefix.Length), sku, StringComparison.OrdinalIgnoreCase))  
				return AllItems[i];

		return null;
	}

	public static bool IsConsumable(string sku)
	{
		IAPSkuItem item = FindItem(sku);
		// An unknown sku counts as non-consumable.
		return item != null ? item.consumable : false;
	}

	public static void OnPurchasedItem(IAPSkuItem skuItem)
	{
		Debug.Log("OnPurchasedItem " + skuItem.sku);

		// A consumable always runs its callback. A non-consumable runs it only while not yet
		// owned, so a repeated report does not apply it twice. The save happens in every case.
		if (skuItem.consumable || (!IsNonConsumablePurchased(skuItem.sku)))
			if (skuItem.purchaseItemCallback != null)
				skuItem.purchaseItemCallback.Call(new object[] { skuItem });

		Player.SaveImmediatelyAfterImportantChange();
	}


	public static void PurchaseGems(IAPSkuItem item)
	{
		int gems = item.customValInt1;
		Player.AddGems(gems);
	}

	public static void PurchaseGold(IAPSkuItem item)
	{
		int gold = item.customValInt1;
		Player.AddGold(gold);
	}

	public static void PurchaseScroll(IAPSkuItem item)
	{
		int scroll = item.customValInt1;
		// Each scroll purchase adds 11 scrolls of the type stored in customValInt1, then refreshes
		// the scroll window buttons.
		Player.GetScrolls().AddScroll((eScroll)item.customValInt1, 11);
		UI_ScrollsWindow.UpdateButtons();
	}

	/// <summary>
	/// Maxes the upgrade named by customValInt1 and refreshes the ads state for removeAds. It then
	/// keeps the allTemplars bundle consistent with its parts in both directions.
	/// </summary>
	public static void PurchaseUpgrade(IAPSkuItem item)
	{
		var upgrade = Upgrades.GetParam(item.customValInt1);
		Debug.Log("" + item.customValInt1 + " " + upgrade.maxVal);

		if (upgrade) upgrade.SetVal(upgrade.maxVal);
		else Debug.LogError("Error purchasing upgrade id: " + item.customValInt1);

		if (item.customValInt1 == (int)eUpgrade.removeAds) AdsManager.UpdateRemovedAds();

		// check if purchased all templars - give them
		if (item.customValInt1 == (int)eUpgrade.allTemplars)
		{
			// Buying the bundle maxes each upgrade listed in allTemplarsUpgrades.
			for (int i=0; i<UParam.allTemplarsUpgrades.Length; i++)
			{
				upgrade = Upgrades.GetParam((int)UParam.allTemplarsUpgrades[i]);
				upgrade.SetVal(upgrade.maxVal);
			}
		}
		else
		{
			// For any other purchase, the bundle upgrade is maxed when every listed upgrade is
			// already at max. The first one found below max ends the check.
			bool haveAllTemplars = true;
			for (int i=0; i<UParam.allTemplarsUpgrades.Length; i++)
			{
				upgrade = Upgrades.GetParam((int)UParam.allTemplarsUpgrades[i]);
				if (upgrade.GetVal() < upgrade.maxVal)
				{
					haveAllTemplars = false;
					break;
				}
			}
			if (haveAllTemplars)
			{
				upgrade = Upgrades.GetParam((int)eUpgrade.allTemplars);
				upgrade.SetVal(upgrade.maxVal);
			}
		}
	}

};
