// The journal's skill buttons, the dungeon's chests and the market (stock, buying, selling, prices, exit).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillChestMarketTests : GameTest
{
	/// <summary>
	/// Starts without the tutorial and waits six seconds, which these tests take as enough for the
	/// dungeon to be ready.
	/// </summary>
	void Enter() { Do("click Start", "click No", "wait 6"); }

	static List<T> All<T>() where T : Component
	{
		// Each scene object's component of type T, skipping objects that lack one.
		return Host.sceneObjects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
	}

	[Fact]
	public void ASkillButtonSelectsItsSpellForSAndOneTheHeroLacksRemovesItself()
	{
		Enter();
		Do("press journalButton", "wait 0.1");
		// The hero lacks this spell, so its button is gone by the time the journal opens, leaving
		// three skill buttons.
		Assert.Null(VCButtonBase.GetInstance(Levels.MissingSpell));
		Assert.Equal(3, inventorySkillSettings.skillSettings.Count);
		for (int i = 0; i < 3; i++)
		{
			// Pressing the i-th spell's button must set selectedSpell to i − 1 (-1, 0, then 1),
			// tint that button white and the others mid-grey.
			Do("press " + Levels.Spells[i]);
			Assert.Equal(i - 1, AI.playerAI.settings.selectedSpell);
			foreach (var s in inventorySkillSettings.skillSettings)
				Assert.Equal(s.name == Levels.Spells[i] ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f), s.upState.color);
		}
		Do("press journalButton");
		// a foe right in front: combat, the hero's turn, and S casts the selected Frost at it
		Vector3 p = AI.player.transform.position;
		AI goblin = combatManager.enemies[0];
		goblin.transform.position = p + AI.player.transform.forward * 2;
		goblin.transform.rotation = Quaternion.LookRotation(-AI.player.transform.forward);
		// Half a second for combat to begin, then S; the 3.1 s wait lets the cast finish before
		// its effect and the damage are checked.
		Do("wait 0.5", "press S", "wait 3.1");
		Assert.Contains(Host.sceneObjects, g => g.name == "FrostFX(Clone)");
		Assert.True(goblin.settings.Health < goblin.settings.curMaxHealth);
	}

	[Fact]
	public void AChestKeptByItsChanceShowsItsLabelNearbyAndGivesLootOnceOnly()
	{
		Enter();
		chest first = All<chest>()[0];
		// A spawn chance of 0 makes this copy remove itself on start; with 1 the second copy, far
		// away at (-50, 0, -50), is kept.
		first.randomSpawnChance = 0;
		var dropped = Object.Instantiate(first.gameObject);
		first.randomSpawnChance = 1;
		var kept = (GameObject)Object.Instantiate(first.gameObject, new Vector3(-50, 0, -50), Quaternion.identity);
		Do("wait 0.1");
		// Unity's overloaded == reports a destroyed object as null.
		Assert.True(dropped == null);
		Assert.True(kept != null);
		// Three chest labels exist; the kept copy's label is left out of the checks below.
		Assert.Equal(3, All<chestUpdate>().Count);

		var items = AI.playerAI.thisInventory.myInventory;
		chestUpdate[] labels = All<chestUpdate>().Where(c => c.curChest != kept.GetComponent<chest>()).ToArray();
		foreach (chestUpdate label in labels)
		{
			Vector3 at = label.connChest.position;
			int before = items.Count;
			// Two units beyond the fade distance the label stays faint (alpha under 0.35) and the
			// open button gives no loot.
			AI.player.transform.position = at + new Vector3(label.fadeDist + 2, 0, 0);
			Do("wait 1");
			Assert.True(label.thisLabel.color.a < 0.35f);
			Assert.DoesNotContain("[LootText]", Do("click ChestOpenButton"));
			Assert.Equal(before, items.Count);

			// The second chest gets an empty loot list, so it must answer Empty! and add nothing,
			// while the first adds loot.
			if (label == labels[1]) label.curChest.randomLootDrop = new GameObject[0];
			AI.player.transform.position = at + new Vector3(label.fadeDist - 2, 0, 0);
			Do("wait 1");
			Assert.True(label.thisLabel.color.a > 0.95f);
			Assert.Contains(label == labels[0] ? "[LootText] Loot Found!" : "[LootText] Empty!", Do("click ChestOpenButton"));
			int count = items.Count;
			Assert.Equal(label == labels[0], count > before);
			// Clicking again, even after 5.5 seconds, gives no text and no items: a chest opens
			// only once.
			Assert.DoesNotContain("[LootText]", Do("click ChestOpenButton", "wait 5.5"));
			Assert.Equal(count, items.Count);
		}
	}

	// Enters the market from the dungeon's exit with the hero at level 9, holding two potions and
	// an equipped sword.
	UIMarket Market()
	{
		Enter();
		AI hero = AI.playerAI;
		hero.thisInventory.AddItem(hero.randomLootDrop[0]);
		hero.thisInventory.AddItem(hero.randomLootDrop[0]);
		hero.thisInventory.AddItem(hero.randomLootDrop[1]);
		// Uses the sword, the second entry, so it is equipped on entering the market.
		hero.thisInventory.UseItem(hero.thisInventory.myInventory[1], hero);
		hero.settings.Level = 9;
		// One unit above the exit; after half a second the shop question is answered Yes.
		AI.player.transform.position = Levels.ExitPos + Vector3.up;
		Assert.Contains("== level MarketPlace", Do("wait 0.5", "click ShopYes", "wait 3"));
		return UIMarket.UIMarketScript;
	}

	// Clicks the entry of the grid whose label starts with name; returns what it printed.
	string Pick(UIGrid grid, string name)
	{
		var entry = grid.GetComponentsInChildren<shopUISettings>(false).First(s => s.inventoryItemName.text.StartsWith(name));
		// Simulates a click on the entry and returns what the game printed since the last flush.
		UIEventListener.Click(entry.gameObject);
		return play.Flush();
	}

	[Fact]
	public void TheShopStocksByLevelTheHeroBuysOnlyWithEnoughMoneyAndExitLeadsBackToTheDungeon()
	{
		UIMarket m = Market();
		AI hero = AI.playerAI;
		Transform shop = m.shopUIGrid.transform;
		Assert.Equal(3 * (1 + 2), shop.childCount);	// level 9: 3 × (1 + ceil(9 / 5))

		Item ware = shop.GetChild(0).GetComponent<shopUISettings>().linkedInvItm;
		// Picking a ware shows its buy price, cast to int, in the log and in yellow markup on
		// shopCost.
		Assert.Contains("[BuyPrice] " + (int)ware.itemCostBuy, Pick(m.shopUIGrid, ware.itemName));
		Assert.Equal("[FFFF00]" + (int)ware.itemCostBuy + "[-]", m.shopCost.text);
		// One coin short: money and inventory must stay unchanged.
		hero.money = (int)ware.itemCostBuy - 1;
		Do("press BuyItem");
		Assert.Equal((int)ware.itemCostBuy - 1, hero.money);
		Assert.DoesNotContain(ware, hero.thisInventory.myInventory);

		hero.money = (int)ware.itemCostBuy;
		Assert.Contains("[Money] 0", Do("press BuyItem"));
		Assert.Contains(ware, hero.thisInventory.myInventory);
		// The bought ware leaves the nine-entry stock, and the inventory grid lists three entries:
		// the potion stack, the sword and the ware.
		Assert.Equal(8, shop.childCount);
		Assert.Equal(3, m.inventoryUIGrid.transform.childCount);

		// Exit returns to the dungeon, whose inventory grid must hold one entry per inventory
		// item.
		Assert.Contains("== level Dungeon", Do("click Exit", "wait 6"));
		Assert.Equal(hero.thisInventory.myInventory.Count, UISettings.UIScript.inventoryGrid.transform.childCount);
	}

	[Fact]
	public void SellingTakesOneOfAStackThenTheLastAndUnequipsWhatWasWorn()
	{
		UIMarket m = Market();
		AI hero = AI.playerAI;
		var items = hero.thisInventory.myInventory;
		Item potion = items[0], sword = items[1];
		Assert.True(sword.equipped);

		// The hero holds 50 coins here: one potion at 5 gives 55, the second 60, and the sword at
		// 15 gives 75.
		Assert.Contains("[SellPrice] 5", Pick(m.inventoryUIGrid, "Health Potion (2x)"));
		Assert.Contains("[Money] 55", Do("press SellItem"));
		Assert.Equal(1, potion.amount);
		// With one left, the entry loses its (2x) suffix.
		Assert.Contains(m.inventoryUIGrid.GetComponentsInChildren<shopUISettings>(false), s => s.inventoryItemName.text == "Health Potion");

		Do("press SellItem");
		Assert.DoesNotContain(potion, items);
		// Selling the last potion removes its entry, and the selection's price falls back to 0.
		Assert.Equal("[FFFF00]0[-]", m.inventoryCost.text);

		Assert.Contains("[SellPrice] 15", Pick(m.inventoryUIGrid, "Iron Sword"));
		Assert.Contains("[Money] 75", Do("press SellItem"));
		Assert.Empty(items);
		// Selling the worn sword also takes away its attack bonus and clears the attack slot.
		Assert.Equal(0, hero.settings.AttackBonus);
		Assert.Null(inventory.eq_Attack);
		Assert.Equal(0, m.inventoryUIGrid.transform.childCount);
	}
}
