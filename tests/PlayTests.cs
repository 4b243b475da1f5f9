/*
 * Plays levels through the Player helpers and Program commands, then checks BoardManager's state:
 * which pair sits on which StaticTile, which words are solved, the score and the multiplier. Most
 * tests call Player.Start(n) and then open level n + 1. Between inputs, Engine.Step advances one
 * frame and Engine.Run advances a span of simulated seconds. Home holds when a pair is unused and
 * within 0.1 units of its start position. Menu opens the pause menu, taps one button and waits a
 * second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Playing a level through the example's scene: the board, the pairs, the word checks, the hint and the pause menu.
public class PlayTests
{
	static BoardManager Board { get { return BoardManager.Instance; } }

	static bool Solved(string word)
	{
		// First throws if the level has no word with that text.
		return Board.words.First(w => w.word == word).solved;
	}

	static bool Home(DraggableTile d)
	{
		return d.state.CompareState(DraggableTile.State.unused) && Vector3.Distance(d.transform.position, d.startPosition) < 0.1f;
	}

	/// <summary>
	/// scoring.multiplier is an index into Constants.multipliers; this gives the factor itself. For
	/// example, it is 2 once SUN is solved in the completed-word test.
	/// </summary>
	static int Multiplier { get { return Constants.multipliers[Board.scoring.multiplier]; } }

	static void Menu(string button)
	{
		Program.Command("tap PauseMenu");
		Program.Command("tap " + button);
		Program.Command("wait 1");
	}

	[Fact]
	public void TheBoardBuildsDiagonallyAndALevelLeftGivesACleanBoard()
	{
		Player.Start(8);
		Player.OpenPanel(9);
		Engine.Tap("Play");
		Engine.Step();
		Engine.Step();
		// Fixed cells show once their diagonal has faded in: W (0,0), then D (3,0), then the counter K (3,3).
		StaticTile w = Player.Cell(0, 0), d = Player.Cell(3, 0), k = Player.Cell(3, 3);
		int tw = -1, td = -1, tk = -1;
		// Records the first of 60 steps at which each label becomes active, or -1 if it never
		// does.
		for (int i = 0; i < 60; i++)
		{
			Engine.Step();
			if (tw < 0 && w.label.gameObject.activeSelf) tw = i;
			if (td < 0 && d.label.gameObject.activeSelf) td = i;
			if (tk < 0 && k.label.gameObject.activeSelf) tk = i;
		}
		// The cells' diagonals (col plus row) are 0, 3 and 6, so the labels must appear in
		// strictly that order.
		Assert.True(tw >= 0 && tw < td && td < tk, tw + " " + td + " " + tk);
		Assert.Equal("1", k.label.text);
		// During the opening, main pairs are still moving in and the counter's background is still
		// translucent; after three seconds both have finished.
		Assert.Contains(Board.draggableTileList, p => p.IsMain && p.movement.opening_transition);
		Assert.True(k.background.color.a < 1f);

		Engine.Run(3f);
		Assert.True(k.background.color.a >= 1f);
		Assert.DoesNotContain(Board.draggableTileList, p => p.IsMain && p.movement.opening_transition);
		Assert.Equal(0, Board.opening_draggable_tiles);
		string show = Program.Show();
		Assert.Contains("Clue: Stormy evening", show);
		Assert.Contains("Score: 0", show);
		Assert.Contains("multiplier x1", show);
		Assert.True(BottomSection.Instance.panel.activeSelf);

		// Leaves one pair placed, so that reopening level 9 must clear it, along with score and
		// solved words, to pass the checks below.
		Player.Drop("IN", 1, 0);
		Menu("MenuExit");
		Player.OpenPanel(9);
		Program.Command("tap Play");
		// The counter turns black only once the pairs are in, on a second level as on the first.
		Assert.Contains(Board.draggableTileList, p => p.IsMain && p.movement.opening_transition);
		Assert.True(Player.Cell(3, 3).background.color.a < 1f);
		Program.Command("wait 3");
		Assert.True(Player.Cell(3, 3).background.color.a >= 1f);
		Assert.True(Board.draggableTileList.Where(p => p.IsMain).All(Home));
		Assert.True(Board.staticTileDictionary.Values.All(c => c.draggableTile == null));
		Assert.DoesNotContain(Board.words, x => x.solved);
		Assert.Equal(0, Board.scoring.score);
	}

	[Fact]
	public void EveryLevelPlayedDealsItsOwnReversedPairs()
	{
		Player.Start(3);
		// Level 4 deals up to two pairs reversed at random each time it is played, not two a run.
		int dealt = 0;
		// Stops once the total passes MaxReversed. If reversals were limited over the whole run,
		// dealt could never pass it and the assertion would fail after 40 plays. With MaxReversed
		// 2, for instance, any plays adding up to 3 pass.
		for (int i = 0; i < 40 && dealt <= DB.LEVELS[3].MaxReversed; i++)
		{
			Player.OpenLevel(4);
			dealt += Board.draggableTileList.Count(p => p.IsMain && p.reversed);
			Menu("MenuExit");
		}
		Assert.True(dealt > DB.LEVELS[3].MaxReversed);
	}

	[Fact]
	public void APairTurnsToTheLitCellIsPlacedPickedUpAndSentHome()
	{
		Player.Start(1);
		Player.OpenLevel(2);
		DraggableTile en = Player.Pair("EN");
		StaticTile north = Player.Cell(2, 1);
		// The touch begins on the pair and two steps pick it up. Sixteen moved frames then bring
		// it over the drop point of cell (2,1).
		Engine.SetTouch(TouchPhase.Began, Player.Screen(en.transform.position));
		Engine.Step();
		Engine.Step();
		for (int i = 1; i <= 16; i++)
		{
			Engine.SetTouch(TouchPhase.Moved, Player.DropPoint(north));
			Engine.Step();
		}
		Engine.Run(0.3f);
		// After 0.3 seconds the hovered cell is (2,1), highlighted at the board's alpha, and the
		// pair has turned South. Once dropped, it fills (2,1) and its buddy fills (2,2), one row
		// below.
		Assert.Same(north, BoardManager.tile_under_dragged);
		Assert.Equal(Board.dragged_over_highlight_alpha, north.background.color.a);
		Assert.Equal(Orientation.South, en.orientation);
		Engine.SetTouch(TouchPhase.Ended, Player.DropPoint(north));
		Engine.Run(1f);
		Assert.Same(en, north.draggableTile);
		Assert.Same(en.dragBuddyTile, Player.Cell(2, 2).draggableTile);

		// Picked up from the board and dropped on its own cells.
		Player.Drop("EN", 3, 2);
		Assert.Null(north.draggableTile);
		Assert.Same(en, Player.Cell(3, 2).draggableTile);
		Assert.Equal(Orientation.West, en.orientation);

		// Letting go at 100, 1800, away from the board, sends the pair back to the tray and frees
		// its cell.
		Program.Command("drag " + Player.Point(en.transform.position) + " 100 1800");
		Assert.True(Home(en));
		Assert.Null(Player.Cell(3, 2).draggableTile);

		Player.Drop("EN", 3, 2);
		// A plain touch on a placed pair also sends it home.
		Program.Command("touch " + Player.Point(en.transform.position));
		Assert.True(Home(en));
	}

	[Fact]
	public void ARedHerringGoesHomeAndInputGoesOn()
	{
		Player.Start(10);
		Player.OpenLevel(11);
		// Picks a main pair whose two target cells are not partners of each other.
		DraggableTile herring = Board.draggableTileList.First(d => d.IsMain &&
			Player.Cell(d.target_col, d.target_row).partnerTile != Player.Cell(d.dragBuddyTile.target_col, d.dragBuddyTile.target_row));
		Program.Command("drag " + Player.Point(herring.transform.position) + " " + Player.Point(Player.Cell(1, 1).transform.position - new Vector3(0f, 8f, 0f)));
		Assert.Same(herring, Player.Cell(1, 1).draggableTile);
		Program.Command("drag " + Player.Point(herring.transform.position) + " 100 1800");
		Assert.True(Home(herring));
		// After the red herring goes home, dragging is back to Waiting, so the next drop still
		// lands.
		Assert.True(Board.drag_state.CompareState(BoardManager.eTileDragState.Waiting));
		Player.Drop("SH", 0, 0);
		Assert.NotNull(Player.Cell(0, 0).draggableTile);
	}

	[Fact]
	public void ACompletedWordSpinsItsScoresFlyAndTheMultiplierRises()
	{
		Player.Start(1);
		Player.OpenLevel(2);
		Program.Drag(Player.Screen(Player.Pair("SU").transform.position), Player.DropPoint(Player.Cell(0, 0)));
		Engine.Run(0.3f);
		Assert.NotEqual(0f, Player.Cell(0, 0).transform.eulerAngles.z);
		// A pooled score showing 10 has been placed higher than y -1000.
		Assert.Contains(ScorePoolManager.Instance.GetComponentsInChildren<LetterScoring>(), p => p.label.text == "10" && p.transform.localPosition.y > -1000f);
		Program.Command("wait 2");
		Assert.True(Solved("SUN"));
		Assert.True(Player.Pair("SU").state.CompareState(DraggableTile.State.correct));
		// SUN scores 3 letters × 10 × multiplier 1 = 30, and the multiplier then rises to 2. AP's
		// three-letter word then adds 3 × 10 × 2 = 60, for 90.
		Assert.Equal(30, Board.scoring.score);
		Assert.Equal(2, Multiplier);
		Player.Drop("AP", 2, 1);
		Assert.Equal(30 + 3 * 10 * 2, Board.scoring.score);
	}

	[Fact]
	public void AllScoresAreAwardedOnlyOnceTheLastIsInAfterThePoolRanShort()
	{
		Player.Start(1);
		Player.OpenLevel(2);
		int at_signal = -1;
		// at_signal records the score at the moment every score has been awarded. If the signal
		// fired before the last score landed, it would be lower than the final score.
		ScorePoolManager.Instance.onAllScoresAwarded += () => at_signal = Board.scoring.score;
		// More scores in flight than the pool's 15, then a later word's three.
		foreach (int count in new[] { 16, 3 })
		{
			for (int i = 0; i < count; i++)
				ScorePoolManager.Instance.Requisition(Player.Cell(2, 0).transform.position, 10);
			Program.Command("wait 2");
			Assert.Equal(Board.scoring.score, at_signal);
		}
	}

	[Fact]
	public void TheHintPlacesOnePairAfterItsCoolDown()
	{
		Player.Start(1);
		Player.OpenLevel(2);
		Program.Command("wait 1");
		int before = Globals.HintCount;
		Assert.True(Engine.Tap("Hint"));
		// This immediate second tap is ignored, so only one pair is hinted and hints_used is 1.
		// Both HintCount and the saved hints_used go up by one.
		Engine.Tap("Hint");
		Program.Command("wait 1");
		DraggableTile hinted = Board.draggableTileList.Single(d => d.IsMain && d.movement.moved_by_hint);
		Assert.Same(hinted, Player.Cell(hinted.target_col, hinted.target_row).draggableTile);
		Assert.Equal(1, HintSystem.hints_used);
		Assert.Equal(before + 1, Globals.HintCount);
		Assert.Equal(before + 1, ES2.Load<int>(Globals.dataFile + "hints_used"));
		// After the wait, a tap is accepted again.
		Program.Command("tap Hint");
		Assert.Equal(2, HintSystem.hints_used);
		Assert.Contains("hints used 2", Program.Show());
	}

	[Fact]
	public void ThePauseMenuContinuesResetsExitsAndSkips()
	{
		Player.Start(1);
		Player.OpenLevel(2);
		Player.Drop("SU", 0, 0);
		Program.Command("tap PauseMenu");
		Assert.Contains("open panels: PauseMenu", Program.Show());
		Program.Command("tap MenuContinue");
		// Continue closes the menu and keeps the solved word.
		Assert.False(InGameMenuButton.IsOpen);
		Assert.True(Solved("SUN"));

		Menu("MenuReset");
		Assert.True(Board.draggableTileList.Where(p => p.IsMain).All(Home));
		Assert.DoesNotContain(Board.words, x => x.solved);
		Assert.Equal(0, Board.scoring.score);

		Menu("MenuExit");
		Assert.True(LevelSelectManager.Instance.map.activeSelf);
		Assert.False(Board.IsPlaying);
		Player.OpenPanel(2);
		Assert.Contains("open panels: StartReveal", Program.Show());
		Program.Command("tap Play");
		Program.Command("wait 3");
		Menu("MenuSkip");
		// Skipping takes skipLevelCost from the 400 coins, raises unlocked levels from 1 to 2 and
		// returns to the map.
		Assert.Equal(400 - DB.GAMEDATA[0].skipLevelCost, Globals.currency);
		Assert.Equal(2, Globals.levels_unlocked);
		Assert.True(LevelSelectManager.Instance.map.activeSelf);
	}

	[Fact]
	public void ABlurShownWhileAHideFadesStaysUp()
	{
		Player.Start(1);
		Player.OpenLevel(2);
		// A show less than half a second after a hide began.
		ScreenBlur.ShowBlur(false);
		Engine.Run(0.2f);
		ScreenBlur.ShowBlur(true, true);
		Program.Command("wait 1");
		Assert.True(ScreenBlur.Instance.is_active);
	}

	// Rules the steps rest on.

	[Fact]
	public void ADropScoresEveryWordItCompletesAndTwoAtOnceMakeACombo()
	{
		Player.Start(10);
		Player.OpenLevel(11);
		// AT lies on SOAP's AP cells, letters right but the wrong pair: SOAP tilts, SHOE still scores.
		Player.Drop("AT", 2, 0);
		Player.Drop("OE", 0, 2);
		Player.Drop("SH", 0, 0);
		Assert.True(Solved("SHOE"));
		Assert.False(Solved("SOAP"));
		// Only SHOE scores: 4 letters × 10 × 1 = 40.
		Assert.Equal(40, Board.scoring.score);

		Menu("MenuExit");
		// ET completes WET and TOPS at once, and the counter's DUSK with them.
		Player.OpenLevel(9);
		Player.Drop("OP", 1, 2);
		Player.Drop("US", 3, 1);
		Vector2[] et = Player.Move("ET", 0, 1);
		Program.Drag(et[0], et[1]);
		Engine.Run(0.5f);
		// Within half a second the combo banner shows, and one combo is counted for the double
		// completion.
		Assert.True(Board.combo.banner.activeSelf);
		Program.Command("wait 2");
		Assert.True(Solved("WET") && Solved("TOPS") && Solved("DUSK"));
		Assert.Equal(1, Board.scoring.combos);
	}

	[Fact]
	public void AHiddenCounterCountsDownAndItsWordScoresOnceUncovered()
	{
		Player.Start(11);
		Player.OpenLevel(12);
		Player.Drop("RE", 1, 0);
		Player.Drop("AD", 3, 0);
		// BREAD stays unsolved while its counter cell (0,0) still counts 1. The two drops on row 3
		// bring it to 0 and uncover B, solving TRUCK and BREAD together as one combo.
		Assert.False(Solved("BREAD"));
		Assert.Equal(1, Player.Cell(0, 0).count);
		Player.Drop("RU", 1, 3);
		Player.Drop("CK", 3, 3);
		Assert.Equal(0, Player.Cell(0, 0).count);
		Assert.Equal("B", Player.Cell(0, 0).label.text);
		Assert.True(Solved("TRUCK") && Solved("BREAD"));
		Assert.False(Solved("BOAT"));
		Assert.Equal(1, Board.scoring.combos);
	}

	[Fact]
	public void AWrongPairTiltsItsWordAndTheMultiplierFollowsItsMode()
	{
		Player.Start(4);
		Player.OpenLevel(5);
		Player.Drop("AR", 2, 0);
		Assert.Equal(2, Multiplier);
		// ET on EN's cells completes TEN with the wrong pair.
		Vector2[] et = Player.Move("ET", 1, 1);
		Program.Drag(et[0], et[1]);
		Engine.Run(0.3f);
		// Cell (1,0) of the wrong-pair word is tilted, TEN stays unsolved, and the multiplier
		// drops from 2 back to 1 in the default mode.
		Assert.NotEqual(0f, Player.Cell(1, 0).transform.eulerAngles.z);
		Program.Command("wait 2");
		Assert.False(Solved("TEN"));
		Assert.Equal(1, Multiplier);

		Menu("MenuReset");
		// Under Minus1OrReset, AR then ET leave the factor at 2, and EN then brings it to 1.
		Board.multiplier_mode = eMultiplierType.Minus1OrReset;
		Player.Drop("AR", 2, 0);
		Player.Drop("ET", 1, 1);
		Assert.Equal(2, Multiplier);
		Player.Drop("EN", 2, 2);
		Assert.Equal(1, Multiplier);

		Menu("MenuReset");
		Board.multiplier_mode = eMultiplierType.WordCountMinus1;
		// Two words at once step it by one.
		Player.Drop("ET", 2, 2);
		Player.Drop("AR", 2, 0);
		Assert.True(Solved("RAT") && Solved("STAR"));
		Assert.Equal(2, Multiplier);
	}

	[Fact]
	public void SkipWithoutCoinsOpensTheShopAndOnTheLastLevelTakesNone()
	{
		Player.Start(10);
		Player.OpenLevel(11);
		Globals.SetCurrency(50);
		Menu("MenuSkip");
		// With 50 coins, too few to skip, the shop opens; nothing is taken and no level is
		// unlocked.
		Assert.True(IAPReveal.Instance.open);
		Assert.Equal(50, Globals.currency);
		Assert.Equal(10, Globals.levels_unlocked);

		Program.Command("key escape");
		Globals.SetCurrency(400);
		Program.Command("tap MenuSkip");
		Program.Command("wait 1");
		// With 400 coins the skip costs 100, leaving 300, and unlocks level 11.
		Assert.Equal(300, Globals.currency);
		Assert.Equal(11, Globals.levels_unlocked);

		Player.OpenLevel(12);
		Menu("MenuSkip");
		// Skipping level 12 takes no coins and returns to the map.
		Assert.Equal(300, Globals.currency);
		Assert.True(LevelSelectManager.Instance.map.activeSelf);
	}
}
