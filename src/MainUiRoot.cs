/*
 * Root of the main UI. Start plays the main BGM and subscribes to the input manager's Escape and M
 * key events. Escape closes every open popup, M toggles mute, and PlayFlash fades a full-screen
 * image in or out.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MainUiRoot : MonoBehaviour
{

	public UIMenuController MenuController;

	[SerializeField]
	Image FlashImage;

	// Use this for initialization
	void Start()
	{
		Singleton<AudioManager>.Instance.PlayBGM(AudioManager.BGMType.MainBGM);

		if(Singleton<DataManager>.Instance.GetInputManager().OnClickEscape != OnClickESC)
		{
			Singleton<DataManager>.Instance.GetInputManager().OnClickEscape += OnClickESC;
		}
		if (Singleton<DataManager>.Instance.GetInputManager().OnClickKeyM != OnClickKeyM)
		{
			Singleton<DataManager>.Instance.GetInputManager().OnClickKeyM += OnClickKeyM;
		}
	}

	void OnClickESC()
	{
		if(Singleton<PopupGenerator>.Instance.IsShowingPopup())
		{
			Singleton<PopupGenerator>.Instance.ClearPopups();
		}
	}

	void OnClickKeyM()
	{
		var result = Singleton<AudioManager>.Instance.IsMuteBGM;
		// Sound effects take the BGM's new mute state too, so both channels end up in the same
		// state even if they differed before.
		Singleton<AudioManager>.Instance.SetMuteBGM(!result);
		Singleton<AudioManager>.Instance.SetMuteSF(!result);
	}

	public void PlayFlash(bool bHide,float Duration)
	{
		if(bHide)
		{
			FlashImage.gameObject.SetActive(true);
			// Fading out hides the image at the end; fading in leaves it active at full opacity.
			FlashImage.DOFade(0, Duration).onComplete = () =>
			{
				FlashImage.gameObject.SetActive(false);
			};
		}
		else
		{
			FlashImage.gameObject.SetActive(true);
			FlashImage.DOFade(1, Duration).onComplete = () =>
			{
			};
		}
	}

}
