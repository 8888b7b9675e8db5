/*
 * Shows one team's name, logo and three star rows, and turns the stars into a total score with a
 * matching badge image. Initalize binds the team, gives each ScoreBox its sprite and subscribes to
 * its change event. Every later change, whether by click, scroll, IncreaseScore or DecreaseScore,
 * goes through ScoreBox.AddScore and comes back through OnChangeScore, which recomputes the total.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class TeamBoard : MonoBehaviour
{
    [SerializeField] Sprite MissionSprite;
    [SerializeField] Sprite CreabitySprite;
    [SerializeField] Sprite TeamSprite;
    [SerializeField] ScoreBox[] Scores;
    [SerializeField] Image TeamIcon;
    [SerializeField] Text ScoreResult;
    [SerializeField] Text TeamName;
    [SerializeField] Image ScoreImage;
    [SerializeField] Sprite[] ScoreImages;

    private TeamDataObject.TeamInfo TeamInfo;

    private int _score;
    private int ScoreCount;

    public TeamDataObject.TeamInfo GetTeamInfo { get { return TeamInfo; } }
    public int Score { get { return _score; } }

    private void OnEnable()
    {
        
    }
    public void Initalize(TeamDataObject.TeamInfo NewTeamInfo)
    {
        TeamInfo = NewTeamInfo;
        TeamName.text = TeamInfo.TeamName;

        // A logo index of -1 is treated as the first logo, and the corrected value is written back
        // into TeamInfo.
        TeamInfo.LogoIndex = TeamInfo.LogoIndex == -1 ? 0 : TeamInfo.LogoIndex;
        TeamIcon.sprite =
            Singleton<DataManager>.Instance
                            .GetTeamDataController()
                            ._teamDataObject.LogoImages[TeamInfo.LogoIndex];


        for (int i = 0; i < Scores.Length; i++)
        {
            Sprite ScoreImage = MissionSprite;
            // The box index is read as a ScoreBoxType: 0 keeps the mission sprite, 1 uses the
            // creativity sprite, 2 the teamwork sprite, and any higher index keeps the mission
            // sprite.
            switch ((ScoreBoxType)i)
            {
                case ScoreBoxType.Creativity:
                    ScoreImage = CreabitySprite;
                    break;
                case ScoreBoxType.TeamWork:
                    ScoreImage = TeamSprite;
                    break;
            }
            Scores[i].Initalize(ScoreImage);
            // The handler is removed before it is added, so repeated Initalize calls keep one
            // refresh for each score change.
            Scores[i].OnChangedScore_Event -= OnChangeScore;
            Scores[i].OnChangedScore_Event += OnChangeScore;
        }
        UpdateScoreResult();
    }

    /// <summary>
    /// The new value is ignored; the total is always rebuilt from all boxes.
    /// </summary>
    void OnChangeScore(int NewScore)
    {
        UpdateScoreResult();
    }
    void UpdateScoreResult()
    {
        /// 점수 갱신
        ScoreCount = 0;
        foreach (var iter in Scores)
        {
            ScoreCount += iter.CurrentScore;
        }

        // Each star is worth 10. Example: stars 2, 1 and 3 sum to 6, giving 60 and ScoreImages[5];
        // with no stars the badge is hidden, so ScoreImages needs one entry for each possible
        // nonzero star total.
        _score = ScoreCount * 10;
        
        ScoreResult.text = _score.ToString();

        ScoreImage.gameObject.SetActive(true);

        if (_score >= 10)
        {
            ScoreImage.sprite = ScoreImages[(_score / 10) - 1];
        }
        else
        {
            ScoreImage.gameObject.SetActive(false);
        }
        ScoreImage.SetNativeSize();
    }

    public enum ScoreBoxType
    {
        Mission,
        Creativity,
        TeamWork
    }
    /// <summary>
    /// 각 점수 Type 증가
    /// </summary>
    /// <param name="TargetIndex"></param>
    public void IncreaseScore(ScoreBoxType TargetIndex)
    {
        Scores[(int)TargetIndex].AddScore(1);
    }

    /// <summary>
    /// 각 점수 Type 감감
    /// </summary>
    /// <param name="TargetIndex"></param>
    public void DecreaseScore(ScoreBoxType TargetIndex)
    {
        Scores[(int)TargetIndex].AddScore(-1);
    }
}
