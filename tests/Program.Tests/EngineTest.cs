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
            foreach (var dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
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
        protected static void Until(Func<bool> condition, double seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException("condition not met");
                Driver.Frame();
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

        protected static string Text(string path) => Driver.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        protected static int SceneIndex => SceneManager.GetActiveScene().buildIndex;

        public void Dispose()
        {
            Web?.Stop();
            Engine.Reset();
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
