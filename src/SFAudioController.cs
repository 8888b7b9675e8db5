using UnityEngine;

public class SFAudioController : MonoBehaviour
{
    AudioSource AudioPlayer;

    void Awake()
    {
        AudioPlayer = GetComponent<AudioSource>();
    }

    void Start()
    {

    }

    public void PlayAudio(AudioClip Clip, float Volume)
    {
        AudioPlayer.clip = Clip;
        AudioPlayer.volume = Volume;
        AudioPlayer.Play();

        // The string must match DestroyAudio by name. The object destroys itself once the clip's
        // length in seconds has passed.
        Invoke("DestroyAudio", Clip.length);
    }

    void DestroyAudio()
    {
        Destroy(gameObject);
    }
}
