/*
 * Editor grid tile that holds a column, row and orientation, shows its state through background
 * colour, sprite and label colour, and can own one settings object. It is placed either blank at a
 * given cell via SpawnInstance2D or from a values string passed to the inherited SplitResult.
 * SetMode applies the look for a state, and TogglePlayerView reuses it when leaving player view.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class EditorTile : Letter, IPointerClickHandler {
	public enum State : int {
		normal,
		selected,
		blank
	}

	public EditorTileSettings editor_tile_settings_prefab;
	public EditorTileSettings settings;

	public Color color_blank, color_static, color_draggable;

	public Image background;
	public Sprite normal_sprite;
	public Sprite draggable_sprite;
	public Sprite black_sprite;

	public Text label;

	public bool isBuddy = false;

	public State state;

	public void SpawnInstance2D (Transform parent, byte col, byte row, Orientation o) {
		transform.SetParent(parent);

		target_col = col;
		target_row = row;
		orientation = o;

		SetMode(State.blank);
	}

	public void SpawnInstance (Transform parent, string values) {
		transform.SetParent(parent);

		SplitResult(values);
	}

	/// <summary>
	/// Neighbouring cell one step along the orientation, with the direction flipped by isBuddy. For
	/// a tile at (3,5) facing North, isBuddy true gives (3,4) and false gives (3,6).
	/// </summary>
	public Vector2 BuddyCoordinate {
		get {
			bool buddy_of_head = true;
			Vector2 coord = new Vector2(target_col, target_row);
			if (isBuddy == buddy_of_head) {
				switch (orientation) {
					case Orientation.North:
						coord.y = coord.y - 1;
						break;
					case Orientation.East:
						coord.x = coord.x + 1;
						break;
					case Orientation.South:
						coord.y = coord.y + 1;
						break;
					case Orientation.West:
						coord.x = coord.x - 1;
						break;
					default:
						break;
				}
			} else {
				switch (orientation) {
					case Orientation.North:
						coord.y = coord.y + 1;
						break;
					case Orientation.East:
						coord.x = coord.x - 1;
						break;
					case Orientation.South:
						coord.y = coord.y - 1;
						break;
					case Orientation.West:
						coord.x = coord.x + 1;
						break;
					default:
						break;
				}
			}

			return coord;
		}
	}

	public void OnPointerClick (PointerEventData eventData) {
	}

	public bool CanDrag () {
		return true;
	}

	/// <summary>
	/// Blank tiles never change here. In player view only tiles with count 0 change: normal tiles
	/// get a black label on white, and selected ones get a transparent label over a 0.3-alpha
	/// background.
	/// </summary>
	public void TogglePlayerView (bool player_view) {
		if (state == State.blank) {
			return;
		}

		if (player_view) {
			if (count == 0) {
				label.color = state == State.normal ? Color.black : new Color(0, 0, 0, 0);
				background.color = state == State.normal ? Color.white : new Color(1, 1, 1, 0.3f);
				background.sprite = normal_sprite;
			}
		} else {
			SetMode(state);
		}
	}

	public void SetMode (State state) {
		this.state = state;

		switch (state) {
			case State.blank:
				background.color = color_blank;
				break;
			case State.normal:
				background.sprite = count == 0 ? normal_sprite : black_sprite;
				background.color = color_static;
				break;
			case State.selected:
				background.color = color_draggable;
				background.sprite = draggable_sprite;
				break;
		}

		// When count is 0, a blank tile's label takes color_blank, the same colour as its
		// background.
		if (count > 0) {
			label.color = Color.white;
		} else {
			label.color = state == State.blank ? color_blank : Color.black;
		}
	}

	public void CreateSettignsTile () {
		// The null check keeps one settings object per tile however often this is called.
		if (null == settings) {
			settings = Instantiate(editor_tile_settings_prefab);
			settings.SpawnInstance(this);
		}
	}

	public void DestroySettingsTile () {
		if (null != settings) {
			Destroy(settings.gameObject);
			settings = null;
		}
	}

	/// <summary>
	/// Removes the settings object along with the tile.
	/// </summary>
	void OnDestroy () {
		if (null != settings) {
			DestroySettingsTile();
		}
	}

	public void Awake () {
		label.text = " ";
	}

}
