// The score content of the mission session: a board for 8, 7, 6, 5 and 4 teams, each team with
// its three score boxes of five stars; and the award popup.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Builder;

namespace Host
{
    public static class ScoreBoards
    {
        static Sprite Sprite(string path) => Resources.Load<Sprite>(path);

        public static ScoreBoardController Build(GameObject contents)
        {
            var go = Obj("Score", contents);
            var controller = go.AddComponent<ScoreBoardController>();
            var boards = new[] { 8, 7, 6, 5, 4 }.Select(count =>
            {
                var board = Obj("Board" + count, go);
                return board.AddComponent<ScoreBoard>()
                    .Set("TeamBoards", Enumerable.Range(1, count).Select(i => Team("Team" + i, board)).ToArray());
            }).ToArray();
            controller.Set("Boards", boards);
            var buttons = Obj("Buttons", go);
            Button("Result", buttons, controller, "OnClickResult", "결과 보기");
            Button("Next", buttons, controller, "OnClickNext", "다음");
            Button("Pre", buttons, controller, "OnClickPre", "이전");
            Button("Sound", buttons, controller, "OnClickToggleSound", "소리");
            Button("TeamSetup", buttons, controller, "OnClickConfigTeamInfo", "팀 설정");
            Button("Help", buttons, controller, "OnClickHelp", "도움말");
            Button("Home", buttons, controller, "OnClickGoToHome", "홈");
            return controller;
        }

        static TeamBoard Team(string name, GameObject board)
        {
            var go = Obj(name, board);
            var boxes = new[] { "Mission", "Creativity", "TeamWork" }.Select(box =>
            {
                var boxObject = Obj(box, go);
                return boxObject.AddComponent<ScoreBox>()
                    .Set("Scores", Enumerable.Range(1, 5).Select(i => Picture("Star" + i, boxObject).gameObject).ToArray());
            }).ToArray();
            return go.AddComponent<TeamBoard>()
                .Set("MissionSprite", Sprite("Stars/Mission")).Set("CreabitySprite", Sprite("Stars/Creativity")).Set("TeamSprite", Sprite("Stars/TeamWork"))
                .Set("Scores", boxes).Set("TeamIcon", Picture("Icon", go)).Set("TeamName", Label("Name", go))
                .Set("ScoreResult", Label("Score", go)).Set("ScoreImage", Picture("ScoreImage", go))
                .Set("ScoreImages", Enumerable.Range(1, 15).Select(i => Sprite("Scores/Score" + i)).ToArray());
        }

        public static GameObject Award()
        {
            var go = Obj("Award");
            var popup = go.AddComponent<AwardPopup>();
            Button("CloseButton", go, popup, "OnClickCloseButton", "닫기");
            var shine = Obj("Shine", go).AddComponent<CanvasGroup>();
            var teams = Obj("Teams", go);
            var logo = Obj("Logo");
            logo.AddComponent<AwardTeamIconElement>().Set("IconImage", logo.AddComponent<Image>());
            return popup.Set("ShineRoot", shine).Set("TeamRoot", teams.AddComponent<CanvasGroup>())
                .Set("TropyImages", Enumerable.Range(1, 4).Select(i => Picture("Trophy" + i, go, "Art/Trophy").gameObject).ToArray())
                .Set("LogoRoot", Obj("Logos", teams)).Set("BoardRoot", Obj("Board", teams))
                .Set("LogoPrefab", logo).Set("TeamNamesText", Label("Names", teams)).gameObject;
        }
    }
}
