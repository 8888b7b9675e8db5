/*
 * Shows a team's logo: Initalize stores the team and sets the image to the shared logo list entry
 * at the team's LogoIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class AwardTeamIconElement : MonoBehaviour
{
	[SerializeField]
	Image IconImage;

	TeamDataObject.TeamInfo TargetTeam;

	public void Initalize(TeamDataObject.TeamInfo NewTargetTeam)
	{
		TargetTeam = NewTargetTeam;
		IconImage.sprite = Singleton<DataManager>.Instance.GetTeamDataController()._teamDataObject.LogoImages[TargetTeam.LogoIndex];
	}
}
