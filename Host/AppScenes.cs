// The remote app's scenes, built in code: Login_App (0) and Main_App (1).
using UnityEngine;
using UnityEngine.SceneManagement;
using static Host.Builder;

namespace Host
{
    public static class AppScenes
    {
        public static void Register()
        {
            SceneManager.Register("Login_App", BuildLogin);
            SceneManager.Register("Main_App", () => { });
        }

        static void BuildLogin()
        {
            EventSystem();
            var canvas = Obj("Canvas");
            var root = canvas.AddComponent<TitleRoot_App>();
            Button("LoginButton", canvas, root, "OnClickLogin", "로그인");
        }
    }
}
