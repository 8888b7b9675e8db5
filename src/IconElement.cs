/*
 * A clickable icon that shows the sprite it is given and, when clicked, hands its Image back to
 * the popup that set it up.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IconElement : MonoBehaviour
{

	TeamIconSelectPopup IconSelectPopup;

	[SerializeField]
	Image IconImage;

	public void Initalize(TeamIconSelectPopup TargetIconSelectPopup,Sprite MyIcon)
	{
		IconSelectPopup = TargetIconSelectPopup;
		IconImage.sprite = MyIcon;
	}

	public void OnClickIcon()
	{
		IconSelectPopup.OnClickIcon(IconImage);
	}
	
}
