/*
 * Holds a fixed set of team boards, fills them in order from the active teams, and picks the
 * winners by comparing each board's total score; a board can also be fetched by position or by
 * team name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScoreBoard : MonoBehaviour
{
    [SerializeField] TeamBoard[] TeamBoards;

    private void OnEnable()
    {

    }
    public void Initalize()
    {
        List<TeamDataObject.TeamInfo> Infos = Singleton<DataManager>.Instance.GetTeamDataController().GetCurrentActiveTeams();

        // Team i goes to board i; when there are more active teams than boards, the out-of-range
        // access throws and the catch skips it, so the extra teams are not shown.
        for (int i = 0; i < Infos.Count; i++)
        {
            try
            {
                TeamBoards[i].Initalize(Infos[i]);
            }
            catch
            {
                continue;
            }

        }

    }
    /// <summary>
    /// 최대 점수를 받은 Team Info를 리턴
    /// </summary>
    /// <returns></returns>
    public List<TeamDataObject.TeamInfo> GetWinnerTeams()
    {
        // 팀 별 점수 정리
        List<TeamDataObject.TeamInfo> Result = new List<TeamDataObject.TeamInfo>();
        int MaxScore = 0;

        // Every board takes part, including ones Initalize never reached, which have score 0.
        // Scores 30, 50, 50 clear the list at 30, clear it again at 50, then end with two winners;
        // if all scores are 0, every board is returned.
        foreach (var iter in TeamBoards)
        {
            if (MaxScore < iter.Score)
            {
                Result.Clear();
                MaxScore = iter.Score;
            }

            if (MaxScore == iter.Score)
            {
                Result.Add(iter.GetTeamInfo);
            }
        }
        
        return Result;
        
    }
    public TeamBoard GetTeam(int TargetIndex)
    {
        return TeamBoards[TargetIndex];
    }
    public TeamBoard GetTeam(string TeamName)
    {
        // Returns null when no board's team has that name.
        return TeamBoards.ToList().Find(iter=> iter.GetTeamInfo.TeamName == TeamName);
    }
    
}
