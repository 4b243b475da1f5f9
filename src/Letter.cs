/*
 * Holds a board letter's cell, orientation, letter and flags, and converts them to and from a
 * pipe-separated string. The draggable flag and count read from a string are also kept in private
 * copies, so ResetDraggableStatus and ResetCount can restore them after changes.
 */
using UnityEngine;
using DG.Tweening;

public class Letter : MonoBehaviour
{
	[HideInInspector]
	public bool reversed;
	public bool draggable;
	public bool blanked;

	[HideInInspector]
	public byte target_col;
	[HideInInspector]
	public byte target_row;
	[HideInInspector]
	public byte count;

	public Orientation orientation = Orientation.None;
	public int orientationvalue = 8;
	public char letter = '\n';

	public Animator reveal_animation;

	private bool _draggable;
	private byte _count;

	public void RevealTile(bool reveal = true)
	{
		reveal_animation.enabled = reveal;
	}

	/// <summary>
	/// The field order is row|col|letter|count|orientationvalue|draggable|blanked. Row 3, col 5,
	/// 'a', count 0, value 8, draggable and not blanked gives "3|5|A|0|8|1|0". The getter also
	/// upper-cases the stored letter.
	/// </summary>
	public string ConcatValue
	{
		get
		{
			letter = char.ToUpper(letter.ToString()[0]);
			return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}", target_row, target_col, letter, count, orientationvalue, draggable? 1 : 0, blanked? 1 : 0);
		}
	}

	public void SplitResult(string value)
	{
		// A blank or whitespace-only string leaves every field unchanged. Otherwise at least seven
		// fields are needed or indexing throws, and a field that fails to parse becomes 0.
		if (value.Trim() == string.Empty)
			return;

		int parsedOrientation;
		string[] components = value.Split('|');
		byte.TryParse(components[0], out target_row);
		byte.TryParse(components[1], out target_col);
		byte.TryParse(components[3], out _count);
		int.TryParse(components[4], out parsedOrientation);

		orientation = (Orientation)parsedOrientation;
		orientationvalue = parsedOrientation;
		letter = components[2][0];
		_draggable = components[5] == "1";
		blanked = components[6] == "1";
		ResetDraggableStatus();
		ResetCount();
	}

	public void ResetDraggableStatus()
	{
		draggable = _draggable;
	}

	public void ResetCount()
	{
		count = _count;
	}
}
