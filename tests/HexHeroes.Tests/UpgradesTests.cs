using UnityEngine;
using Xunit;

public class UpgradesTests : GameTest
{

	[Fact]
	public void LevelsPricesRequirementsAndUnits()
	{
		UParam guild = Upgrades.GetParam((int)eUpgrade.human_MagesGuild);
		UParam mage = Upgrades.GetParam((int)eUpgrade.human_Mage);
		Assert.Equal(0, guild.GetVal());
		Assert.Equal(1, guild.UpgradePriceGem());
		Assert.False(mage.IsPreviousAvailable());
		Assert.True(guild.IsPreviousAvailable());

		string before = Player.ExportCloudSave();
		guild.SetVal(2);
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.NewerRemote, Player.CompareSave(before, Player.ExportCloudSave()));
		Assert.Equal(2, Player.GetUpgrade(eUpgrade.human_MagesGuild));
		Assert.Equal(3, guild.UpgradePriceGem());
		Assert.True(mage.IsPreviousAvailable());

		mage.SetUnitsCount(mage.GetUnitsCount() + 2);
		Assert.Equal(2, mage.unitsCount);
	}

	[Fact]
	public void TeamSizeFollowsTheRacesUpgrade()
	{
		Player.SetCurrentRace(eRace.human);
		Assert.Equal(4, Player.GetTeamSize());
		Upgrades.GetParam((int)eUpgrade.human_TeamSize).SetVal(5);
		Assert.Equal(9, Player.GetTeamSize());
		Player.SetCurrentRace(eRace.dwarf);
		Assert.Equal(4, Player.GetTeamSize());
		Player.SetCurrentRace(eRace.elf);
		Assert.Equal(9, Player.GetTeamSize());
	}

	[Fact]
	public void RemovedAdsFollowTheUpgrade()
	{
		Assert.False(Player.HasRemovedAds());
		UParam ads = Upgrades.GetParam((int)eUpgrade.removeAds);
		ads.SetVal(ads.maxVal);
		Assert.True(Player.HasRemovedAds());
	}

	[Fact]
	public void EveryUpgradeHasItsParamAndShopItemsHavePrices()
	{
		for (int i = 1; i < (int)eUpgrade.num; i++)
		{
			UParam p = Upgrades.GetParam(i);
			Assert.Equal(System.Enum.IsDefined(typeof(eUpgrade), i), p != null);
			if (p && p.sku != "") Assert.NotEqual("", p.skuPrice);
		}
		foreach (eUpgrade u in UParam.allTemplarsUpgrades) Assert.True(Upgrades.GetParam((int)u).premium);
	}
}
