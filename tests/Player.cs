using System;
using System.IO;
using System.Linq;
using UnityEngine;

// Plays the game through the example's commands, as a player would.
public static class Player
{
	// Starts the game as a new run with a new save folder, after saving the given number of unlocked levels. The
	// game's statics and events outlive a scene, as they would in one run of the game, so they are cleared first.
	public static string Start(int levels_unlocked = 0)
	{
		WDEvents.ClearAllEvents();
		WDEvents.onCoinReachesWallet = null;
		TutorialManager.DestroyInstance();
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

	public static Vector2 Screen(Vector3 world)
	{
		return Camera.main.WorldToScreenPoint(world);
	}

	public static string Point(Vector3 world)
	{
		Vector2 s = Screen(world);
		return string.Format("{0:0} {1:0}", s.x, s.y);
	}

	public static StaticTile Cell(int col, int row)
	{
		return BoardManager.Instance.staticTileDictionary[new Vector2(col, row)];
	}

	// Where a held pair must be let go to land on that cell (it rides 8 units above the finger).
	public static Vector2 DropPoint(StaticTile cell)
	{
		return Screen(cell.transform.position - new Vector3(0f, 8f, 0f));
	}

	// The pair of these letters, in the tray or on the board, in either order.
	public static DraggableTile Pair(string letters)
	{
		return BoardManager.Instance.draggableTileList.First(d => d != null && d.IsMain && (d.LetterPair == letters || d.dragBuddyTile.LetterPair == letters));
	}

	// Where to drag the pair of these letters from and to so that its letters land on their cells: a reversed pair
	// (tray order random) is let go with its first letter over the partner cell.
	public static Vector2[] Move(string letters, int col, int row)
	{
		DraggableTile d = Pair(letters);
		StaticTile cell = Cell(col, row);
		if (d.LetterPair != letters)
			cell = cell.partnerTile;
		return new[] { Screen(d.transform.position), DropPoint(cell) };
	}

	// Drags the pair from where it is so that it lands on its cells at col, row, and lets the checks run.
	public static void Drop(string letters, int col, int row)
	{
		Vector2[] m = Move(letters, col, row);
		Program.Drag(m[0], m[1]);
		Engine.Run(3f);
	}

	// Touches the level's button on the map.
	public static void OpenPanel(int level_number)
	{
		LevelSelectButton b = LevelButtonSpawner.pool.First(x => x.level_number == level_number - 1);
		Vector3 s = LevelDragRegion.Instance.cam.WorldToScreenPoint(b.transform.position);
		Program.Command(string.Format("touch {0:0} {1:0}", s.x, s.y));
	}

	// Touches the level's button, then the start panel's play, and waits for the board.
	public static void OpenLevel(int level_number)
	{
		OpenPanel(level_number);
		Program.Command("tap Play");
		Program.Command("wait 3");
	}
}
