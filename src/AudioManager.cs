/*
 * Loads the audio data asset in Awake, and every member that reads clips, prefabs, volume or fade
 * time from it fails if called before Awake. Music uses one AudioSource, made from the BGM prefab
 * on first use and reused after that. PlayBGM resets its volume to zero and Update raises it
 * again. Each effect gets a new object from the effect prefab, and its optional callback is timed
 * by a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the background music and the sound effects listed in the audio data asset.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Values index AudioDataObject.BGMAudios.
    /// </summary>
    public enum BGMType
    {
        MainBGM,
    }

    /// <summary>
    /// Values index AudioDataObject.EffectAudios.
    /// </summary>
    public enum EffectType
    {
        /// <summary>
        /// Position is the index (AddScore 0 through Hover 4), so inserting a value shifts every
        /// later clip.
        /// </summary>
        AddScore,
        DecreaseScore,
        Award,
        Click,
        Hover,
    }

    AudioDataObject AudioData;
    AudioSource BGMPlayer;
    /// <summary>
    /// Kept so that a music player created later still starts muted.
    /// </summary>
    bool bMuteBGM;
    bool bMuteSF;

    public float BGMVolume { get { return AudioData.BGMVolume; } }
    public bool IsMuteBGM { get { return bMuteBGM; } }

    void Awake()
    {
        AudioData = Resources.Load<AudioDataObject>("Datas/AudioData");
    }

    void Update()
    {
        // The music fades in to BGMVolume over BGMFadeDuration.
        if (BGMPlayer != null && BGMPlayer.volume < AudioData.BGMVolume)
        {
            // Linear step: with BGMVolume 0.8 and a 2 s fade, each frame adds 0.4 × deltaTime,
            // reaching 0.8 after 2 s. The clamp stops the last step from overshooting.
            BGMPlayer.volume = Mathf.Clamp(BGMPlayer.volume + AudioData.BGMVolume * Time.deltaTime / AudioData.BGMFadeDuration, 0f, AudioData.BGMVolume);
        }
    }

    public void PlayBGM(BGMType Type)
    {
        if (BGMPlayer == null)
        {
            BGMPlayer = Instantiate(AudioData.BGMPlayerPrefab, transform).GetComponent<AudioSource>();
        }

        BGMPlayer.clip = AudioData.BGMAudios[(int)Type];
        BGMPlayer.loop = true;
        BGMPlayer.mute = bMuteBGM;
        // Set to zero on every call, so switching tracks fades in again.
        BGMPlayer.volume = 0f;
        BGMPlayer.Play();
    }

    public void PauseBGM()
    {
        if (BGMPlayer != null)
        {
            BGMPlayer.Pause();
        }
    }

    public void UnPauseBGM()
    {
        if (BGMPlayer != null)
        {
            BGMPlayer.UnPause();
        }
    }

    public void SetMuteBGM(bool bMute)
    {
        bMuteBGM = bMute;
        if (BGMPlayer != null)
        {
            BGMPlayer.mute = bMute;
        }
    }

    public void SetMuteSF(bool bMute)
    {
        bMuteSF = bMute;
    }

    /// <summary>
    /// Nothing plays while effects are muted. EndCallback runs once the clip's length has passed.
    /// </summary>
    public void PlayEffectAudio(EffectType Type, Action EndCallback = null)
    {
        if (bMuteSF)
        {
            return;
        }

        AudioClip clip = AudioData.EffectAudios[(int)Type];
        GameObject effect = Instantiate(AudioData.EffectAudioPrefab, transform);
        effect.GetComponent<SFAudioController>().PlayAudio(clip, 1f);

        if (EndCallback != null)
        {
            StartCoroutine(WaitForEffect(clip.length, EndCallback));
        }
    }

    IEnumerator WaitForEffect(float Duration, Action EndCallback)
    {
        float elapsed = 0f;
        while (elapsed < Duration)
        {
            // Yields before counting, so even a zero-length clip waits one frame. The count uses
            // scaled frame time, and the callback never runs if this object is deactivated or
            // destroyed first.
            yield return null;
            elapsed += Time.deltaTime;
        }

        EndCallback();
    }
}
