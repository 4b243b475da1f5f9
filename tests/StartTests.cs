/*
 * Drives a new player through the map using the Player and Program helpers, and checks the text
 * dump that Program.Show returns. The tests cover the starting coins, which levels are locked,
 * which panel a level tap opens, the wallet's event subscribers after the Game scene reloads, and
 * where the map places the next level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
	[Fact]
	public void ANewPlayerReachesTheMapAndOpensLevelOne()
	{
		Player.Start();
		string map = Program.Show();
		Assert.Contains("coins: 400", map);
		Assert.Contains("level 1 unlocked \"" + DB.LEVELS[0].Clue + "\"", map);
		Assert.Contains("level 2 locked", map);

		// Level 2 is locked for a new player, so tapping it opens no panel.
		Player.OpenPanel(2);
		Assert.Contains("open panels: none", Program.Show());
		Player.OpenPanel(1);
		Assert.Contains("open panels: StartReveal", Program.Show());
		Assert.Contains("level_text: Level 001 | hint_text: " + DB.LEVELS[0].Clue, Program.Show());
	}

	// The wallet's events keep only the live scene's coin counter.
	[Fact]
	public void AfterTheGameSceneReloadsOnlyItsCoinCounterListens()
	{
		Player.Start();
		SceneManager.LoadScene("Game");
		Engine.Run(1f);
		Globals.SetCurrency(500);
		Assert.Contains("coin_text: x500", Program.Show());
		// A single invocation per event means the reloaded scene's counter replaced the previous
		// scene's handler instead of adding a second one.
		Assert.Single(WDEvents.onCoinsUpdated.GetInvocationList());
		Assert.Single(WDEvents.onCoinReachesWallet.GetInvocationList());
	}

	[Fact]
	public void TheMapCentresTheLevelToPlayNearTheEndOfTheList()
	{
		// With ten levels unlocked, level 11 is the one to play, and the map text gives its x
		// position as 540.
		Player.Start(10);
		Assert.Contains("level 11 unlocked \"" + DB.LEVELS[10].Clue + "\" stars 0 at (540 ", Program.Show());
	}
}
