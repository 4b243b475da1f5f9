/*
 * Drives the game through Program.Command text lines such as tap, answer, key, touch, wait and
 * generate. It checks the outcome through Program.Show's listing of open panels, buttons and
 * texts, and also through ES2 saves, captured console output and Dialogs.Open. Each test first
 * calls Start, which begins a fresh run with a given number of unlocked levels. Log captures what
 * one action prints, and Earned reads one slot of the saved achievements list. The last three
 * tests check the crossword generator's output and result list directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using eID = DBTypes.ACHIEVEMENTS.eID;

// Settings, the coin shop, achievements, the back key and the one-off public calls, through the example and the stand-ins.
public class PanelsTests
{
	// The sign-in stand-ins live for the whole run, so each test starts signed out.
	static string Start(int levels_unlocked = 0)
	{
		GooglePlayManager.Instance.player = null;
		FacebookManager.Instance.facebookEnabled = false;
		// The returned save folder lets a test restart on the same save with Program.Start, as the
		// older-save test does.
		return Player.Start(levels_unlocked);
	}

	static string Run(string line)
	{
		// Gives the command's reply text, which most tests ignore; on the map, "key escape"
		// answers "the game quit".
		return Program.Command(line);
	}

	// What the game logs while the action runs.
	static string Log(Action action)
	{
		TextWriter console = Console.Out;
		var log = new StringWriter();
		// Both the writer and the flag are saved before being swapped, and the finally restores
		// them even if the action throws. Without this, later tests would keep printing into this
		// StringWriter.
		bool was = Engine.logToConsole;
		Console.SetOut(log);
		Engine.logToConsole = true;
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
			Engine.logToConsole = was;
		}
		return log.ToString();
	}

	static bool Earned(eID award)
	{
		// The Exists check short-circuits to false when nothing is saved yet. An award whose index
		// lies past the saved entries makes the array index throw rather than return false.
		return ES2.Exists(Globals.dataFile + "achievements") && ES2.Load<string>(Globals.dataFile + "achievements").Split(',')[(int)award] == "x";
	}

	[Fact]
	public void SettingsToggleTheAudioAndSwitchTheFacebookButtons()
	{
		Start();
		Run("tap Settings");
		Assert.Contains("open panels: SettingsReveal", Program.Show());
		Assert.Contains("buttons: music_button, sound_button, close, facebook_login_button, googleplay_login_button", Program.Show());

		// Music off stops the ambient source and saves 0 under "music". The button then lists as
		// music_button_off, and tapping that turns the ambient source back on.
		Run("tap music_button");
		Assert.False(AudioManager.GetAudioSource(eAudioTypes.Ambient).isPlaying);
		Assert.Equal(0, ES2.Load<int>(Globals.dataFile + "music"));
		Run("tap music_button_off");
		Assert.True(AudioManager.GetAudioSource(eAudioTypes.Ambient).isPlaying);
		Run("tap sound_button");
		// With sound off, PlayAudio hands back no source for an FX clip.
		Assert.Null(AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.ui_button_press, 1f));
		Assert.Equal(0, ES2.Load<int>(Globals.dataFile + "sound"));

		// With Facebook enabled, the login button is swapped for a logout button, and logging out
		// swaps it back.
		Run("tap facebook_login_button");
		Assert.Contains("facebook_logout_button", Program.Show());
		Run("tap facebook_logout_button");
		Assert.Contains("facebook_login_button", Program.Show());
		Run("tap close");
		Assert.Contains("open panels: none", Program.Show());
		Assert.EndsWith("buttons: Settings", Program.Show());
	}

	[Fact]
	public void SignInShowsAchievementsAndACloudRestoreBringsBackTheSavedProgress()
	{
		Start(1);
		Globals.SetCurrencyValue(300);
		Run("tap Settings");
		Run("tap googleplay_login_button");
		// A new sign-in has no cloud save yet.
		Assert.Contains("cloudRestoreInfo: No Cloud Saves found", Program.Show());
		Assert.Contains("[achievements] unlocked", Log(() => Run("tap achivements_button")));
		Run("tap cloud_save");
		Assert.StartsWith("Save Game to Cloud?", Dialogs.Open);
		Run("answer yes");
		Assert.Contains("cloudRestoreInfo: Saved Just Now", Program.Show());
		Run("tap close");

		// Coins and unlocked levels are changed after the cloud save, so that the restore below
		// has something to undo.
		Globals.SetCurrencyValue(50);
		Globals.UnlockLevel(4);
		Run("tap Settings");
		Assert.Contains("cloudRestoreInfo: Last Save", Program.Show());
		Run("tap cloud_restore");
		// Declining leaves the local 50 coins untouched.
		Run("answer no");
		Assert.Equal(50, Globals.currency);
		Run("tap cloud_restore");
		// The restore brings back the 300 coins and the single unlocked level from the save, so
		// level 3 lists as locked again although level 4 was unlocked locally.
		Run("answer yes");
		Assert.Contains("coins: 300", Program.Show());
		Assert.Contains("level 3 locked", Program.Show());
		Assert.Equal(1, Globals.levels_unlocked);
	}

	[Fact]
	public void TheShopListsThePacksAndAnUnpaidBuyAddsNoCoins()
	{
		Start();
		Run("tap Coins");
		string shop = Program.Show();
		Assert.Contains("name_text: Pocketchange  | reward_text: 200 | cost_text: $0.99", shop);
		Assert.Contains("name_text: Megavalue  | reward_text: 1000 | cost_text: $2.99", shop);

		// Without testPays the purchase is never paid. Coins stay at the 400 a new player has, and
		// the blocking overlay is down again afterwards.
		Run("tap Buy2");
		Assert.Equal(400, Globals.currency);
		Assert.False(IAPReveal.Instance.BlockingOverlay.activeSelf);
		Assert.Contains("iap_failed_iap_pocketchange", Log(() => Run("tap Buy1")));
		Assert.False(Earned(eID.DancesForJoy));
		// Closing the shop after only unpaid taps earns WindowShopping.
		Run("tap close_button");
		Assert.True(Earned(eID.WindowShopping));
	}

	[Fact]
	public void APaidPurchaseAddsItsCoinsAndClosingThenGrantsNoWindowShopping()
	{
		// testPays is static, so the finally resets it; otherwise every later test would have its
		// purchases paid.
		AndroidInAppPurchaseManager.testPays = true;
		try
		{
			Start();
			Run("tap Coins");
			Run("tap Buy2");
			// The paid purchase completes during the wait, raising coins from 400 to 900 and
			// earning DancesForJoy. Having bought something, closing the shop then earns no
			// WindowShopping.
			Run("wait 2");
			Assert.Contains("coins: 900", Program.Show());
			Assert.True(Earned(eID.DancesForJoy));
			Run("tap close_button");
			Assert.False(Earned(eID.WindowShopping));
		}
		finally
		{
			AndroidInAppPurchaseManager.testPays = false;
		}
	}

	[Theory]
	[InlineData(2, false)]
	[InlineData(3, true)]
	public void MusicOffGrantsShhhhhhAndThreeUnlockedLevelsLearningToPlay(int levels_unlocked, bool learning)
	{
		Start(levels_unlocked);
		Run("tap Settings");
		Run("tap music_button");
		Assert.True(Earned(eID.Shhhhhh));
		// LearningToPlay comes with music off only when three levels are unlocked: the row with 2
		// expects false, the row with 3 expects true.
		Assert.Equal(learning, Earned(eID.LearningToPlay));
		string reported = Log(() => GooglePlayManager.Instance.ShowAchievementsUI());
		Assert.Contains(DB.ACHIEVEMENTS[(int)eID.Shhhhhh].google_id, reported);
		if (learning)
			Assert.Contains(DB.ACHIEVEMENTS[(int)eID.LearningToPlay].google_id, reported);
	}

	// Coming back to the game (focus or resume) after an hour earns WelcomeBack, after a day also HelloStranger.
	[Theory]
	[InlineData(0.5, false, false)]
	[InlineData(3, false, true)]
	[InlineData(48.5, true, true)]
	public void ComingBackAfterAnHourGrantsWelcomeBackAndAfterADayHelloStranger(double hours_away, bool stranger, bool welcome)
	{
		Start();
		// LastPlayed is stored as DateTime.ToString text, hours_away before now; for example, 3
		// gives a time three hours ago.
		ES2.Save<string>(DateTime.Now.AddHours(-hours_away).ToString(), Globals.dataFile + "LastPlayed");
		// The 48.5-hour row resumes through OnApplicationPause(false), and the other rows gain
		// focus through OnApplicationFocus(true). Traced: 0.5 hours earns neither award, 3 hours
		// earns WelcomeBack only, and 48.5 hours earns both.
		WDAchieve.Instance.SendMessage(stranger ? "OnApplicationPause" : "OnApplicationFocus", !stranger);
		Assert.Equal(stranger, Earned(eID.HelloStranger));
		Assert.Equal(welcome, Earned(eID.WelcomeBack));
	}

	// A save from before the table grew keeps the awards it holds.
	[Fact]
	public void AnOlderSaveWithFewerAwardsKeepsTheEarnedOnes()
	{
		string save = Start();
		// Three entries: slots 0 and 2 are earned and slot 1 is not. Quitting and starting again
		// on the same folder makes the game read this shorter list.
		ES2.Save<string>("x,_,x", Globals.dataFile + "achievements");
		Run("quit");
		Program.Start(save);
		Run("tap Settings");
		Run("tap music_button");
		// Slots 0 to 2 keep their saved values, and Shhhhhh, which lies past them, is still
		// recorded by the music toggle.
		Assert.True(Earned(eID.SneakyPeek));
		Assert.False(Earned(eID.AHintADay));
		Assert.True(Earned(eID.LuckyStars));
		Assert.True(Earned(eID.Shhhhhh));
	}

	[Fact]
	public void TheBackKeyClosesTheShopTheSettingsAndTheStartPanelThenQuitsOnTheMap()
	{
		Start();
		Run("tap Coins");
		Run("key escape");
		Assert.Contains("open panels: none", Program.Show());
		Run("tap Settings");
		// While settings is open, the map's Settings button is not among the listed buttons.
		Assert.DoesNotContain("buttons: Settings", Program.Show());
		Run("key escape");
		Assert.Contains("open panels: none", Program.Show());
		Assert.EndsWith("buttons: Settings", Program.Show());
		// The screen point 540, 960 hits a level button on the map, which opens the start panel.
		Run("touch 540 960");
		Assert.Contains("open panels: StartReveal", Program.Show());
		Run("key escape");
		Assert.Contains("open panels: none", Program.Show());
		// None of the earlier escapes asked to quit. Only an escape on the map with no panel open
		// quits.
		Assert.False(Engine.quitRequested);
		Assert.Equal("the game quit", Run("key escape"));
	}

	[Fact]
	public void TheRatingPopupAsksOnceThenSavesThatThePlayerRated()
	{
		Start();
		RatingManager.Instance.ShowRatingPopup();
		Assert.StartsWith("Enjoying the game?", Dialogs.Open);
		Run("answer yes");
		// The first yes leads to a second question rather than closing the dialog. The second yes
		// opens the store URL and saves hasRated as 1, after which the popup opens nothing.
		Assert.NotNull(Dialogs.Open);
		Assert.Contains("Application.OpenURL", Log(() => Run("answer yes")));
		Assert.Equal(1, ES2.Load<int>(Globals.dataFile + "hasRated"));
		RatingManager.Instance.ShowRatingPopup();
		Assert.Null(Dialogs.Open);
	}

	[Fact]
	public void AnAdLoadsShowsAndFinishes()
	{
		Start();
		int finished = 0;
		AdManager.Instance.OnAdFinished += () => finished++;
		// Backdating timeAdShown by minTimeBetweenAds lets the gap check pass at once; it is
		// backdated again below because showing an ad resets it.
		AdManager.timeAdShown = Time.time - AdManager.minTimeBetweenAds;
		Assert.Contains("[ad] interstitial shown", Log(() => AdManager.Instance.ShowAd()));
		Run("wait 1");
		Assert.Equal(1, finished);

		// A new interstitial is requested and given two seconds to load before the second show.
		AdManager.Instance.RequestInterstitial();
		Run("wait 2");
		AdManager.timeAdShown = Time.time - AdManager.minTimeBetweenAds;
		Assert.Contains("[ad] interstitial shown", Log(() => AdManager.Instance.ShowAd()));
	}

	[Fact]
	public void TheFacebookPayScreenAnswersUnpaid()
	{
		Start();
		Assert.Contains("Error Response: Payment not made", Log(() => Run("tap Call Pay")));
	}

	static TextMeshProUGUI Text(string name, Component parent)
	{
		var text = new GameObject(name).AddComponent<TextMeshProUGUI>();
		// Passing false keeps the label's local transform as it is while it becomes part of the
		// item's hierarchy.
		text.transform.SetParent(parent.transform, false);
		return text;
	}

	[Fact]
	public void TheScoreScrollerListsTheCloudScoresOfALevel()
	{
		string save = Start();
		// Each player's scores.txt holds tab-separated lines of level, score, name and two more
		// fields. Only L1 lines count for this list, so Ann's L2 score of 990 is left out.
		foreach (var (player, line) in new[] { ("ann", "L1\t120\tAnn Lee\t11\tx\nL2\t990\tAnn Lee\t11\tx"), ("bob", "L1\t340\tBob\t22\tx"), ("cy", "L1\t50\tCy  Day \t33\tx") })
		{
			Directory.CreateDirectory(Path.Combine(save, "cloud", player));
			File.WriteAllText(Path.Combine(save, "cloud", player, "scores.txt"), line);
		}
		var item = Engine.Prefab("ScoreItem").AddComponent<ScoreItem>();
		item.textRank = Text("rank", item);
		item.textName = Text("name", item);
		item.textScore = Text("score", item);
		// All four fields share one placeholder object; the test checks none of them.
		item.badgeFirst = item.badgeSecond = item.badgeThird = item.avatar = new GameObject("badge");
		var scroller = new GameObject("Scores").AddComponent<ScoreScroller>();
		scroller.scoreItemPrefab = item.gameObject;
		// The list stays hidden, so that no avatar is fetched from the web.
		scroller.ContentParent = new GameObject("Content").transform;
		scroller.ContentParent.gameObject.SetActive(false);

		// Asked twice before the answer comes, it still lists each score once; a name's extra spaces are dropped.
		scroller.GetAmazonScores("L1");
		scroller.GetAmazonScores("L1");
		Run("wait 1");
		// Passing true includes inactive rows, which is needed because the content parent is
		// inactive. Name and score are joined with no separator, so "Ann Lee" with 120 shows as
		// "Ann L 120".
		var rows = scroller.ContentParent.GetComponentsInChildren<ScoreItem>(true).Select(s => s.textRank.text + " " + s.textName.text + s.textScore.text);
		// Ranks follow score from high to low: Bob 340, Ann 120, Cy 50.
		Assert.Equal(new[] { "1 Bob340", "2 Ann L 120", "3 Cy D 50" }, rows);
	}

	// The layout's runs of two or more letters, across and down, must be exactly the words it lists.
	[Theory]
	[InlineData("cat dog tiger goat rat")]
	[InlineData("aaba cb bc aaaa")]
	[InlineData("cccc abba cbc bc")]
	[InlineData("bab ba bb cb")]
	public void TheGeneratorLaysTheWordsOutAsAValidCrossword(string words)
	{
		// Each of the five runs is checked on its own output.
		for (int run = 0; run < 5; run++)
		{
			var lines = Run("generate " + words).Split('\n').Select(l => l.TrimEnd()).ToList();
			// The generator prints the grid rows first, then one " at col " line per placed word.
			var grid = lines.TakeWhile(l => !l.Contains(" at col ")).ToList();
			// Fields 0, 3 and 5, plus the first letter of field 6, give word, column, row and
			// direction, in the same shape that runs are built in below.
			var listed = lines.Skip(grid.Count).Select(l => l.Split(' ')).Select(w => w[0] + " " + w[3] + " " + w[5] + " " + w[6][0]);
			// Cells off the grid, including those past a row's trimmed end, count as '.', empty.
			Func<int, int, char> at = (r, c) => r >= 0 && r < grid.Count && c >= 0 && c < grid[r].Length ? grid[r][c] : '.';
			var runs = new List<string>();
			for (int r = 0; r < grid.Count; r++)
				for (int c = 0; c < grid[r].Length; c++)
					foreach (var (dr, dc, d) in new[] { (0, 1, 'h'), (1, 0, 'v') })
						if (at(r, c) != '.' && at(r - dr, c - dc) == '.' && at(r + dr, c + dc) != '.')
						{
							string w = "";
							for (int k = 0; at(r + k * dr, c + k * dc) != '.'; k++)
								w += at(r + k * dr, c + k * dc);
							runs.Add(w + " " + c + " " + r + " " + d);
						}
			Assert.NotEmpty(grid);
			// Comparing the sorted lists fails on any run that is not a listed word at that place,
			// and on any listed word that forms no run.
			Assert.Equal(listed.OrderBy(x => x), runs.OrderBy(x => x));
		}
	}

	// Only one layout holds all the words: a 12-letter word across (or down) the whole 12-wide grid with LX hanging
	// off its last letter, and the square AB over CD, where a new letter makes a run of two that another word fills.
	// AB, AC and BD always make the run CD, which only the word too long for the grid holds: no layout is valid.
	[Theory]
	[InlineData("abcdefghijkl lx", 2)]
	[InlineData("ab cd ac bd", 4)]
	[InlineData("ab ac bd cdefghijklmnop", 0)]
	public void TheGeneratorPlacesEveryWordWhereOnlyOneLayoutHoldsThemAll(string words, int placed)
	{
		// Counts only the listing lines; 0 means the generator listed no word at all.
		Assert.Equal(placed, Run("generate " + words).Split('\n').Count(l => l.Contains(" at col ")));
	}

	// No upper limit (0) keeps the chain AB, BC, CD over XY with XZ; limits that no attempt meets are widened.
	[Theory]
	[InlineData("AB BC CD XY XZ", 2, 0, 3)]
	[InlineData("AB BC", 1, 1, 2)]
	public void TheGeneratorKeepsLayoutsAboveTheMinimumAndWidensLimitsNoneMeets(string words, int min_words, int max_words, int placed)
	{
		var generator = new WDGenerator.WDPuzzleGenerator(words.Split(' ').ToList(), 12, 12, min_words, max_words);
		List<Word> used = null;
		// used starts null, so the call must fill it for Count to work.
		generator.PopulateLevelData(ref used);
		Assert.Equal(placed, used.Count);
	}
}
