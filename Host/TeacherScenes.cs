// The teacher program's scenes and prefabs, built in code: Title (0) and Main (1).
using RenderHeads.Media.AVProVideo.Demos;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.Builder;

namespace Host
{
    public static class TeacherScenes
    {
        public static void Register()
        {
            Prefabs.Register();
            SceneManager.Register("Title", BuildTitle);
            SceneManager.Register("Main", () => { });
        }

        static void BuildTitle()
        {
            var system = EventSystem();
            Obj("InputManager").AddComponent<InputManager>();
            Obj("MissonDownloadController").AddComponent<MissonDownloadController>();

            var canvas = Obj("Canvas");
            var logo = Picture("Logo", canvas);
            var subtitle = Label("Subtitle", canvas);
            var progress = Obj("Progress", canvas);
            var login = Obj("Login", progress);
            var id = Field("ID", login);
            var password = Field("Password", login);
            var download = Obj("Download", progress);
            Label("Text", download);
            var flash = Picture("Flash", canvas, null, false);
            flash.color = new Color(1, 1, 1, 0);

            var root = canvas.AddComponent<TitleRoot>()
                .Set("Progress", new[] { login, download })
                .Set("LogoSprites", new[] { Resources.Load<Sprite>("Logos/Briritra"), Resources.Load<Sprite>("Logos/ODYSSEY") })
                .Set("UserNameText", id.textComponent)
                .Set("PasswordText", password.textComponent)
                .Set("Subtitle", subtitle)
                .Set("LogoImage", logo)
                .Set("FlashImage", flash)
                .Set("system", system);
            Button("LoginButton", login, root, "OnClickLogin", "로그인");
        }
    }
}
