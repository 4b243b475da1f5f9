/*
 * Starts a local sheet service over the test data folder and points SHEET_PROXY_URL at its
 * address. It then reloads the game database and steps the engine until the reload callback runs.
 * Finally it compares the LEVELS, GAMEDATA, BRAINSIZE and ACHIEVEMENTS tables with the TSV files,
 * or with the rules they must keep.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TablesTests
{
	[Fact]
	public void ReloadFillsTheFourTablesFromTheSheetService()
	{
		string data = Path.Combine(AppContext.BaseDirectory, "data");
		Environment.SetEnvironmentVariable("SHEET_PROXY_URL", SheetService.Start(data));
		// The environment variable is set before the engine is reset and before the reload starts.
		Engine.Reset();

		int called = 0;
		DB.Reload(() => called++);
		// Steps at most 500 frames and stops as soon as the callback has run once.
		for (int frame = 0; frame < 500 && called == 0; frame++)
			Engine.Step();
		// The extra half second gives a second callback time to show up and the helper object time
		// to be removed.
		Engine.Run(0.5f);

		Assert.Equal(1, called);
		Assert.DoesNotContain(Engine.AllObjects, o => o.name == "UnityReload");

		// Blank lines are dropped, so the row count minus the header row equals the number of
		// levels.
		string[] levels = File.ReadAllLines(Path.Combine(data, "LEVELS.tsv")).Where(l => l != string.Empty).ToArray();
		string[] header = levels[0].Split('\t');
		string[] first = levels[1].Split('\t');
		Assert.Equal(levels.Length - 1, DB.LEVELS.Length);
		Assert.Equal(first[Array.IndexOf(header, "Clue")], DB.LEVELS[0].Clue);
		// Layouts and LevelWords are stored as lists; joined with commas they must match the raw
		// cell.
		Assert.Equal(first[Array.IndexOf(header, "Layouts")], string.Join(",", DB.LEVELS[0].Layouts));
		Assert.Equal(first[Array.IndexOf(header, "LevelWords")], string.Join(",", DB.LEVELS[0].LevelWords));

		string[] gamedata = File.ReadAllLines(Path.Combine(data, "GAMEDATA.tsv"));
		Assert.Equal(int.Parse(gamedata[1].Split('\t')[Array.IndexOf(gamedata[0].Split('\t'), "letterScore")]), DB.GAMEDATA[0].letterScore);

		int[] stars = DB.BRAINSIZE.Cast<DBTypes.BRAINSIZE>().Select(b => b.stars).ToArray();
		Assert.NotEmpty(stars);
		// BRAINSIZE thresholds must already be in ascending order of stars.
		Assert.Equal(stars.OrderBy(s => s), stars);

		int ids = Enum.GetValues(typeof(DBTypes.ACHIEVEMENTS.eID)).Length;
		Assert.Equal(ids, DB.ACHIEVEMENTS.Length);
		// Each achievement sits at the index equal to its eID value.
		for (int i = 0; i < ids; i++)
			Assert.Equal((DBTypes.ACHIEVEMENTS.eID)i, DB.ACHIEVEMENTS[i].ID);
	}
}
