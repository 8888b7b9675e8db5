// The host that plays the engine's part: registers the scenes of the teacher program or the app,
// runs the frames and reads typed commands from standard input, one a line.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string mode = args.Length > 0 ? args[0] : "teacher";
            if (mode == "teacher") TeacherScenes.Register();
            else if (mode == "app") AppScenes.Register();
            else { Console.Error.WriteLine("usage: Host teacher|app"); return 2; }

            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) { IsBackground = true }.Start();

            Driver.RealTime = true;
            SceneManager.Start(0);
            while (!Application.quitRequested)
            {
                if (!lines.TryTake(out var line))
                {
                    Driver.Frame();
                    continue;
                }
                try
                {
                    if (!Driver.Run(line)) Console.WriteLine("unknown command: " + line);
                }
                catch (Exception e) { Console.WriteLine(e.Message); }
            }
            return 0;
        }
    }
}
