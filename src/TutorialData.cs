/*
 * Holds tutorial content as a ScriptableObject array of BubbleData entries. Each entry is bound to
 * one eTutorialState and carries hint text, bubble area, button and arrow placement, mask rects
 * and a finger path. GetDataForState filters the entries for a state. Each yes-or-no query scans
 * that filtered set and reports whether any entry has the given flag, bubble number or masks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Data definition for a single entry in the tutorial
/// </summary>
[System.Serializable]
public class BubbleData
{
	public string hint;
	public int bubble_number;

	[Header("State")]
	public eTutorialState bind_to_state;

	[Header("Bubble")]
	public Rect hint_area;
	public bool use_round_arrow;
	public bool just_fade_in;
	public float delay_between_texts;

	[Header("Button")]
	public Vector2 button_position;
	public bool has_button;

	[Header("Arrow")]
	public Vector2 arrow_position;
	public Orientation arrow_o;

	[Header("Masks")]
	public Rect[] masks;
	public bool has_modal;

	[Header("Finger")]
	public Vector3[] path;

	/// <summary>
	/// Rect fields split into vectors, e.g. Rect(10, 20, 300, 100) gives position (10, 20) and size
	/// (300, 100).
	/// </summary>
	public Vector2 hint_position { get { return GetPosition(hint_area); } }
	public Vector2 hint_size { get { return GetSize(hint_area); } }

	/// <summary>
	/// Indexes past the end of masks give zero instead of throwing.
	/// </summary>
	public Vector2 GetMaskPosition(int i) { return (i >= masks.Length) ? Vector2.zero : GetPosition(masks[i]); }
	public Vector2 GetMaskSize(int i) { return (i >= masks.Length) ? Vector2.zero : GetSize(masks[i]); }

	public Vector2 GetPosition(Rect source) { return new Vector2(source.x, source.y); } //bottom left position
	public Vector2 GetSize(Rect source) { return new Vector2(source.width, source.height); }
}

public class TutorialData : ScriptableObject
{
	[SerializeField]
	public BubbleData[] data;

	public BubbleData[] GetDataForState(eTutorialState state)
	{
		List<BubbleData> _data = new List<BubbleData>();
		foreach (BubbleData d in data)
		{
			if (d.bind_to_state.Equals(state))
				_data.Add(d);
		}

		// No match returns null, not an empty array, which is why each query below checks for
		// null.
		if (_data.Count.Equals(0)) return null;
		return _data.ToArray();
	}

	public bool ActiveModal(eTutorialState state)
	{
		bool _active = false;
		BubbleData[] _bd = GetDataForState(state);
		if (_bd != null)
		{
			foreach (BubbleData d in _bd)
			{
				// One entry with a modal is enough to make the whole state modal.
				if (d.has_modal) _active = true;
			}
		}

		return _active;
	}

	public bool StateUsesBubble(eTutorialState state, int bubble_number)
	{
		bool _uses = false;
		BubbleData[] _bd = GetDataForState(state);
		if (_bd != null)
		{
			foreach (BubbleData d in _bd)
			{
				// True if any entry for the state carries this bubble number, including
				// duplicates.
				if (d.bubble_number.Equals(bubble_number)) _uses = true;
			}
		}

		return _uses;
	}

	public bool UsesMasks(eTutorialState state)
	{
		bool _uses = false;
		BubbleData[] _bd = GetDataForState(state);
		if (_bd != null)
		{
			foreach (BubbleData d in _bd)
			{
				if (d.masks.Length > 0) _uses = true;
			}
		}

		return _uses;
	}

	public bool UsesQuickfade(eTutorialState state)
	{
		bool _quick = false;
		BubbleData[] _bd = GetDataForState(state);
		if (_bd != null)
		{
			foreach (BubbleData d in _bd)
			{
				if (d.just_fade_in) _quick = true;
			}
		}

		return _quick;
	}
}
