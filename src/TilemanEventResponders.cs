using UnityEngine;

/* This class is used as a way of connecting animation events 
 * directly within the Unity editor. 
 * Useful for playing sound effects, etc. */

public class TilemanEventResponders : MonoBehaviour {

    public AudioClips clips;

    /// <summary>
    /// Called by animation events on footstep frames.
    /// </summary>
    public void OnStepTaken()
    {
        AudioClip clip = AudioManager.RandomClip(clips.footsteps);
        AudioManager.PlayAudio(eAudioTypes.FX3, clip, Constants.footsteps_volume, true, false, true);
    }

}
