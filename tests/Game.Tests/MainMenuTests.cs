// The main menu: choosing among the four characters, with each campaign record.
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
	[Fact]
	public void LeftAndRightCycleTheFourCharactersWithTheirCampaignStats()
	{
		// Seeds the Knight's campaign record; the expected stats text puts these two values on its
		// first two lines.
		PlayerPrefs.SetInt("Knight_quests", 5);
		PlayerPrefs.SetInt("Knight_completes", 2);
		Assert.Contains("Knight", Do("click Left"));
		Assert.Equal("5\n2\n3", MainMenuSelection.mm_selectionScript.avatarStats.text);
		// Two steps right of the Knight reach the Rogue, whose avatar panel must be hidden; one
		// more reaches the Wizard, which shows it again.
		Assert.Contains("Rogue", Do("click Right", "click Right"));
		Assert.False(MainMenuSelection.mm_selectionScript.avatarUI.activeSelf);
		Assert.Contains("Wizard", Do("click Right"));
		Assert.True(MainMenuSelection.mm_selectionScript.avatarUI.activeSelf);
	}
}
