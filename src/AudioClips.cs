/*
 * A ScriptableObject asset that only holds references to the game's music and sound effects, which
 * are assigned in the Unity Inspector; it has no logic of its own. Array fields hold several clips
 * for one kind of sound, and single fields hold one clip each. The code that reads the asset
 * decides which array element is played.
 */
using UnityEngine;

/// <summary>
/// Unity serializes these public fields by name, so renaming a field drops the clip that was
/// assigned to it in the asset.
/// </summary>
public class AudioClips : ScriptableObject {

    public AudioClip[] background_music;
    public AudioClip[] footsteps;
    public AudioClip[] in_game_score;
    public AudioClip[] multipliers;
    public AudioClip[] word_complete_spin;

    public AudioClip[] level_complete_smack;

    public AudioClip[] stars_empty;

    public AudioClip[] stars_full;

    public AudioClip brain_size_screen;

    public AudioClip level_start;

    public AudioClip level_complete;

    public AudioClip level_unlock;

    public AudioClip hidden_countdown;

    public AudioClip hidden_reveal;

    public AudioClip multiplier_down;

    public AudioClip star_burst;

    public AudioClip tile_drop;

    public AudioClip tile_pickup;

    public AudioClip tile_revert;

    public AudioClip word_completed_right;

    public AudioClip word_completed_wrong;

    public AudioClip draggable_tiles_appear;

    public AudioClip ui_button_press;

    public AudioClip ui_button_hide;

    public AudioClip ui_button_appear;

    public AudioClip ui_level_start;

    public AudioClip level_complete_coin_counter;

    public AudioClip level_complete_coin_loop;

    public AudioClip level_complete_score_counter;

    public AudioClip level_complete_panel_appear;

    public AudioClip panel_appear;

    public AudioClip panel_close;

    public AudioClip rays_appear;

    public AudioClip well_done;

    public AudioClip use_hint;

    public AudioClip green_tick;

    public AudioClip tutorial_bubble_open;

    public AudioClip orientation_change;

    public AudioClip well_done_item;

    public AudioClip combo;


}
