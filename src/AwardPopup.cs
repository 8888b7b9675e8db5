/*
 * Shows an award popup for one or more teams: it spawns a logo per team, joins their names into
 * one label and plays a timed sequence of animations. Initalize mutes the music while the award
 * sound plays and lets the sound's completion callback unmute it. The trophies and the shine
 * animate first. After one second StartBoard shows the board, and its team section fades in one
 * second later. CreatePopup is the entry point: it builds the popup through PopupGenerator and
 * then calls Initalize.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class AwardPopup : InstancePopup_Base
{
    /// <summary>
    /// Teams passed to Initalize; one logo and one name come from each entry, in list order.
    /// </summary>
    private List<TeamDataObject.TeamInfo> AwardTeams;

    [SerializeField]
    CanvasGroup ShineRoot;

    [SerializeField]
    CanvasGroup TeamRoot;

    [SerializeField]
    GameObject[] TropyImages;

    [SerializeField]
    GameObject LogoRoot;

    [SerializeField]
    GameObject BoardRoot;

    [SerializeField]
    GameObject LogoPrefab;

    [SerializeField]
    Text TeamNamesText;


    private void OnEnable()
    {
        Singleton<AudioManager>.Instance.UnPauseBGM();
    }

    /// <summary>
    /// Needs at least one team, because the trailing ", " is cut by position. For "A" and "B" the
    /// string builds to "A, B, " and ends as "A, B".
    /// </summary>
    public void Initalize(List<TeamDataObject.TeamInfo> NewAwardTeams)
    {
        AwardTeams = NewAwardTeams;

        string TeamNamesString = "";
        foreach (TeamDataObject.TeamInfo iter in AwardTeams)
        {
            GameObject NewLogo = Instantiate(LogoPrefab, LogoRoot.transform);
            NewLogo.GetComponent<AwardTeamIconElement>().Initalize(iter);
            TeamNamesString += iter.TeamName + ", ";
        }
        TeamNamesString = TeamNamesString.Remove(TeamNamesString.Length - 2, 2);

        TeamNamesText.text = TeamNamesString;

        TeamRoot.alpha = 0.0f;


        // Music stays muted until the award effect finishes, when the callback below unmutes it.
        Singleton<AudioManager>.Instance.SetMuteBGM(true);


        Singleton<AudioManager>.Instance.PlayEffectAudio(AudioManager.EffectType.Award, () =>
        {
            Singleton<AudioManager>.Instance.SetMuteBGM(false);
        });

        

        BoardRoot.SetActive(false);

        ShineRoot.alpha = 0.0f;

        // Scale every trophy to zero so that each one grows in from nothing. The steps below index
        // four trophies, so the array needs at least four entries.
        TropyImages.ToList().ForEach(iter =>
        {
            iter.transform.localScale = Vector3.zero;
        });

        // Trophy 0 starts at once, trophies 1 and 2 together after 0.2s, and trophy 3 after 0.4s,
        // each growing over 0.2s. The shine fades in from 0.1s to 0.3s.
        TropyImages[0].transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
        TropyImages[1].transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        TropyImages[2].transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        TropyImages[3].transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.4f);
        ShineRoot.DOFade(1f, 0.2f).SetDelay(0.1f);

        // StartBoard is called by its name as a string, so renaming the method silently stops the
        // board from appearing.
        Invoke("StartBoard", 1f);
    }

    private void StartBoard()
    {
        BoardRoot.SetActive(true);

        // The fade has its own one-second delay, so the teams appear from 2s to 3s after
        // Initalize.
        TeamRoot.DOFade(1.0f, 1.0f).SetDelay(1f);
    }

    public static void CreatePopup(List<TeamDataObject.TeamInfo> AwardTeams)
    {
        // The prefab registered as Award must carry an AwardPopup; otherwise the cast gives null
        // and the next call throws.
        AwardPopup popup = Singleton<PopupGenerator>.Instance.MakePopup(PopupGenerator.PopupList.Award) as AwardPopup;
        popup.Initalize(AwardTeams);
    }
}
