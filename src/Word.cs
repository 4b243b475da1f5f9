public class Word
{
	public enum Placement
	{
		vertical = 0,
		horizontal = 1
	}

	public string word;
	public int x;
	public int y;
	public Placement placement;
	public bool solved;

	/// <summary>
	/// Format is word|col|row|placement, with placement 0 for vertical and 1 for horizontal. For
	/// example "cat|2|0|1" is CAT across from column 2, row 0.
	/// </summary>
	public Word(string raw)
	{
		string[] components = raw.Split('|');
		word = components[0].Trim().ToUpper();
		int.TryParse(components[1], out x);
		int.TryParse(components[2], out y);
		placement = components[3].Trim() == "1" ? Placement.horizontal : Placement.vertical;
	}

	public Word(string word, int x, int y, Placement p)
	{
		this.word = word.ToUpper();
		this.x = x;
		this.y = y;
		placement = p;
	}
}
