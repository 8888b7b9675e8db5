/*
 * Plays the configured click and hover sound effects through AudioManager when the pointer clicks
 * or enters this UI element; each sound has its own on/off switch.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class UIAudioPlayer : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    [SerializeField]
    bool bEnableClickSound = true;

    [SerializeField]
    AudioManager.EffectType ClickSound;

    [SerializeField]
    bool bEnableHoverSound = true;

    [SerializeField]
    AudioManager.EffectType HoverSound;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (bEnableClickSound)
        {
            Singleton<AudioManager>.Instance.PlayEffectAudio(ClickSound);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (bEnableHoverSound)
        {
            Singleton<AudioManager>.Instance.PlayEffectAudio(HoverSound);
        }
    }
}
