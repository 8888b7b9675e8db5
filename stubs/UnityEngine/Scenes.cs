// Stand-in for the game engine (Unity): scenes registered by the host, loaded at the end of a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        volatile bool done;
        public bool isDone { get => done; internal set => done = value; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;

        public GameObject[] GetRootGameObjects() =>
            Engine.objects.Where(o => !o.prefab && !o.destroyed && o.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static (int index, AsyncOperation op)? next;
        static Scene active;

        /// <summary>The host registers each scene, in build index order, with the code that builds its objects.</summary>
        public static void Register(string name, Action build) => scenes.Add((name, build));

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int index) => next = (index, new AsyncOperation());

        public static void LoadScene(string name) => LoadScene(scenes.FindIndex(s => s.name == name));

        public static AsyncOperation LoadSceneAsync(int index)
        {
            LoadScene(index);
            return next.Value.op;
        }

        /// <summary>Loads at once: the host's first scene, and a test's.</summary>
        public static void Start(int index)
        {
            LoadScene(index);
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            if (next == null) return;
            var (index, op) = next.Value;
            next = null;
            Engine.UnloadScene();
            active = new Scene { name = scenes[index].name, buildIndex = index };
            Engine.Build(scenes[index].build);
            op.isDone = true;
        }

        internal static void Clear()
        {
            scenes.Clear();
            next = null;
            active = default;
        }
    }
}
