using System;
using System.IO;
using Xunit;

public class StartTests
{
	// A new player's save folder, then the game started as the example starts it.
	public static void NewPlayer()
	{
		string save = Path.Combine(Path.GetTempPath(), "wordgame-test-" + Guid.NewGuid().ToString("N"));
		Program.Start(save);
	}

	[Fact]
	public void ANewPlayerReachesTheMapAndOpensLevelOne()
	{
		NewPlayer();
		string map = Program.Show();
		Assert.Contains("coins: 400", map);
		Assert.Contains("level 1 unlocked \"" + DB.LEVELS[0].Clue + "\"", map);
		Assert.Contains("level 2 locked", map);

		Program.Command("touch 540 960");
		Assert.Contains("open panels: StartReveal", Program.Show());
		Assert.Contains("level_text: Level 001 | hint_text: " + DB.LEVELS[0].Clue, Program.Show());
	}
}
