/*
 * Wins level 2 by opening it and dropping its three pairs, then reads the victory panel, the saved
 * progress and the map through Program.Show and commands. WinLevelTwo starts a player with levels
 * 1 and 2 unlocked, and PlayLevelTwo replays the level without a new start. The optional hook runs
 * just before the winning drop, so settings it changes apply to that win. Star and score getters
 * take the zero-based level index, so level 2 is 1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Winning level 2 through the example's scene: the level-complete panel, stars, coins, saved progress, the next level.
public class WinTests
{
	// Starts a player with levels 1 and 2 unlocked, opens level 2 and drops its three pairs: the win comes with the last.
	static string WinLevelTwo(System.Action before_last_drop = null)
	{
		// The save returned by Start is passed back to Program.Start when the game restarts.
		string save = Player.Start(1);
		PlayLevelTwo(before_last_drop);
		return save;
	}

	static void PlayLevelTwo(System.Action before_last_drop = null)
	{
		Player.OpenLevel(2);
		Player.Drop("SU", 0, 0);
		Player.Drop("AP", 2, 1);
		before_last_drop?.Invoke();
		Player.Drop("EN", 3, 2);
	}

	[Fact]
	public void TheWinPanelShowsTheEarnedStarsWithTheirSoundAndSavesThemAndTheBestScore()
	{
		WinLevelTwo();
		LevelPanelStar[] stars = VictoryReveal.Instance.stars;
		bool[] sounded = new bool[3];
		// |= keeps a star marked even if its sound has already stopped by the last frame.
		for (int frame = 0; frame < 250; frame++)
		{
			Engine.Step();
			for (int i = 0; i < 3; i++)
				sounded[i] |= stars[i].audio_source.isPlaying;
		}
		Assert.Equal(new[] { true, true, true }, sounded);
		string panel = Program.Show();
		Assert.Contains("open panels: VictoryReveal", panel);
		Assert.Contains("victory stars: 3 of 3", panel);
		Assert.Contains("level_text: Level 002 | score_text: Score 180 Best 180", panel);
		Assert.Equal(3, Globals.GetStarCountForLevel(1));
		Assert.Equal(180, Globals.GetMyBestScore(1));
	}

	[Fact]
	public void TheRowsCountUpTheCoinsArePaidOnceAndDoubledOnce()
	{
		WinLevelTwo();
		Program.Command("wait 10");
		string panel = Program.Show();
		// First Try pays 50 and combos pay nothing, so the wallet goes from 400 to 450.
		Assert.Contains("bonus_text: First Try | score_text: +50 | bonus_text: Combos | score_text: 0 | coins_value_text: 50", panel);
		Assert.Contains("checked: First_Try" + System.Environment.NewLine, panel);
		Assert.Contains("coins: 450", panel);
		Assert.Equal(50, Scoring.Instance.coins_earned);

		// The second tap must not pay again: 450 + 50 = 500, not 550.
		Program.Command("tap DoubleIt");
		Program.Command("tap DoubleIt");
		Program.Command("wait 12");
		Assert.Contains("coins: 500", Program.Show());
		Assert.Contains("coins_value_text: 100", Program.Show());
		// Continue leaves the doubled total unchanged and the game scene's counter shows it.
		Program.Command("tap Continue");
		Program.Command("wait 3");
		Assert.Contains("coins: 500", Program.Show());
		Assert.Contains("coin_text: x500", Program.Show());
	}

	[Fact]
	public void ATapSkipsTheRevealToTheSameTotalsAndContinuingMidDoublePaysTheDouble()
	{
		WinLevelTwo();
		// Tapping the panel skips the reveal but still shows the same stars and coins.
		Assert.Equal("tapped VictoryReveal", Program.Command("tap VictoryReveal"));
		Program.Command("wait 1");
		string panel = Program.Show();
		Assert.Contains("victory stars: 3 of 3", panel);
		Assert.Contains("score_text: +50", panel);
		Assert.Contains("coins_value_text: 50", panel);
		Assert.Contains("coins: 450", panel);

		Program.Command("tap DoubleIt");
		// Continue pressed straight after DoubleIt still pays the full double.
		Program.Command("tap Continue");
		Program.Command("wait 3");
		Assert.Contains("coins: 500", Program.Show());
		Assert.Contains("coin_text: x500", Program.Show());
	}

	[Fact]
	public void AfterASkipTheDoubleCountsOnFromTheEarnedCoins()
	{
		WinLevelTwo();
		Program.Command("tap VictoryReveal");
		Program.Command("wait 1");
		Program.Command("tap DoubleIt");
		Program.Command("wait 12");
		Assert.Contains("coins_value_text: 100", Program.Show());
		Assert.Contains("coins: 500", Program.Show());
	}

	[Fact]
	public void TheNextLevelIsUnlockedTheAwardsAreCheckedAndTheMapAnimatesTheUnlock()
	{
		int raised = -1;
		System.Action<int> watch = level => raised = level;
		// The hint count and the unlock watcher are set just before the winning drop.
		WinLevelTwo(() =>
		{
			Globals.HintCount = 5;
			WDEvents.onLevelUnlockedTest += watch;
		});
		Program.Command("wait 2");
		Assert.Equal(2, Globals.levels_unlocked);
		Assert.Equal(2, ES2.Load<int>(Globals.dataFile + "unlocked_levels"));
		Assert.StartsWith("x,", ES2.Load<string>(Globals.dataFile + "achievements"));

		// Escape leaves the panel for the map, whose unlock animation raises the event with level
		// index 2.
		Program.Command("key escape");
		WDEvents.onLevelUnlockedTest -= watch;
		Assert.Equal(2, raised);
	}

	[Fact]
	public void ContinueOpensTheNextLevelsStartPanelOverTheMapThenItsMusic()
	{
		WinLevelTwo();
		Program.Command("wait 10");
		Program.Command("key escape");
		string next = Program.Show();
		Assert.Contains("open panels: StartReveal", next);
		Assert.Contains("level_text: Level 003 | hint_text: " + DB.LEVELS[2].Clue, next);

		Program.Command("tap Close");
		string map = Program.Show();
		Assert.Contains("open panels: none", map);
		Assert.Contains("level 2 unlocked \"" + DB.LEVELS[1].Clue + "\" stars 3", map);
		Assert.Contains("level 3 unlocked", map);
		Assert.Contains("level 4 locked", map);

		Player.OpenLevel(3);
		Assert.Contains("music: " + DB.LEVELS[2].Music, Program.Show());
		Assert.Contains("Clue: " + DB.LEVELS[2].Clue, Program.Show());
	}

	[Fact]
	public void WinningAgainPaysNoFirstTryAndLowersNoStars()
	{
		WinLevelTwo();
		Program.Command("wait 10");
		Program.Command("tap Continue");
		Program.Command("tap Close");
		// After the first win, thresholds are raised so a score of 180 earns one star. The best
		// stored count stays 3, and no First Try bonus is paid.
		DB.LEVELS[1].stars = new[] { 100, 500, 600 };
		PlayLevelTwo();
		Program.Command("wait 10");
		string panel = Program.Show();
		Assert.Contains("victory stars: 1 of 3; checked: " + System.Environment.NewLine, panel);
		Assert.Contains("bonus_text: First Try | score_text: 0", panel);
		Assert.Contains("coins: 450", panel);
		Assert.Equal(0, Scoring.Instance.coins_earned);
		Assert.Equal(3, Globals.GetStarCountForLevel(1));
	}

	[Fact]
	public void QuitAndStartAgainKeepsLevelsStarsCoinsAndSettings()
	{
		string save = WinLevelTwo(() => Globals.Music = false);
		Program.Command("wait 10");
		Program.Command("quit");

		Program.Start(save);
		string map = Program.Show();
		Assert.Contains("coins: 450", map);
		Assert.Contains("level 2 unlocked \"" + DB.LEVELS[1].Clue + "\" stars 3", map);
		Assert.Contains("level 3 unlocked", map);
		Assert.False(Globals.Music);
		Assert.True(Globals.Sound);
	}

	// Rules: a threshold reached exactly earns its star; combos pay comboScore each; no panel when it is switched off.
	[Fact]
	public void StarsCountTheThresholdsReachedAndCombosPayComboScoreEach()
	{
		Player.Start(1);
		// The score of 180 reaches 100 and exactly 180 but not 181, so the win gives 2 stars. The
		// two combos add 2 × comboScore to the 50 coins.
		DB.LEVELS[1].stars = new[] { 100, 180, 181 };
		PlayLevelTwo(() => Scoring.Instance.combos = 2);
		Program.Command("wait 10");
		string panel = Program.Show();
		Assert.Contains("victory stars: 2 of 3", panel);
		Assert.Contains("bonus_text: Combos | score_text: +" + 2 * DB.GAMEDATA[0].comboScore, panel);
		Assert.Equal(50 + 2 * DB.GAMEDATA[0].comboScore, Scoring.Instance.coins_earned);
		Assert.Equal(2, Globals.GetStarCountForLevel(1));
	}

	[Fact]
	public void WithTheGameOverScreenOffAWinPaysAndGoesToTheNextLevelsStartPanel()
	{
		// With the game-over screen switched off, the win still pays and saves stars, then goes
		// straight to level 3's start panel.
		WinLevelTwo(() => InGameMenuButton.Instance.DontShowGameOverScreen());
		Program.Command("wait 2");
		string next = Program.Show();
		Assert.Contains("open panels: StartReveal", next);
		Assert.Contains("level_text: Level 003", next);
		Assert.Contains("coins: 450", next);
		Assert.Equal(3, Globals.GetStarCountForLevel(1));
	}
}
