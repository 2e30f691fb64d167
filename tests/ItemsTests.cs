using System.Collections;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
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

	// A fusion costs XP x the item's rate x its part's factor; a part with no factor pays the plain rate.
	[Fact]
	public void FusionFactorComesFromThePart()
	{
		var config = Resources.Load<UpgradeConfigData>("UpgradeConfigData");
		Assert.Equal(1.5f, config.GetFusionFactor(PART.weapon));
		Assert.Equal(1f, config.GetFusionFactor(PART.necklace));
	}
}

// Items and economy from town through the start command (the host program, real time), against a server stand-in of its own.
[Collection("items")]
public class ItemsTownTests
{
	const string Ui = "/GameLauncher/UIManager/Camera/", Inv = Ui + "Inventory/", Mb = "/UIMessageBoxManager/MessageBoxCamera/_uiCamera";
	static readonly string[] Enter = { "wait 15", "send /CharacterSelector SelectChar2", "send /CharacterSelector StartGame", "wait 20",
		"type " + Ui + "First/_nicknameInput Alice", "send " + Ui + "First OnClickOK", "wait 2" };

	// A warrior past the village, holding 500 gold, enters town and plays the commands; gives what the host printed and the stored player.
	static string InTown(out GameServer.Player player, params string[] commands)
	{
		return InTown(out player, null, commands);
	}

	// The same, with the stored player changed first.
	static string InTown(out GameServer.Player player, System.Action<GameServer.Player> edit, params string[] commands)
	{
		GameServer.Settings s = GameServer.Settings.Load();
		s.HttpPort += 17;
		s.EdgePort += 17;
		s.DataFolder = Path.Combine(Path.GetTempPath(), "items-server-" + System.Guid.NewGuid().ToString("N"));
		string device = BootTests.NewDevice(s);
		GameServer.Program server = new GameServer.Program(s);
		BootTests.Run(device, Enter.Take(3).Concat(new[] { "wait 3" }).ToArray());
		server.Stop();
		GameServer.Store store = GameServer.Store.Load(s.DataFolder);
		player = store.Players[0];
		TownTests.PassVillage(player);
		player.Attrs["warrior_sc_current"] = 500;
		edit?.Invoke(player);
		store.Save();

		server = new GameServer.Program(s);
		try { return BootTests.Run(device, Enter.Concat(commands).ToArray()); }
		finally { server.Stop(); player = GameServer.Store.Load(s.DataFolder).Players[0]; }
	}

	// The first visit's rune tutorial box closes by the back key. Equipping the better sword raises the gear score shown; selling the spare
	// one pays its price, kept by the server with the new gear. The back key then closes the inventory.
	[Fact]
	public void InventoryEquipsTheBetterSwordAndSellsTheSpare()
	{
		GameServer.Player player;
		string shown = InTown(out player, "send " + Ui + "TownHome OnInventoryButton", "wait 3", "show " + Mb, "key back", "wait 1", "show " + Inv + "_gsValue",
			"send " + Inv + "_grid/_grid/Item1 OnSelectItem", "click " + Inv + "_equipButton/_equipButton", "wait 1", "show " + Inv + "_gsValue",
			"send " + Inv + "_grid/_grid/Item2 OnSelectItem", "click " + Inv + "_sellButton/_sellButton", "wait 1", "show " + Inv + "_scValue",
			"key back", "wait 3", "show " + Mb, "show " + Ui);
		Assert.Single(shown.Split('\n'), l => l == Mb + "/Messagebox(RuneTutorial)(Clone)");
		Assert.DoesNotContain(Inv, shown.Substring(shown.LastIndexOf(Mb)));
		string[] scores = shown.Split('\n').Where(l => l.Contains("_gsValue")).ToArray();
		Assert.Equal(2, scores.Length);
		Assert.NotEqual(scores[0], scores[1]);
		Assert.Contains("_scValue  UILabel=\"520\"", shown);
		Assert.DoesNotContain("[exception]", shown);
		Assert.Equal("[1]", player.Attrs["warrior_equipment"].ToString());
		Assert.Equal("520", player.Attrs["warrior_sc_current"].ToString());
	}

	// The item details show a rune's attribute, a potion's description and, after them, a weapon's stars; the character details list the
	// hero's stats, and the preview button leads back to the item details. A worn medallion passes the inventory check, and the mission
	// events name it.
	[Fact]
	public void InventoryDetailsShowEachItemAndTheHeroAndNameTheWornMedallion()
	{
		GameServer.Player player;
		string detail = Inv + "_detailPanel/_detailPanel";
		string shown = InTown(out player, "send " + Ui + "TownHome OnInventoryButton", "wait 3", "key back", "wait 1",
			"send " + Inv + "_grid/_grid/Item3 OnSelectItem", "show " + detail, "send " + Inv + "_grid/_grid/Item13 OnSelectItem", "show " + detail,
			"send " + Inv + "_grid/_grid/Item1 OnSelectItem", "show " + detail,
			"click " + Inv + "_playerInfoButton/_playerInfoButton", "wait 1", "show " + Inv + "_detailPlayerInfoPanel",
			"wait 2", "click " + Inv + "_previewButton/_previewButton", "wait 3", "show " + Inv + "_playerInfoButton/_playerInfoButton",
			"send " + Inv + "_grid/_grid/Item7 OnSelectItem", "click " + Inv + "_equipButton/_equipButton", "wait 1",
			"send " + Inv + "_grid/_grid/Item2 OnSelectItem", "click " + Inv + "_sellButton/_sellButton", "wait 1", "key back", "wait 3");
		Assert.Contains(detail + "/_attributes/_attributes0  UILabel=\"5.0% Fire damage\"", shown);
		Assert.Contains(detail + "/_description  UILabel=\"An item for your adventures.\"", shown);
		Assert.Contains(detail + "/_stars/_stars2", shown);
		Assert.Contains("_lines/_lines0  UILabel=\"Hit points:", shown);
		Assert.Contains("_lines/_lines1  UILabel=\"Physical damage:", shown);
		Assert.DoesNotContain(Inv + "_playerInfoButton/_playerInfoButton (inactive)", shown);
		Assert.Contains("med1=damage, medallion_damage_1, 0", shown);
		Assert.DoesNotContain("[exception]", shown);
		Assert.Equal("[0,7]", player.Attrs["warrior_equipment"].ToString());
	}

	// The store sells a potion for gold (the bag holds one more, the reward hint tells it) and five for gems once confirmed, refuses the staff
	// the rest of the gold cannot pay, and a gold pack bought through the billing stand-in stays unpaid: no gems.
	[Fact]
	public void StoreSellsForGoldRefusesWhatThePlayerCannotPayAndAnUnpaidGoldPackGivesNothing()
	{
		string grid = Ui + "Store/_uiGrid/StoreItem", pack = Mb + "/Panel(ShortcutIAP)(Clone)/_uiGrid/StoreItem";
		GameServer.Player player;
		string shown = InTown(out player, "send " + Ui + "TownHome OnStoreButton", "wait 3",
			"click " + grid + "potion_hp_1/_buyButton/_buyButton", "wait 3", "show " + Ui + "Store/_scValue", "show /GameLauncher/UIRewardHint/_text",
			"click " + grid + "potion_hp_hc_1/_buyButton/_buyButton", "send /UIMessageBoxManager/MessageBoxCamera/_uiCamera/Messagebox(OKCancel)(Clone) OnClickOK", "wait 3",
			"show " + Ui + "Store/_hcValue",
			"click " + grid + "weapon_staff_2_1/_buyButton/_buyButton", "send " + Ui + "Store OnHcButton", "wait 3",
			"click " + pack + "gold_pack_2/_buyButton/_buyButton", "wait 7", "show /UIMessageBoxManager/MessageBoxCamera/_uiCamera", "key back", "wait 1",
			"show /UIMessageBoxManager/MessageBoxCamera/_uiCamera");
		Assert.Contains("_scValue  UILabel=\"450\"", shown);
		Assert.Contains("UIRewardHint/_text  UILabel=\"+1 Health Potion\"", shown);
		Assert.Contains("Not enough gold.", shown);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(shown, "Purchase failed."));
		Assert.DoesNotContain("[exception]", shown);
		Assert.Equal("450", player.Attrs["warrior_sc_current"].ToString());
		Assert.Contains("_hcValue  UILabel=\"90\"", shown);
		Assert.Equal("90", player.Attrs["hc_current"].ToString());
		Assert.Contains("\"_itemDataId\":\"potion_hp\",\"_amount\":8", player.Attrs["warrior_inventory"].ToString());
	}

	// A one-gem-price draw of the wooden chest takes its gems and puts what it drew, shown on the result screen, in the bag; a ten-draw
	// after it shows its ten. The server counts the role's draws of the chest (gacha_info).
	[Fact]
	public void GachaDrawForGemsAddsTheDrawnItem()
	{
		string gacha = Ui + "Gacha/";
		string[] draw = { "send /UIMessageBoxManager/MessageBoxCamera/_uiCamera/Messagebox(OKCancel)(Clone) OnClickOK", "wait 5",
			"send " + gacha + "_uiGachaChoice OnAlphaOver", "wait 12", "show " + gacha + "_uiGachaResult/_itemNames", "show " + gacha + "_uiTopPanel/_hcValue" };
		GameServer.Player player;
		string shown = InTown(out player, new[] { "send " + Ui + "TownHome OnClickGacha", "wait 3", "click " + gacha + "_uiGrid/GachaItem_gacha_wood", "wait 1",
			"send " + gacha + "_uiGachaChoice OnOpen1" }.Concat(draw).Concat(new[] { "send " + gacha + "_uiGachaResult OnBack", "wait 1", "send " + gacha + "_uiGachaChoice OnOpen10" }).Concat(draw).ToArray());
		Assert.Matches("_uiGachaResult/_itemNames  UILabel=\"[A-Z]", shown);
		Assert.Contains("_hcValue  UILabel=\"90\"", shown);
		Assert.Matches("_itemNames  UILabel=\"([^\"\\n]+\\\\n){9}[^\"\\n]+\"", shown);
		Assert.Contains("_hcValue  UILabel=\"0\"", shown);
		Assert.DoesNotContain("[exception]", shown);
		Assert.Equal("0", player.Attrs["hc_current"].ToString());
		Assert.Contains("\"gacha_wood\":11", player.Attrs["gacha_info"].ToString());
		JsonObject init = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(GameServer.Settings.Load().AssetsFolder, "InitInformation.json")));
		int before = ((JsonArray)init["_defaultEquipment_warrior"]).Count + ((JsonArray)init["_defaultItems_warrior"]).Sum(i => (int)i["_count"]);
		JsonArray bag = (JsonArray)JsonNode.Parse(player.Attrs["warrior_inventory"].ToString())["_inventory"];
		Assert.True(bag.Sum(i => (int)i["_amount"]) > before);
	}

	// The upgrade panel's fusion feeds the spare sword into the better one: gold paid, the sword's fusion XP kept by the server; the rate prompt's no closes it.
	[Fact]
	public void FusionFeedsTheSpareSwordIntoTheBetterOne()
	{
		GameServer.Player player;
		string shown = InTown(out player, "send " + Ui + "TownHome OnInventoryButton", "wait 3", "send " + Inv + "_grid/_grid/Item1 OnSelectItem",
			"click " + Inv + "_upgradeButton/_upgradeButton", "send " + Inv + "_upgradePanel/_upgradePanel OnClickUpgradeFusionButton",
			"send " + Inv + "_fusionPanel/_fusionPanel OnClickAddButton", "send " + Inv + "_grid/_grid/Item2 OnSelectItem",
			"send " + Inv.TrimEnd('/') + " OnClickFusionReadyButton", "send " + Inv + "_fusionPanel/_fusionPanel OnClickFusionButton", "wait 5",
			"show " + Inv + "_fusionPanel/_fusionPanel/_fusionProgressValue", "show " + Inv + "_scValue", "show " + Mb, "send " + Mb + "/Messagebox(YesNo)(Clone) OnClickNo", "show " + Mb);
		Assert.Contains("_fusionProgressValue  UILabel=\"50/200 XP\"", shown);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(shown, "_text  UILabel=\"Enjoying the game"));
		Assert.Contains("_scValue  UILabel=\"425\"", shown);
		Assert.DoesNotContain("[exception]", shown);
		Assert.Equal("425", player.Attrs["warrior_sc_current"].ToString());
		Assert.Matches("weapon_sword_2[^}]*\"_fusionXp\":50", player.Attrs["warrior_inventory"].ToString());
	}

	// The better sword is drilled for gems, takes a fire rune into its socket for gold, and gives it back for gems.
	[Fact]
	public void ARuneGoesIntoADrilledSocketAndOutAgain()
	{
		string upgrade = Inv + "_upgradePanel/_upgradePanel", rune = Inv + "_insertRunePanel/_insertRunePanel";
		GameServer.Player player;
		string shown = InTown(out player, "send " + Ui + "TownHome OnInventoryButton", "wait 3", "send " + Inv + "_grid/_grid/Item1 OnSelectItem",
			"click " + Inv + "_upgradeButton/_upgradeButton", "send " + upgrade + " OnClickUpgradeInsertRune", "send " + upgrade + "/_drillHandler OnClickRichDrill",
			"send /UIMessageBoxManager/MessageBoxCamera/_uiCamera/Messagebox(OKCancel)(Clone) OnClickOK", "wait 4",
			"send " + upgrade + " OnClickUpgradeInsertRune", "send " + rune + " OnClickSelectRuneButton", "send " + Inv + "_grid/_grid/Item3 OnSelectItem",
			"send " + Inv.TrimEnd('/') + " OnClickFusionReadyButton", "send " + rune + " OnClickAddRuneButton", "wait 6", "show " + rune + "/resultAttribute3",
			"send " + rune + " OnClickBackButton", "send " + Inv + "_grid/_grid/Item1 OnSelectItem", "click " + Inv + "_upgradeButton/_upgradeButton",
			"send " + upgrade + " OnClickUpgradeRemoveRune", "send " + upgrade + " OnConfirmRemoveRune", "wait 4", "show " + Inv + "_scValue");
		Assert.Contains("resultAttribute3  UILabel=\"5.0% Fire damage\"", shown);
		Assert.Contains("_scValue  UILabel=\"480\"", shown);
		Assert.DoesNotContain("[exception]", shown);
		Assert.Equal("88", player.Attrs["hc_current"].ToString());
		JsonNode sword = ((JsonArray)JsonNode.Parse(player.Attrs["warrior_inventory"].ToString())["_inventory"]).First(i => (string)i["_itemDataId"] == "weapon_sword_2");
		Assert.Equal(1, (int)sword["_socketState"]);
		Assert.Equal("", (string)sword["_runeItemId"]);
	}

	// The skills screen ranks the warrior's skill up once it is confirmed, the server keeping the rank and the gold paid; the next rank's
	// price shows. The town's gift is bought for its gems, which the running spender event's screen counts.
	[Fact]
	public void SkillsScreenBuysTheNextRank()
	{
		GameServer.Player player;
		string shown = InTown(out player, "send " + Ui + "TownHome OnOpenSkills", "wait 2", "click " + Ui + "Skills/_upgradeButton",
			"send " + Ui + "SkillPurchaseConfirm OnPurchase", "wait 1", "show " + Ui + "Skills", "send " + Ui + "Skills OnClickBackToTown", "wait 1",
			"send " + Ui + "TownHome OnGift", "wait 1", "send " + Ui + "UIGift OnGift1", "send " + Mb + "/Messagebox(OKCancel)(Clone) OnClickOK", "wait 2",
			"send " + Ui + "UIGift OnClose", "send " + Ui + "TownHome OnSpenderButtonClick", "wait 2", "show " + Ui + "TieredSpender/totalGems");
		Assert.Contains("_skillRank  UILabel=\"Rank 1/3\"", shown);
		Assert.Contains("_upgradeCost  UILabel=\"200\"", shown);
		Assert.DoesNotContain("[exception]", shown);
		Assert.Equal("[[\"Whirlwind\",1]]", player.Attrs["warrior_skill"].ToString());
		Assert.Equal("400", player.Attrs["warrior_sc_current"].ToString());
		Assert.Equal("80", player.Attrs["hc_current"].ToString());
		Assert.Contains("TieredSpender/totalGems  UILabel=\"20\"", shown);
	}

	// The better sword at its last fusion level evolves from town: its three gems are used up, fusion starts again. The rate prompt
	// follows once; its yes opens the store page.
	[Fact]
	public void EvolutionTakesTheGemsAndRaisesTheSword()
	{
		string mb = Mb, evo = Inv + "Panel(Evolution)";
		GameServer.Player player;
		string shown = InTown(out player, p => {
			JsonNode bag = JsonNode.Parse(p.Attrs["warrior_inventory"].ToString());
			((JsonArray)bag["_inventory"]).First(i => (string)i["_itemDataId"] == "weapon_sword_2")["_fusionLevel"] = 2;
			p.Attrs["warrior_inventory"] = bag.ToJsonString(); },
			"send " + Ui + "TownHome OnInventoryButton", "wait 3", "send " + Inv + "_grid/_grid/Item1 OnSelectItem",
			"click " + Inv + "_upgradeButton/_upgradeButton", "send " + Inv + "_upgradePanel/_upgradePanel OnClickUpgradeEvolutionButton",
			"show " + evo + "/matAmountLabels/matAmountLabels0", "send " + evo + " OnButtonEvolutionClick", "wait 6", "show " + evo + "/resultFusionLevel",
			"show " + mb, "send " + mb + "/Messagebox(YesNo)(Clone) OnClickYes");
		Assert.Contains("matAmountLabels0  UILabel=\"[00ff00]1/1\"", shown);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(shown, "_text  UILabel=\"Enjoying the game"));
		Assert.Contains("OpenURL: market://", shown);
		Assert.DoesNotContain("[exception]", shown);
		JsonNode sword = ((JsonArray)JsonNode.Parse(player.Attrs["warrior_inventory"].ToString())["_inventory"]).First(i => (string)i["_itemDataId"] == "weapon_sword_2");
		Assert.Equal(1, (int)sword["_evolutionLevel"]);
		Assert.Equal(0, (int)sword["_fusionLevel"]);
		Assert.DoesNotContain("gem_red", player.Attrs["warrior_inventory"].ToString());
	}

	// Energy comes back by the recovery table: half a day since the stored time gives one recovery time's 5 points. An energy refill bought
	// in the store is used from the tower's energy box: the item goes, its one point is added.
	[Fact]
	public void AnEnergyRefillBoughtInTheStoreAddsItsEnergy()
	{
		GameServer.Player player;
		string shown = InTown(out player, p => { p.Attrs["tower_energy"] = 0; p.Attrs["tower_energy_time"] = System.DateTime.UtcNow.AddHours(-12).ToString("o"); },
			"send " + Ui + "TownHome OnStoreButton", "wait 3", "click " + Ui + "Store/_uiGrid/StoreItemenergyrefill_1/_buyButton/_buyButton", "wait 3", "send " + Ui + "Store OnBack",
			"send /GameLauncher/LevelManager OpenSurvivalMode", "wait 2", "send " + Ui + "UISurvivalMode OnBuyEnergy", "key back", "show " + Mb + "/Messagebox(TowerBuyEnergy)(Clone)",
			"send " + Ui + "UISurvivalMode OnBuyEnergy", "show " + Mb,
			"send " + Mb + "/Messagebox(TowerBuyEnergy)(Clone) OnClickRestoreOne", "send " + Mb + "/Messagebox(OKCancel)(Clone) OnClickOK", "wait 3");
		Assert.Contains("no object " + Mb + "/Messagebox(TowerBuyEnergy)(Clone)", shown);
		Assert.DoesNotContain("[exception]", shown);
		Assert.Contains("_buyAllButtonTip  UILabel=\"x25\"", shown);
		Assert.Equal("6", player.Attrs["tower_energy"].ToString());
		Assert.Equal("400", player.Attrs["warrior_sc_current"].ToString());
		Assert.DoesNotContain("energyrefill_1", player.Attrs["warrior_inventory"].ToString());
	}

	// Three fire runes combine for gold: they are used up whether the moderate chance gives the better rune or not. The medallions'
	// combine panel shows their flat damage.
	[Fact]
	public void RunesCombineForGold()
	{
		GameServer.Player player;
		string shown = InTown(out player, "send " + Ui + "TownHome OnInventoryButton", "wait 3", "send " + Inv + "_grid/_grid/Item3 OnSelectItem",
			"click " + Inv + "_combineButton/_combineButton", "send " + Inv + "_uiCombineRune OnClickCombineSCButton", "wait 5",
			"send " + Inv + "_uiCombineRune OnClickComfirmButton", "wait 2", "show " + Inv + "_scValue",
			"send " + Inv + "_grid/_grid/Item7 OnSelectItem", "click " + Inv + "_combineButton/_combineButton", "show " + Inv + "_uiCombineMedallion/_leftAtt");
		Assert.Contains("_scValue  UILabel=\"400\"", shown);
		Assert.Contains("_leftAtt  UILabel=\"5.0 Physical damage\"", shown);
		Assert.DoesNotContain("[exception]", shown);
		Assert.Equal("400", player.Attrs["warrior_sc_current"].ToString());
		Assert.Matches("\"rune_fire_1\",\"_amount\":1,", player.Attrs["warrior_inventory"].ToString());
	}
}
