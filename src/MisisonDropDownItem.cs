/*
 * Dropdown entry that highlights its label while the pointer is over it: Start sets the disabled
 * text color, pointer enter switches to the active text color, and pointer exit restores the
 * disabled one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MisisonDropDownItem : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    [SerializeField] Color ActiveTextColor;
    [SerializeField] Color DisalbeTextColor;
    [SerializeField] Color ActiveImageColor;
    [SerializeField] Color DisalbeImageColor;
    [SerializeField] Image ItemBG;
    [SerializeField] Text ItemText;

    private void Start()
    {
        Initalize();
    }

    private void Initalize()
    {
        ItemText.color = DisalbeTextColor;
    }


    public void OnPointerExit(PointerEventData eventData)
    {

        ItemText.color = DisalbeTextColor;

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ItemText.color = ActiveTextColor;
    }
}
