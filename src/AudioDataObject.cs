/*
 * Asset holding music and effect clips, their player prefabs, and music volume and fade settings.
 */
using UnityEngine;

public class AudioDataObject : ScriptableObject
{
    public AudioClip[] BGMAudios;
    public AudioClip[] EffectAudios;

    public GameObject BGMPlayerPrefab;
    public GameObject EffectAudioPrefab;

    public float BGMVolume;
    public float BGMFadeDuration;

    static AudioDataObject exampleAsset;
}
