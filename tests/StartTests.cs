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

		Program.Command("touch 540 960");
		Assert.Contains("open panels: StartReveal", Program.Show());
		Assert.Contains("level_text: Level 001 | hint_text: " + DB.LEVELS[0].Clue, Program.Show());
	}
}
