// The remote app's scenes, built in code: Login_App (0) and Main_App (1).
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Host.Builder;

namespace Host
{
    public static class AppScenes
    {
        public static void Register()
        {
            Prefabs.RegisterAudio();
            SceneManager.Register("Login_App", BuildLogin);
            SceneManager.Register("Main_App", BuildMain);
        }

        static void BuildLogin()
        {
            EventSystem();
            var canvas = Obj("Canvas");
            var root = canvas.AddComponent<TitleRoot_App>();
            Button("LoginButton", canvas, root, "OnClickLogin", "로그인");
        }

        static void BuildMain()
        {
            EventSystem();
            var photon = Obj("Photon");
            var controller = photon.AddComponent<PhotonController_App>();
            photon.AddComponent<PhotonListener>();

            var canvas = Obj("Canvas");
            var root = canvas.AddComponent<MainUiRoot_App>();
            // The teacher's room name; the end of its edit connects to it.
            var roomField = Field("Room", canvas);
            roomField.onEndEdit.AddPersistentListener(controller, "ConnectPhoton");
            var title = Label("Title", canvas);
            var team = Obj("Team", canvas);
            var teamName = Label("Name", team);
            var teamImage = Picture("Image", team);
            var play = Button("ToggleStart", canvas, root, "OnClickToggleStart");
            var playImage = play.gameObject.AddComponent<UnityEngine.UI.Image>();
            root.Set("ProgressTitles", new[] { "오프닝", "미션 소개", "미션", "토론", "점수판", "미션 엔딩", "엔딩" })
                .Set("TeamImages", Prefabs.Logos)
                .Set("TogglePlayImages", new[] { Resources.Load<Sprite>("App/Pause"), Resources.Load<Sprite>("App/Play") })
                .Set("Title", title).Set("TeamName", teamName).Set("TeamImage", teamImage).Set("PlayImage", playImage);
            Button("PreTeam", team, root, "OnClickPreTeam", "◀");
            Button("NextTeam", team, root, "OnClickNextTeam", "▶");
            var score = Obj("Score", canvas);
            foreach (var kind in new[] { "Mission", "Creation", "TeamWork" })
            {
                Button("Add" + kind, score, root, "OnClickAdd" + kind, "+");
                Button("Sub" + kind, score, root, "OnClickSub" + kind, "-");
            }
            Button("Result", canvas, root, "OnClickResult", "결과");
            Button("PreProgress", canvas, root, "OnClickPreProgress", "이전");
            Button("NextProgress", canvas, root, "OnClickNextProgress", "다음");
            Button("Exit", canvas, root, "OnClickExit", "나가기");
        }
    }
}
