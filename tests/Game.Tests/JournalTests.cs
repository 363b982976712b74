// The journal: the hero's stats and inventory, and UseItem with a potion, with equipment and with nothing selected.
using UnityEngine;
using Xunit;

public class JournalTests : GameTest
{
	[Fact]
	public void TheJournalShowsStatsAndItemsAndUseItemDrinksTheSelectedPotionOrEquipsTheSelectedGear()
	{
		Do("click Start", "click No");
		for (int i = 0; i < 300 && !generateTerrain.hasGeneratedLevel; i++) Host.Step();
		foreach (AI e in combatManager.enemies) e.transform.position = new Vector3(35, 0, 35);	// no fight
		AI hero = AI.playerAI;
		GameObject potion = hero.randomLootDrop[0], sword = hero.randomLootDrop[1];
		hero.thisInventory.AddItem(potion);
		hero.thisInventory.AddItem(potion);
		hero.thisInventory.AddItem(sword);
		hero.settings.Health = 10;
		string shown = Do("wait 0.1", "press journalButton", "wait 0.1", "press UseItem", "wait 0.1");
		Assert.Contains("[Stats] 4 / 3 / 2 / 10/50 / 1", shown);
		Assert.Contains("[ItemName] Health Potion (2x)", shown);
		Assert.Contains("[ItemName] Iron Sword", shown);
		Assert.Equal(10, hero.settings.Health);	// nothing selected: nothing used
		Do("click Health Potion", "press UseItem", "wait 2.5");
		Assert.Equal(hero.settings.curMaxHealth, hero.settings.Health);
		Assert.Equal(1, hero.thisInventory.myInventory[0].amount);	// one of the two used up
		shown = Do("press journalButton", "wait 0.1", "click Iron Sword", "press UseItem", "wait 2.5", "press journalButton", "wait 0.1");
		Assert.Equal(2, hero.settings.AttackBonus);
		Assert.Contains("[ItemName] [equipped] Iron Sword", shown);
		Assert.Contains("[Stats] 4 (+2) / 3 / 2 / 50/50 / 1", shown);
	}
}
