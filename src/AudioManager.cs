/*
 * Routes all game audio through one AudioManager whose Instance maps each eAudioTypes channel to
 * an AudioSource, and exposes static helpers that act on that Instance. Awake sets Instance and
 * Configure builds the channel map, so the static helpers need a manager that has already woken.
 * PlayAudio checks the player's settings, sets the volume, optionally clones the source and starts
 * the clip. PlayWithFade starts a clip at zero volume and hands it to FadeAudio, which shares
 * fade_audio_cutoff with DelayFXLoopFade so a running fade can be extended or restarted.
 * FadeInAmbiance crossfades music and remembers where the level-select track left off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Each value before None names one channel, and None's integer value is the channel count that
/// Configure fills.
/// </summary>
public enum eAudioTypes
{
    Ambient,
    FX,
    FXLooping,
    FX2,
    FX3,
    FX4,
    FX5,
    Footsteps,
    Panels,
    None
}

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// A later manager's Awake destroys the previous Instance component and takes its place.
    /// </summary>
    public static AudioManager Instance = null;

    private Dictionary<eAudioTypes, AudioSource> audios;
    private Coroutine fxloop_co;
    private Coroutine footsteps_co;

    [SerializeField] public AudioClips clips;
    [SerializeField] public Transform polyphonics_parent;
    /// <summary>
    /// Absolute Time.time at which the current fade should reach silence. A single value is shared
    /// by every fade.
    /// </summary>
    private float fade_audio_cutoff;
    /// <summary>
    /// Static so the level-select music's playback time survives clip swaps and a new manager.
    /// </summary>
    private static float levelselect_position;


    private void Awake()
    {
        if (null != Instance)
        {
            Destroy(Instance);
        }
        Instance = this;
        Configure();
    }



    /// <summary>
    /// Child AudioSources are assigned in hierarchy order to channels 0 to None-1, and extra
    /// children are ignored. With three children, Ambient, FX and FXLooping come from the children
    /// and the six remaining channels get new sources on this object.
    /// </summary>
    private void Configure()
    {
        //Dictionary of audio sources for the layers defined in eAudioTypes
        int i = 0;
        audios = new Dictionary<eAudioTypes, AudioSource>();
        var audiosources = GetComponentsInChildren<AudioSource>();
        foreach (var v in audiosources)
        {
            if (i < (int)eAudioTypes.None)
                audios[(eAudioTypes)i++] = v;
        }
        while (i < (int)eAudioTypes.None)
        {
            audios[(eAudioTypes)i++] = this.gameObject.AddComponent<AudioSource>();
        }


        // Initialize values for audio channels.
        audios[eAudioTypes.Ambient].playOnAwake = true;
        audios[eAudioTypes.Ambient].loop = true;
        audios[eAudioTypes.Ambient].volume = Constants.music_volume;

        // FX2 to FX5 and Panels are not set here and keep the AudioSource defaults.
        audios[eAudioTypes.FX].playOnAwake = false;
        audios[eAudioTypes.FX].loop = false;
        audios[eAudioTypes.FX].volume = Constants.sound_volume;

        audios[eAudioTypes.FXLooping].playOnAwake = false;
        audios[eAudioTypes.FXLooping].loop = true;
        audios[eAudioTypes.FXLooping].volume = Constants.sound_volume;

        audios[eAudioTypes.Footsteps].playOnAwake = false;
        audios[eAudioTypes.Footsteps].loop = false;
        audios[eAudioTypes.Footsteps].volume = Constants.footsteps_volume;
    }

    /// <summary>
    /// Footsteps and None reach the default case, so this check never blocks them.
    /// </summary>
    private static bool CanPlay(eAudioTypes audio_type)
    {
        switch(audio_type)
        {
            case eAudioTypes.Ambient: return Globals.Music;
            case eAudioTypes.FX: 
            case eAudioTypes.FXLooping: 
            case eAudioTypes.FX2: 
            case eAudioTypes.FX3: 
            case eAudioTypes.FX4: 
            case eAudioTypes.FX5:
            case eAudioTypes.Panels: return Globals.Sound;
            default: return true;
        }
    }

    #region EXTERNAL - please use these to abstract audio tasks, including some audio signal logic.

    /// <summary>
    /// The cutoff is re-read inside WaitWhile, so moving it later also delays the fade-out. For
    /// example, starting at t=10 with duration 2 and fade_out 0.25 gives a cutoff of 12, and the
    /// fade-out begins at 11.75.
    /// </summary>
    IEnumerator FadeAudio(AudioSource audio, float duration, float fade_in, float fade_out, float volume_level)
    {
        float start_time = Time.time;
        fade_audio_cutoff = start_time + duration;
        audio.volume = 0;

        yield return new WaitForEndOfFrame();

        DOTween.To(() => audio.volume, x => audio.volume = x, volume_level, fade_in);

        yield return new WaitWhile(() => { return Time.time < ((fade_audio_cutoff - fade_out)); });
        DOTween.To(() => audio.volume, x => audio.volume = x, 0, fade_out);
    }

    /// <summary>
    /// The integer Random.Range excludes its maximum, so the index runs from 0 to Length-1. An
    /// empty array throws.
    /// </summary>
    public static AudioClip RandomClip(AudioClip[] clips)
    {
        return clips[Random.Range(0, clips.Length)];
    }

    /// <summary>
    /// Runs only when passed to StartCoroutine. At t=10 with a cutoff of 10.5, duration 2 and
    /// fade_out 0.25, the cutoff falls before both 12 and 11.75, so the looping fade restarts. If
    /// the cutoff were 11.9, only the cutoff would be extended. If the running fade already
    /// outlasts the new duration, nothing happens.
    /// </summary>
    public IEnumerator DelayFXLoopFade(eAudioTypes audio_source, AudioClip clip, float volume, float duration = 0, float fade_in = 0.15f, float fade_out = 0.25f)
    {
        if (fade_audio_cutoff < Time.time)
        {
            PlayWithFade(audio_source, clip, volume, duration, fade_in, fade_out);
        }
        else if (Instance.fade_audio_cutoff < Time.time + duration)
        {
            if (Instance.fade_audio_cutoff < (Time.time + duration - fade_out))
            {
                // Stops the FadeAudio that PlayWithFade stored for FXLooping so it cannot start
                // its fade-out at the old cutoff.
                Instance.StopCoroutine(Instance.fxloop_co);
                float start_time = Time.time;
                Instance.fade_audio_cutoff = start_time + duration;

                var audio = Instance.audios[audio_source];

                DOTween.To(
                    getter: () => audio.volume,
                    setter: x => audio.volume = x,
                    volume,
                    fade_in);

                yield return new WaitWhile(() => { return Time.time < ((fade_audio_cutoff - fade_out)); });
                DOTween.To(
                    getter: () => audio.volume,
                    setter: x => audio.volume = x,
                    0,
                    fade_out);
            }
            else
            {
                Instance.fade_audio_cutoff = Time.time + duration; //Extend the current audio with the new duration;
            }
        }
    }

    /// <summary>
    /// A duration of 0 means the whole clip. Only the FXLooping coroutine is kept, for
    /// DelayFXLoopFade.
    /// </summary>
    public static void PlayWithFade(eAudioTypes audio_source, AudioClip clip, float volume, float duration = 0, float fade_in = 0.15f, float fade_out = 0.25f)
    {
        if (duration == 0) duration = clip.length;
        AudioSource audio = PlayAudio(audio_source, clip, 0, false, false, true /* Destroy polyphonic audio */);
        if (null != audio)
        {
            Coroutine co = Instance.StartCoroutine(Instance.FadeAudio(audio, duration, fade_in, fade_out, volume));
            if (audio_source == eAudioTypes.FXLooping)
            {
                Instance.fxloop_co = co;
            }
        }
    }

    /// <summary>
    /// Does nothing when the same clip is already playing. A playing track fades out over half the
    /// duration and the new one fades in over the other half. From silence, the fade-in takes the
    /// whole duration.
    /// </summary>
    public static void FadeInAmbiance(AudioClip clip)
    {
        float duration = Constants.music_fade_duration;

        AudioSource AS = Instance.audios[eAudioTypes.Ambient];
        bool wasPlaying = AS.isPlaying;
        if(AS.clip == clip && wasPlaying) { return;  }

        if (wasPlaying)
        {
            AS.DOFade(0, duration / 2).OnComplete(() =>
            { 
                // The level-select track is recognised by its clip name.
                if(AS.clip.name == DB.GAMEDATA[0].MusicLvlSlct)
                {
                    levelselect_position = AS.time;
                }
                AS.clip = clip;
                if (clip.name == DB.GAMEDATA[0].MusicLvlSlct)
                {
                    AS.time = levelselect_position;
                }
                else 
                {
                    AS.time = 0;
                }
                AS.Play();
                AS.DOFade(Constants.music_volume, duration / 2);
             });
        }
        else
        {
            AS.volume = 0;
            AS.clip = clip;
            if (clip.name == DB.GAMEDATA[0].MusicLvlSlct)
            {
                AS.time = levelselect_position;
            }
            else
            {
                AS.time = 0;
            }
            AS.Play();
            AS.DOFade(Constants.music_volume, duration);
        }
    }

    /// <summary>
    /// Returns null when the channel is disallowed, or when the same clip is playing and
    /// force_replay is false.
    /// </summary>
    public static AudioSource PlayAudio(eAudioTypes audio_source, AudioClip clip, float volume, bool force_replay = false, bool polyphonic = false, bool destroy_polyphonic = true)
    {
        if (!CanPlay(audio_source))
        {
            return null;
        }

        AudioSource audio = Instance.audios[audio_source];
        // Set on the shared channel source before any clone is made, so the clone inherits this
        // volume and the channel keeps it as well.
        audio.volume = volume;

        if (polyphonic)
        {
            // Instantiating a component copies its whole GameObject, so the clone is a separate
            // source under polyphonics_parent.
            audio = Instantiate(audio);
            audio.transform.SetParent(Instance.polyphonics_parent);
        }

        if (audio.clip == clip && audio.isPlaying && !force_replay)
        {
            if (polyphonic)
            {
                Destroy(audio);
            }
            return null;
        }

        if (audio.isPlaying)
        {
            audio.Stop();
        }

        audio.clip = clip;
        // Looping channels use Play so the assigned clip repeats; all other channels play it once
        // with PlayOneShot.
        if (audio.loop == true)
        {
            audio.Play();
        }
        else
        {
            audio.PlayOneShot(clip);
        }

        if (polyphonic && destroy_polyphonic)
        {
            // The clone's GameObject is removed after the clip's length. When destroy_polyphonic
            // is false, the clone is left for the caller to remove.
            Instance.StartCoroutine(Instance.DestroyObjectAfterDelay(audio.clip.length, audio.gameObject));
        }

        return audio;
    }

    IEnumerator DestroyObjectAfterDelay (float duration, GameObject obj)
    {
        // WaitForSeconds uses scaled time, so changes to Time.timeScale stretch or shorten this
        // delay.
        yield return new WaitForSeconds(duration);
        Destroy(obj);
    }


    /// <summary>
    /// Acts only on the channel's own source, not on polyphonic clones.
    /// </summary>
    public static void StopAudio(eAudioTypes audio_source)
    {
        AudioSource audio = Instance.audios[audio_source];
        if (audio.isPlaying)
        {
            audio.Stop();
        }
    }

    public static AudioSource GetAudioSource(eAudioTypes which)
    {
        return Instance.audios[which];
    }
    #endregion
}
