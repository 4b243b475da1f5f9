using System;
using System.IO;
using System.Linq;
using UnityEngine;

// Plays the game through the example's commands, as a player would.
public static class Player
{
	// Starts the game with a new save folder, after saving the given number of unlocked levels.
	public static string Start(int levels_unlocked = 0)
	{
		string save = Path.Combine(Path.GetTempPath(), "wordgame-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		if (levels_unlocked > 0)
		{
			Engine.SetDataPath(save);
			ES2.Save<int>(levels_unlocked, Globals.dataFile + "unlocked_levels");
		}
		Program.Start(save);
		return save;
	}

	static string Point(Camera cam, Vector3 world)
	{
		Vector3 s = cam.WorldToScreenPoint(world);
		return string.Format("{0:0} {1:0}", s.x, s.y);
	}

	// Touches the level's button on the map, then the start panel's play, and waits for the board.
	public static void OpenLevel(int level_number)
	{
		LevelSelectButton button = LevelButtonSpawner.pool.First(b => b.level_number == level_number - 1);
		Program.Command("touch " + Point(LevelDragRegion.Instance.cam, button.transform.position));
		Program.Command("tap Play");
		Program.Command("wait 3");
	}

	// The pair whose two letters are these, in the tray or on the board.
	public static DraggableTile Pair(string letters)
	{
		return BoardManager.Instance.draggableTileList.First(d => d != null && d.IsMain && d.letter.ToString() + d.dragBuddyTile.letter == letters);
	}

	// Drags the pair from where it is and drops it so that it lands on the cell at col, row.
	public static void Drop(string letters, int col, int row)
	{
		Vector3 cell = BoardManager.Instance.staticTileDictionary[new Vector2(col, row)].transform.position;
		Program.Command("drag " + Point(Camera.main, Pair(letters).transform.position) + " " + Point(Camera.main, cell - new Vector3(0f, 8f, 0f)));
		Program.Command("wait 2");
	}
}
