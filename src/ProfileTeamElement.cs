/*
 * One team row in the profile editor, showing the team's on/off state, name field and logo button,
 * and writing every change back through the team data controller under the row's team index. The
 * logo button has three states: None shows an empty button, Press means the icon popup is open,
 * Selected shows the chosen logo. Clicking opens a TeamIconSelectPopup; picking an icon stores
 * that logo's index, and closing the popup without a pick returns the button to None.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ProfileTeamElement : MonoBehaviour
{
	[SerializeField]
	Transform PopupPosition;
	[SerializeField]
	GameObject OnRoot;
	[SerializeField]
	GameObject OffRoot;

	[SerializeField]
	Image IconImage;

	[SerializeField]
	GameObject[] IconObjects;

	[SerializeField]
	InputField TeamNameFild;
	[SerializeField]
	string TeamName;

	[SerializeField]
	bool bActivedTeam;

	TeamIconSelectPopup IconPopup;
	Sprite IconImageSprite;

	enum ButtonState
	{
		None,
		Press,
		Selected,
	}
	ButtonState CurrentButtonState;

	TeamDataObject.TeamInfo TeamInfo;

	int TeamIndex;

	// Use this for initialization
	void Start()
	{

	}

	public void Initalize(TeamDataObject.TeamInfo teamInfo,int teamIndex)
	{
		TeamInfo = teamInfo;
		TeamIndex = teamIndex;

		bActivedTeam = TeamInfo.bActived;
		TeamNameFild.text = TeamInfo.TeamName;

		// LogoIndex -1 means no logo; any other value indexes LogoImages and starts the button in
		// Selected.
		if(TeamInfo.LogoIndex == -1)
		{
			IconImageSprite = null;
		}
		else
		{
			IconImageSprite = Singleton<DataManager>.Instance.GetTeamDataController()._teamDataObject.LogoImages[TeamInfo.LogoIndex];
		}
		if (IconImageSprite == null)
		{
			CurrentButtonState = ButtonState.None;
		}
		else
		{
			CurrentButtonState = ButtonState.Selected;
		}

		UpdateTeamActiveImage();
		UpdateButtonImage();
	}

	public void OnClickActiveTeam()
	{
		bActivedTeam = true;
		UpdateTeamActiveImage();

		// TeamInfo is written back whole, so the name and logo held by this row are saved along
		// with the flag.
		TeamInfo.bActived = bActivedTeam;
		Singleton<DataManager>.Instance.GetTeamDataController().SetTeamData(TeamIndex, TeamInfo);
	}

	public void OnClickDisableTeam()
	{
		bActivedTeam = false;
		UpdateTeamActiveImage();

		TeamInfo.bActived = bActivedTeam;
		Singleton<DataManager>.Instance.GetTeamDataController().SetTeamData(TeamIndex, TeamInfo);
	}

	public void OnClickSelectButton()
	{
		ButtonState nextState = CurrentButtonState;
		// Any icon popup already open, from this row or another, is closed before the click is
		// handled.
		Singleton<PopupGenerator>.Instance.ClearPopups(typeof(TeamIconSelectPopup));

		switch (nextState)
		{
			case ButtonState.None:
				IconPopup = TeamIconSelectPopup.CreatePopup(PopupPosition.position, OnClickIcon);
				IconPopup.OnClose_Event = OnClosePopup;
				CurrentButtonState = ButtonState.Press;
				UpdateButtonImage();
				break;
			// A click in Press only resets the button, since the popup was closed just above.
			case ButtonState.Press:
				CurrentButtonState = ButtonState.None;
				UpdateButtonImage();
				break;
			// Selected stays Selected while the popup is open, so closing it without a new pick
			// keeps the current logo.
			case ButtonState.Selected:
				IconPopup = TeamIconSelectPopup.CreatePopup(PopupPosition.position, OnClickIcon);
				IconPopup.OnClose_Event = OnClosePopup;
				break;
		}
	}

	public void OnEndEdit()
	{
		TeamInfo.TeamName = TeamNameFild.text;
		Singleton<DataManager>.Instance.GetTeamDataController().SetTeamData(TeamIndex, TeamInfo);
	}

	void OnClosePopup()
	{
		if(CurrentButtonState == ButtonState.Selected)
		{
			return;
		}
		CurrentButtonState = ButtonState.None;
		UpdateButtonImage();
	}

	void OnClickIcon(Image IconImage)
	{
		IconImageSprite = IconImage.sprite;
		CurrentButtonState = ButtonState.Selected;
		UpdateButtonImage();
		// The logo is stored as its position in LogoImages, found by comparing sprites; picking
		// the third sprite stores 2.
		TeamInfo.LogoIndex = Singleton<DataManager>.Instance.GetTeamDataController()._teamDataObject.LogoImages.ToList().FindIndex(iter => iter == IconImageSprite);
		Singleton<DataManager>.Instance.GetTeamDataController().SetTeamData(TeamIndex, TeamInfo);
	}

	void UpdateTeamActiveImage()
	{
		OnRoot.SetActive(false);
		OffRoot.SetActive(false);
		if(bActivedTeam)
		{
			OnRoot.SetActive(true);
		}
		else
		{
			OffRoot.SetActive(true);
		}
	}

	public void UpdateButtonImage()
	{
		// IconObjects needs three entries, one per state: 0 for None, 1 for Press, 2 for Selected.
		IconObjects.ToList().ForEach(iter => iter.SetActive(false));

		switch(CurrentButtonState)
		{
			case ButtonState.None:
				IconObjects[0].SetActive(true);
				break;
			case ButtonState.Press:
				IconObjects[1].SetActive(true);
				break;
			case ButtonState.Selected:
				IconObjects[2].SetActive(true);
				IconImage.sprite = IconImageSprite;
				break;
		}
	}

}
