using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 경고창 팝업 클래스
/// </summary>
public class AlertPopup : InstancePopup_Base
{
    [SerializeField] Text ContentText;
    [SerializeField] CanvasGroup Root;

    void Awake()
    {
        transform.Find("Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.plzInput;
    }




    /// <summary>
    /// 초기화
    /// </summary>
    public void Initalize(string Content)
    {
        ContentText.text = Content;
        // The text slides to local y 0 from wherever it starts.
        ContentText.transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.InSine);
        // The popup stays for 2.5 s, fades over 0.5 s, then closes, about 3 s in all.
        Root.DOFade(0, 0.5f).SetDelay(2.5f).onComplete = () => 
        {


            Close();
        };
    }

    public static void CreatePopup(string Content)
    {
        // The as cast gives null if the Alert prefab lacks AlertPopup, and Initalize would then
        // throw.
        AlertPopup popup= Singleton<PopupGenerator>.Instance.MakePopup(PopupGenerator.PopupList.Alert) as AlertPopup;

        popup.Initalize(Content);
    }
}
