// The engine's part: starts the sheet service stand-in, loads the scenes, steps the frames and reads
// the player's commands, one a line, from standard input or from the file named on the command line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Each line is echoed with a "&gt; " prefix before its reply; blank lines and lines starting
	/// with "#" are skipped. The loop stops at end of input or as soon as Engine.quitRequested is
	/// set, so no line after a quit is read.
	/// </summary>
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		// When GAME_SAVE_DIR is unset the null is passed on and Start falls back to a "save"
		// folder under the current directory.
		Start(Environment.GetEnvironmentVariable("GAME_SAVE_DIR"));
		string line;
		while (!Engine.quitRequested && (line = input.ReadLine()) != null)
		{
			// Trim only decides whether a line is blank; a "#" line must have the mark in the
			// first column, since StartsWith sees the untrimmed line.
			if (line.Trim() == string.Empty || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			Console.WriteLine(Command(line));
		}
		return 0;
	}

	// Starts the game as a new or returning player (saves under save_folder) and steps until the map is up.
	public static void Start(string save_folder)
	{
		Engine.logToConsole = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
		Engine.Reset();
		string data = Path.Combine(AppContext.BaseDirectory, "data");
		// The sheet service serves data/, and its address is published in SHEET_PROXY_URL, which
		// sheet loaders such as SheetACHIEVEMENTS.Reload read in place of their default; it has to
		// be set before any sheet reload.
		Environment.SetEnvironmentVariable("SHEET_PROXY_URL", SheetService.Start(data));
		save_folder = save_folder ?? Path.GetFullPath("save");
		Directory.CreateDirectory(save_folder);
		Engine.SetDataPath(save_folder);
		// Scenes.data_folder must be set before a scene loads, because the Game builder reads its
		// tsv files from it at build time.
		Scenes.data_folder = data;
		Scenes.Register();
		SceneManager.LoadScene("Loading");
		// Steps at most 500 frames until the Game scene's LevelButtonSpawner exists; if it never
		// appears the loop simply ends and Start carries on.
		for (int i = 0; i < 500 && LevelButtonSpawner.Instance == null; i++)
			Engine.Step();
		Engine.Run(1f);
	}

	/// <summary>
	/// Dispatches on the first word and returns the reply; most commands finish with a simulated
	/// second of frames so their effect shows in the next show. It needs a non-blank line, since
	/// w[0] is read at once; Main skips blank lines.
	/// </summary>
	public static string Command(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "show":
				return Show();
			case "tap":
				// Every word after "tap" is joined back with single spaces, so object names
				// containing spaces can be tapped.
				string name = string.Join(" ", w.Skip(1));
				bool taken = Engine.Tap(name);
				Engine.Run(1f);
				return taken ? "tapped " + name : "no object named " + name + "; the tap went to the GUI buttons";
			case "touch":
				// A touch is one Began frame followed by an Ended at the same screen point, with
				// no Moved in between.
				Vector2 p = Point(w, 1);
				Engine.SetTouch(TouchPhase.Began, p);
				Engine.Step();
				Engine.SetTouch(TouchPhase.Ended, p);
				Engine.Run(1f);
				return "touched " + p.x + " " + p.y;
			case "drag":
				Drag(Point(w, 1), Point(w, 3));
				Engine.Run(1f);
				return "dragged";
			// The when clause lets "key" with any other argument fall through to the usage reply.
			case "key" when w.Length > 1 && w[1] == "escape":
				Engine.PressKey(KeyCode.Escape);
				Engine.Run(1f);
				return Engine.quitRequested ? "the game quit" : "pressed escape";
			case "wait":
				// wait parses with the invariant culture, so "0.5" is half a second everywhere;
				// Point, used by touch and drag, parses with the current culture instead.
				Engine.Run(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture));
				return "waited " + w[1] + " s";
			case "answer":
				// Only the exact word "yes" counts as yes; any other word answers no.
				bool answered = Dialogs.Answer(w[1] == "yes");
				Engine.Run(1f);
				return answered ? "answered " + w[1] : "no dialog is open";
			case "generate":
				return Generate(w.Skip(1).ToList());
			case "quit":
				Engine.quitRequested = true;
				return "bye";
		}
		return "commands: show, tap NAME, touch X Y, drag X1 Y1 X2 Y2, key escape, wait SECONDS, answer yes|no, generate WORD..., quit";
	}

	/// <summary>
	/// Reads a screen point from w[i] and w[i + 1]; drag reads its two points from positions 1 and
	/// 3.
	/// </summary>
	static Vector2 Point(string[] w, int i)
	{
		return new Vector2(float.Parse(w[i]), float.Parse(w[i + 1]));
	}

	// A finger put down at a, moved to b over a third of a second, held there a moment and lifted.
	public static void Drag(Vector2 a, Vector2 b)
	{
		Engine.SetTouch(TouchPhase.Began, a);
		Engine.Step();
		Engine.Step();
		// Sixteen evenly spaced Moved frames: step i puts the finger at a + (b - a) * i / 16, so
		// step 8 is the midpoint and step 16 lands exactly on b.
		for (int i = 1; i <= 16; i++)
		{
			Engine.SetTouch(TouchPhase.Moved, a + (b - a) * (i / 16f));
			Engine.Step();
		}
		Engine.Run(0.1f);
		Engine.SetTouch(TouchPhase.Ended, b);
		Engine.Step();
	}

	/// <summary>
	/// Projects a world point through the given camera and prints its screen position rounded to
	/// whole pixels; a point at x 511.6, y 384.2 prints as "(512 384)", the numbers touch and drag
	/// take.
	/// </summary>
	static string At(Camera cam, Vector3 world)
	{
		Vector3 s = cam.WorldToScreenPoint(world);
		return string.Format("({0:0} {1:0})", s.x, s.y);
	}

	/// <summary>
	/// A component counts as shown only if it exists and its object and every parent are active.
	/// </summary>
	static bool Shown(Component c)
	{
		return c != null && c.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Walks from g up through its parents and is true if g or any ancestor carries a T; Show uses
	/// it to keep map buttons, letters and score pop-ups out of the texts list.
	/// </summary>
	static bool Under<T>(GameObject g) where T : Component
	{
		for (Transform t = g.transform; t != null; t = t.parent)
			if (t.GetComponent<T>() != null)
				return true;
		return false;
	}

	// How far above the finger a held pair rides (DraggableTileMove's finger offset).
	static readonly Vector3 lift = new Vector3(0f, 8f, 0f);

	/// <summary>
	/// Builds a text snapshot of the game: header lines, then the map when it is active, the board
	/// and tray when a board exists, then every visible text and active button. Positions are
	/// screen points for the matching camera.
	/// </summary>
	public static string Show()
	{
		var o = new StringBuilder();
		o.AppendLine("coins: " + Globals.currency);
		// A panel counts as open by its own open flag, whatever its object's active state; the
		// pause menu and tutorial are checked separately.
		var panels = UnityEngine.Object.FindObjectsOfType<RevealBase>().Where(p => p.open).Select(p => p.name).ToList();
		if (InGameMenuButton.IsOpen)
			panels.Add("PauseMenu");
		if (TutorialManager.tutorial_active)
			panels.Add("Tutorial (" + TutorialManager.Instance.state.CurrentState + ")");
		o.AppendLine("open panels: " + (panels.Count > 0 ? string.Join(", ", panels) : "none"));
		// A star counts as earned when its achieved image is more than half opaque; a bonus counts
		// as checked when its check mark object is itself active.
		if (VictoryReveal.Instance.open)
			o.AppendLine("victory stars: " + VictoryReveal.Instance.stars.Count(s => s.achieved.color.a > 0.5f) + " of 3; checked: "
				+ string.Join(", ", VictoryReveal.Instance.bonuses.Where(b => b.check_mark.gameObject.activeSelf).Select(b => b.name)));
		if (AudioManager.GetAudioSource(eAudioTypes.Ambient).isPlaying)
			o.AppendLine("music: " + AudioManager.GetAudioSource(eAudioTypes.Ambient).clip.name);
		if (Dialogs.Open != null)
			o.AppendLine("dialog: " + Dialogs.Open);

		if (LevelSelectManager.Instance.map.activeInHierarchy)
		{
			o.AppendLine("map:");
			// Levels print one-based while level_number and levels_unlocked are zero-based:
			// level_number 0 prints as "level 1" and is unlocked once levels_unlocked is 0 or
			// more. Buttons are projected through the map camera, not Camera.main, since the map
			// sits far from the board.
			foreach (LevelSelectButton b in LevelButtonSpawner.pool.OrderBy(b => b.level_number))
				o.AppendLine(string.Format("  level {0} {1} \"{2}\" stars {3} at {4}", b.level_number + 1,
					Globals.levels_unlocked >= b.level_number ? "unlocked" : "locked", b.hint_text.text,
					Globals.GetStarCountForLevel(b.level_number), At(LevelDragRegion.Instance.cam, b.transform.position)));
		}
		// The board section appears only once the tile dictionary has at least one cell and its
		// first tile still exists.
		if (BoardManager.Instance.staticTileDictionary.Count > 0 && BoardManager.Instance.staticTileDictionary.Values.First() != null)
		{
			o.AppendLine("board (state " + BoardManager.Instance.game_state + "; a held pair rides above the finger, so drop it at the cell's drop point):");
			// Cells print row by row: ordered by y, then by x within a row.
			foreach (var cell in BoardManager.Instance.staticTileDictionary.OrderBy(c => c.Key.y).ThenBy(c => c.Key.x))
			{
				StaticTile t = cell.Value;
				// A cell shows its own label only while that label is active, else "_"; a tile
				// lying on the cell overrides both with that tile's letter.
				string shown = Shown(t.label) ? t.label.text : "_";
				if (t.draggableTile != null)
					shown = t.draggableTile.label.text;
				// A counter is marked black when the background's alpha is 1 or more. For
				// draggable cells the drop point is the cell's position 8 world units lower,
				// projected through the main camera, making up for the lift of a held pair.
				o.AppendLine(string.Format("  cell {0},{1} {2}{3}{4} at {5}{6}", cell.Key.x, cell.Key.y, shown,
					t.draggable ? " (pair " + t.orientation + ")" : "", t.count > 0 ? " counter " + t.count + (t.background.color.a >= 1f ? " black" : "") : "",
					At(Camera.main, t.transform.position), t.draggable ? " drop " + At(Camera.main, t.transform.position - lift) : ""));
			}
			Scoring sc = BoardManager.Instance.scoring;
			// Constants.multipliers is indexed by the scoring's multiplier level, so the printed
			// figure is the table value, not the index.
			o.AppendLine(string.Format("multiplier x{0}, combos {1}{2}, hints used {3}, words solved: {4}", Constants.multipliers[sc.multiplier], sc.combos,
				BoardManager.Instance.combo.banner.activeSelf ? " (COMBO shown)" : "", HintSystem.hints_used, string.Join(" ", BoardManager.Instance.words.Where(w => w.solved).Select(w => w.word))));
			o.AppendLine("tray:");
			// Only the main tile of each pair is listed, followed by its buddy's letter; a pair
			// counts as placed in either the placed or the correct state.
			foreach (DraggableTile d in BoardManager.Instance.draggableTileList.Where(d => d != null && d.IsMain))
				o.AppendLine(string.Format("  pair {0}{1} {2} at {3}{4}", d.label.text, d.dragBuddyTile.label.text, d.orientation,
					At(Camera.main, d.transform.position), d.state.CompareState(DraggableTile.State.placed) || d.state.CompareState(DraggableTile.State.correct) ? " placed" : ""));
		}
		var texts = new List<string>();
		foreach (GameObject g in Engine.AllObjects)
		{
			if (!g.activeInHierarchy || Under<LevelSelectButton>(g) || Under<Letter>(g) || Under<LetterScoring>(g))
				continue;
			// Text comes from the first present of the three text component kinds, with newlines
			// flattened to spaces.
			string text = g.GetComponent<TextMeshProUGUI>()?.text ?? g.GetComponent<TextMeshPro>()?.text ?? g.GetComponent<Text>()?.text;
			if (!string.IsNullOrEmpty(text))
				texts.Add(g.name + ": " + text.Replace("\n", " "));
		}
		o.AppendLine("texts: " + string.Join(" | ", texts));
		// Buttons are listed by object name, which is what tap takes.
		var buttons = Engine.AllObjects.Where(g => g.activeInHierarchy && g.GetComponent<Button>() != null).Select(g => g.name);
		o.Append("buttons: " + string.Join(", ", buttons));
		return o.ToString();
	}

	/// <summary>
	/// Runs the puzzle generator on the words upper-cased, passing 12, 12 and the word count twice,
	/// then prints the region from StartPoint spanning GridSize, with "." for a cell whose letter
	/// is 0, followed by each used word with its column, row and placement.
	/// </summary>
	static string Generate(List<string> words)
	{
		var generator = new WDGenerator.WDPuzzleGenerator(words.Select(s => s.ToUpper()).ToList(), 12, 12, words.Count, words.Count);
		List<Word> used = null;
		var grid = generator.PopulateLevelData(ref used);
		var o = new StringBuilder();
		for (long row = generator.StartPoint.cy; row < generator.StartPoint.cy + generator.GridSize.cy; row++)
		{
			for (long col = generator.StartPoint.cx; col < generator.StartPoint.cx + generator.GridSize.cx; col++)
				o.Append(grid[row, col].m_Letter == 0 ? '.' : grid[row, col].m_Letter);
			o.AppendLine();
		}
		foreach (Word word in used)
			o.AppendLine(string.Format("{0} at col {1} row {2} {3}", word.word, word.x, word.y, word.placement));
		return o.ToString().TrimEnd();
	}
}
