using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// Items and economy: the item table, the saved attributes the inventory check compares, the fusion price's part factor, all read from assets/.
public class ItemsTests
{
	static ItemsTests()
	{
		string dir = System.AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "assets")))
			dir = Path.GetDirectoryName(dir);
		EngineSettings.AssetsFolder = Path.Combine(dir, "assets");
	}

	// The bag and the shops look items up in the item table; a second table naming an id does not replace the first.
	[Fact]
	public void ItemTableFindsEachKindAndTheFirstEntryWins()
	{
		var patch = ScriptableObject.CreateInstance<ItemDataList>();
		patch._dataList.Add(new ItemData { _id = "weapon_staff_1", _type = ItemType.Rune });
		var manager = new ItemDataManager();
		manager.SetData(new[] { Resources.Load<ItemDataList>("ItemDataList"), patch });

		Assert.Equal(ItemType.Weapon, manager.GetItemData("weapon_staff_1")._type);
		Assert.Equal(PART.helm, manager.GetItemData("armor_helm_1")._part);
		Assert.Equal(ItemType.Rune, manager.GetItemData("rune_fire_1")._type);
		Assert.Equal(ItemType.MedallionDamage, manager.GetItemData("medallion_damage_1")._type);
		Assert.Null(manager.GetItemData("no_such_item"));
	}

	// An equipped item's attributes, saved and read back, pass the inventory check; a changed value fails it. Unknown names add nothing.
	[Fact]
	public void SavedAttributesPassTheCheckUntilAValueChanges()
	{
		var held = new EquipAttList();
		held.AddAttribute(EW_HIT_PARAMS.PHYSICAL_DAMAGE, 11.5);
		held.AddAttribute("FIRE_DAMAGE", 5f);
		held.AddAttribute("None", 3f);
		Assert.Equal(2, held._list.Count);

		var saved = new Hashtable();
		held.SaveToJson(saved);
		var read = (Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(Zenmetor.Utils.EW3Json.jsonEncode(saved));
		Assert.True(held.CheckWithJson(read));
		held._list[0].GSValues = 99;
		Assert.False(held.CheckWithJson(read));
	}

	// A store item is bought only when both of its prices are covered, for each piece; on sale the sale prices count.
	[Fact]
	public void StorePurchaseIsRefusedWhenThePlayerIsShort()
	{
		if (PlayerInfoManager.Singleton == null)
			new GameObject("PlayerInfoManager").AddComponent<PlayerInfoManager>();
		AccountProfile account = PlayerInfoManager.Singleton.AccountProfile;
		account.HardCurrency = 20;
		account.SoftCurrency = 100;
		var potion = new StoreData();
		potion._normalInfo._softCurrency = 60;
		var cost = new Cost();

		Assert.True(UIStoreItem.HaveEnoughScAndHc(potion, cost, 1));
		Assert.False(UIStoreItem.HaveEnoughScAndHc(potion, cost, 2));
		Assert.Equal(120, cost._softCurrency);

		potion._discount = 0.5f;
		potion._discountStartTime = "2000,01,01";
		potion._discountEndTime = "2999,01,01";
		potion._normalInfo._discountSoftCurrency = 30;
		Assert.True(UIStoreItem.HaveEnoughScAndHc(potion, cost, 2));
		potion._normalInfo._dissountHardCurrency = 25;
		Assert.False(UIStoreItem.HaveEnoughScAndHc(potion, cost, 1));
	}

	// A fusion costs XP x the item's rate x its part's factor; a part with no factor pays the plain rate.
	[Fact]
	public void FusionFactorComesFromThePart()
	{
		var config = Resources.Load<UpgradeConfigData>("UpgradeConfigData");
		Assert.Equal(1.5f, config.GetFusionFactor(PART.weapon));
		Assert.Equal(1f, config.GetFusionFactor(PART.necklace));
	}
}
