using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>
    /// A fresh engine and a copy of the project's Assets for each test, as at a new start of the program.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));

        protected static readonly string Root = FindRoot();

        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Program.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        protected EngineTest()
        {
            Engine.Reset();
            UnityEngine.Debug.Enabled = Environment.GetEnvironmentVariable("TEST_LOG") != null;
            Copy(Path.Combine(Root, "Assets", "Resources"), Path.Combine(DataPath, "Resources"));
            Copy(Path.Combine(Root, "Assets", "StreamingAssets"), Path.Combine(DataPath, "StreamingAssets"));
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
            NewStart();
        }

        /// <summary>The static state of a program that has just been started.</summary>
        protected static void NewStart() =>
            typeof(TitleRoot).GetField("once", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);

        static void Copy(string from, string to)
        {
            if (!Directory.Exists(from)) return;
            foreach (var dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories).Where(d => !d.Contains("MissionVideos")))
                Directory.CreateDirectory(dir.Replace(from, to));
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories).Where(f => !f.Contains("MissionVideos")))
                File.Copy(file, file.Replace(from, to));
        }

        protected static void StartTeacher()
        {
            TeacherScenes.Register();
            SceneManager.Start(0);
        }

        protected static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Driver.Frame();
        }

        /// <summary>Steps frames until the condition holds, failing after the given seconds of real time.</summary>
        protected static void Until(Func<bool> condition, double seconds = 10, Action frame = null)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException("condition not met");
                (frame ?? (() => Driver.Frame()))();
                System.Threading.Thread.Sleep(1);
            }
        }

        protected Server.WebServer Web;

        /// <summary>The web server replacement on loopback, from its own data or a changed copy.</summary>
        protected void StartWeb(string dataDir = null)
        {
            Web?.Stop();
            Web = new Server.WebServer(dataDir ?? AppContext.BaseDirectory, 8719).Start();
        }

        protected static void LogIn(string id, string password = "1234")
        {
            Driver.Type("Canvas/Progress/Login/ID", id);
            Driver.Type("Canvas/Progress/Login/Password", password);
            Driver.Click("Canvas/Progress/Login/LoginButton");
        }

        /// <summary>Logs in and waits for the main screen's first menu.</summary>
        protected static void LogInToMain(string id = "teacher")
        {
            if (SceneIndex != 0) { NewStart(); StartTeacher(); }
            LogIn(id);
            Until(() => SceneIndex == 1 && Singleton<DataManager>.Instance.GetUIRoot().MenuController.CurrentMenu != null);
        }

        /// <summary>A copy of the web server's data and files, with its accounts.json changed by edit.</summary>
        protected string ChangedServer(Func<string, string> edit)
        {
            string changed = Path.Combine(DataPath, "server");
            Directory.CreateDirectory(Path.Combine(changed, "files"));
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.json").Concat(Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "files"))))
                File.Copy(file, Path.Combine(changed, Path.GetRelativePath(AppContext.BaseDirectory, file)));
            var seed = Path.Combine(changed, "accounts.json");
            File.WriteAllText(seed, edit(File.ReadAllText(seed)));
            return changed;
        }

        /// <summary>Logs in with a stored profile and clicks a mission of the month's list.</summary>
        protected void StartMission(int month, int index, string server = null)
        {
            StartWeb(server);
            RegisterProfileOnServer();
            StartTeacher();
            LogInToMain();
            OpenMission(month, index);
        }

        /// <summary>Clicks a mission of the month's list on the mission choice.</summary>
        protected static void OpenMission(int month, int index)
        {
            Driver.Find("Canvas/Menus/SelectContents/Contents/SelectMonth/Dropbox/Dropdown").GetComponent<UnityEngine.UI.Dropdown>().value = month;
            Frames(1);
            var list = Driver.Find("Canvas/Menus/SelectContents/Contents/SelectMission/List").transform;
            UnityEngine.EventSystems.EventSystem.Click(list.GetChild(index).gameObject);
            Assert.True(Active("PopupRoot/Loading"));
            Until(() => InSession);
        }

        protected static bool InSession => Singleton<DataManager>.Instance.GetUIRoot().MenuController.CurrentMenu is UIMenu_Content;

        /// <summary>The next start of the teacher program.</summary>
        protected static void Restart()
        {
            Engine.Reset();
            NewStart();
            StartTeacher();
        }

        /// <summary>The next start, which logs in with the saved account and, with nothing to fetch, goes straight on.</summary>
        protected static void RestartWithNothingToFetch()
        {
            Restart();
            Until(() => SceneIndex == 1 || Text("Canvas/Subtitle") != "");
            Assert.Equal(1, SceneIndex);
        }

        protected static string Post(string path, params (string, string)[] form) =>
            new System.Net.Http.HttpClient().PostAsync("http://127.0.0.1:8719" + path, new System.Net.Http.FormUrlEncodedContent(
                form.Select(f => new System.Collections.Generic.KeyValuePair<string, string>(f.Item1, f.Item2)))).Result.Content.ReadAsStringAsync().Result;

        protected static void RegisterProfileOnServer() =>
            Post("/profile/update", ("user_uid", "1"), ("school", "햇살유치원"), ("class_name", "해바라기반"), ("class_size", "20"));

        protected static UnityEngine.AudioSource Music => GameObject.Find("BGMPlayer").GetComponent<UnityEngine.AudioSource>();

        /// <summary>The sound effects of the clip that are playing now.</summary>
        protected static int Effects(string clip) => UnityEngine.Object.FindObjectOfType<AudioManager>().transform.Cast<Transform>()
            .Count(t => t.GetComponent<UnityEngine.AudioSource>().clip?.name == "Sounds/" + clip);

        protected static bool Active(string path) => Driver.Find(path).activeInHierarchy;

        protected static string Text(string path) => Driver.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        protected static int SceneIndex => SceneManager.GetActiveScene().buildIndex;

        public virtual void Dispose()
        {
            Web?.Stop();
            Engine.Reset();
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
