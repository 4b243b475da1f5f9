/*
 * Tests the level tutorial's state machine through the scene, using the seen list filled from
 * onTutorialStateChanged. On level 1 the flow goes from Opening to Text1, then Text3 with the
 * finger, then Text4 on a drop. A wrong drop leads to Text5 and a right drop to End; dragging the
 * pair back off the board returns to Text3. Several tests change the scene's tutorial data after
 * Player.Start and before the level opens, so the change applies to that run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The tutorial through the example's scene: level 1's "How to play", the hints of levels 6 and 7, the pause menu.
public class TutorialTests
{
	/// <summary>
	/// xUnit creates a new instance for each test, so each test starts with an empty list.
	/// </summary>
	readonly List<eTutorialState> seen = new List<eTutorialState>();

	// Starts a player with that many levels unlocked, opens the level and records the states the tutorial reports.
	void Open(int level, int levels_unlocked = 0)
	{
		Player.Start(levels_unlocked);
		// Subscribing before the level opens captures the first states the level reports; the
		// handler is never removed.
		WDEvents.onTutorialStateChanged += seen.Add;
		Player.OpenLevel(level);
	}

	static bool Placed(string letters)
	{
		// A pair counts as placed whenever its tile state is anything other than unused.
		return !Player.Pair(letters).state.CompareState(DraggableTile.State.unused);
	}

	// Taps the open bubble's check button once it has come in.
	static void Check()
	{
		// The wait lets the bubble finish coming in, so the tap lands on its button.
		Program.Command("wait 1");
		Assert.Equal("tapped check_button", Program.Command("tap check_button"));
	}

	[Fact]
	public void TheSceneHoldsTheFourthVersionsContentAndItsBubbles()
	{
		Player.Start();
		TutorialManager tm = TutorialManager.Instance;
		Assert.Equal(eTutorialVersion.Fourth, tm.version);
		var states = new[] { eTutorialState.Opening, eTutorialState.Text1, eTutorialState.Text3, eTutorialState.Text4, eTutorialState.Text5, eTutorialState.Text6, eTutorialState.Text7 };
		foreach (eTutorialState s in states)
			Assert.Contains(tm.data.GetDataForState(s), d => d.hint != string.Empty && tm.bubbles.Any(b => b.bubble_id == d.bubble_number));
		BubbleData follow = tm.data.GetDataForState(eTutorialState.Text4).Single();
		// Text4 has exactly one entry, and it only fades in the quick-fade bubble.
		Assert.True(follow.bubble_number == tm.bubble_quick_fade.bubble_id && follow.just_fade_in);
		Assert.NotEmpty(tm.data.GetDataForState(eTutorialState.Text3).Single(d => d.bubble_number == tm.bubble_finger.bubble_id).path);
		Assert.Same(TheFinger.Instance, ((TutorialBubbleFinger)tm.bubble_finger).the_finger);
		Assert.IsType<TutorialBubble3D>(tm.bubble_3D);
		Assert.IsType<TutorialBubbleNoArrow>(tm.bubble_no_arrow);
		// The manager stays inactive until a level with a tutorial opens.
		Assert.False(tm.gameObject.activeSelf);
	}

	[Fact]
	public void LevelOneGuidesThePlayerFromHowToPlayToTheRightDrop()
	{
		Open(1);
		string show = Program.Show();
		Assert.Contains("Tutorial (Opening)", show);
		Assert.Contains("header_text: How to play", show);
		Assert.Contains("hint_text: Welcome!", show);
		// While the Opening bubble is up, drops are blocked and the pair stays unused.
		Player.Drop("CA", 0, 0);
		Assert.False(Placed("CA"));

		// The check button moves Opening to Text1, and tapping the tutorial moves Text1 to Text3,
		// which shows the finger.
		Check();
		Assert.Contains("Tutorial (Text1)", Program.Show());
		Program.Command("wait 1");
		Program.Command("tap Tutorial");
		Assert.Contains("Tutorial (Text3)", Program.Show());
		Assert.True(TheFinger.Instance.gameObject.activeSelf);

		// A wrong drop passes through Text4 to Text5 and shows the mismatch hint.
		Player.Drop("OE", 0, 0);
		Assert.Equal(new[] { eTutorialState.Text4, eTutorialState.Text5 }, seen.Skip(seen.Count - 2));
		Assert.Contains("hint_text: That pair does not fit there", Program.Show());

		// Dragging the dropped pair to screen point 900,300 takes it off the board, and the
		// tutorial goes back through Text4 to Text3.
		Program.Command("drag " + Player.Point(Player.Pair("OE").transform.position) + " 900 300");
		Program.Command("wait 1");
		Assert.Equal(new[] { eTutorialState.Text4, eTutorialState.Text3 }, seen.Skip(seen.Count - 2));
		Assert.False(Placed("OE"));

		// The right drop ends the tutorial and closes its panel, after which ordinary drops place
		// normally.
		Player.Drop("CA", 0, 0);
		Assert.Equal(eTutorialState.End, seen.Last());
		Assert.Contains("open panels: none", Program.Show());
		Player.Drop("OE", 2, 1);
		Assert.Contains("cell 2,1 O at", Program.Show());
	}

	/// <summary>
	/// Each level is opened with one fewer level unlocked than its number, so it is the newest
	/// level; its single hint blocks drops until a tap closes it.
	/// </summary>
	[Theory]
	[InlineData(6, 5, eTutorialState.Text6, "A dark tile hides its letter", "AP", 0, 1)]
	[InlineData(7, 6, eTutorialState.Text7, "A ? tile hides its letter", "BE", 0, 0)]
	public void LevelsSixAndSevenShowTheirHintUntilATap(int level, int unlocked, eTutorialState state, string hint, string pair, int col, int row)
	{
		Open(level, unlocked);
		string show = Program.Show();
		Assert.Contains("Tutorial (" + state + ")", show);
		Assert.Contains("hint_text: " + hint, show);
		Assert.DoesNotContain("How to play", show);
		Player.Drop(pair, col, row);
		Assert.False(Placed(pair));

		Program.Command("tap Tutorial");
		Assert.Contains("open panels: none", Program.Show());
		Player.Drop(pair, col, row);
		Assert.True(Placed(pair));
	}

	[Fact]
	public void PauseMenuResetRestartsTheTutorialAndExitLeavesTheNextLevelPlayable()
	{
		// Level 2 is unlocked as well, so it can be opened after exiting; the drop during Opening
		// is blocked.
		Open(1, 1);
		Player.Drop("OE", 0, 0);
		Program.Command("tap PauseMenu");
		Program.Command("tap MenuReset");
		// Reset restarts the level's tutorial from Opening with the pair still unused.
		Program.Command("wait 3");
		Assert.Contains("Tutorial (Opening)", Program.Show());
		Assert.False(Placed("OE"));

		Program.Command("tap PauseMenu");
		Program.Command("tap MenuExit");
		Program.Command("wait 2");
		// Exiting clears the active flag, so level 2, which has no tutorial, accepts drops at
		// once.
		Assert.False(TutorialManager.tutorial_active);
		Player.OpenLevel(2);
		Assert.Contains("open panels: none", Program.Show());
		Player.Drop("SU", 0, 0);
		Assert.True(Placed("SU"));
	}

	[Fact]
	public void ATapAfterAWrongDropEndsTheTutorialWithThePairLeftOnTheBoard()
	{
		// Two checks reach Text3, the wrong drop reaches Text5, and a check there ends the
		// tutorial without taking the pair back or leaving input blocked.
		Open(1);
		Check();
		Check();
		Player.Drop("OE", 0, 0);
		Check();
		Assert.Equal(eTutorialState.End, seen.Last());
		Assert.False(TutorialManager.block_input);
		Assert.True(Placed("OE"));
	}

	// The level 1 content's entry for that bubble in that state.
	static BubbleData Entry(eTutorialState state, TutorialBubbleBase bubble)
	{
		// Single throws unless exactly one entry for that state uses that bubble.
		return TutorialManager.Instance.data.GetDataForState(state).Single(d => d.bubble_number == bubble.bubble_id);
	}

	[Fact]
	public void TappingAPairInTheFingerStepKeepsTheFingerUntilThePairIsDropped()
	{
		Open(1);
		Check();
		Check();
		// A touch without a drag stays in Text3 with the finger shown; only the drop moves on to
		// Text5 and hides it.
		Program.Command("touch " + Player.Point(Player.Pair("OE").transform.position));
		Program.Command("wait 1");
		Assert.Equal(eTutorialState.Text3, seen.Last());
		Assert.True(TheFinger.Instance.gameObject.activeSelf);

		Player.Drop("OE", 0, 0);
		Assert.Equal(eTutorialState.Text5, seen.Last());
		Assert.False(TheFinger.Instance.gameObject.activeSelf);
	}

	[Fact]
	public void ANorthArrowTouchesTheBubblesTopEdge()
	{
		Player.Start();
		TutorialBubble main = (TutorialBubble)TutorialManager.Instance.bubble_main;
		// Sets the Text3 arrow to point north and makes the mask 60 by 40 before the level opens.
		Entry(eTutorialState.Text3, main).arrow_o = Orientation.North;
		main.arrow_mask.sizeDelta = new Vector2(60f, 40f);
		Player.OpenLevel(1);
		Check();
		Check();
		Program.Command("wait 1");
		// Expected y is half of 200 plus half the mask's height of 40, less 0.5: 100 + 20 − 0.5 =
		// 119.5.
		Assert.Equal(200f / 2f + 40f / 2f - 0.5f, main.arrow_mask.localPosition.y);
	}

	[Fact]
	public void ARoundArrowBubbleWithAButtonClosesWhenTapped()
	{
		Player.Start();
		TutorialBubble main = (TutorialBubble)TutorialManager.Instance.bubble_main;
		// With the round arrow on the Text5 entry, the check button must still close the bubble
		// and end the tutorial.
		Entry(eTutorialState.Text5, main).use_round_arrow = true;
		WDEvents.onTutorialStateChanged += seen.Add;
		Player.OpenLevel(1);
		Check();
		Check();
		Player.Drop("OE", 0, 0);
		Check();
		Program.Command("wait 2");
		Assert.Equal(eTutorialState.End, seen.Last());
		Assert.False(main.IsOpen);
		Assert.False(TutorialManager.tutorial_active);
		Assert.DoesNotContain("That pair does not fit there", Program.Show());
	}

	[Fact]
	public void AFingerStepWithoutAPathDoesNotStopALaterFingerStep()
	{
		Player.Start();
		TutorialData data = TutorialManager.Instance.data;
		BubbleData finger = Entry(eTutorialState.Text3, TutorialManager.Instance.bubble_finger);
		// Moves the finger path to a new Text5 entry and empties the Text3 one, so the finger is
		// hidden in Text3 and comes back in Text5.
		data.data = data.data.Append(new BubbleData { bubble_number = finger.bubble_number, bind_to_state = eTutorialState.Text5, masks = new Rect[0], path = finger.path }).ToArray();
		finger.path = new Vector3[0];
		Player.OpenLevel(1);
		Check();
		Check();
		Assert.False(TheFinger.Instance.gameObject.activeSelf);

		Player.Drop("OE", 0, 0);
		Assert.True(TheFinger.Instance.gameObject.activeSelf);
	}
}
