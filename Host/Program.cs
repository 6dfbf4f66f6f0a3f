using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    // Does Unity's part: puts each scene's root objects into it once it is loaded, and runs the player loop.
    public static class Program
    {
        private const int DefaultFrames = 300;

        public static void Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : DefaultFrames;
            Start();
            string shownScene = null;
            var clock = Stopwatch.StartNew();
            for (int frame = 0; frame < frames && !EngineLoop.QuitRequested; frame++)
            {
                EngineLoop.Frame();
                // As in Unity, frames take real time: the game's server answers within as many frames as it would there.
                int ahead = (int)(Time.realtimeSinceStartup * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    Thread.Sleep(ahead);
                }
                string activeScene = SceneManager.GetActiveScene().name;
                if (activeScene != shownScene)
                {
                    Console.WriteLine("Scene: " + activeScene);
                    shownScene = activeScene;
                }
            }

            // The player closes: the scripts get OnApplicationQuit.
            if (!EngineLoop.QuitRequested)
            {
                Application.Quit();
                EngineLoop.Frame();
            }
        }

        // Loads the first scene of the build.
        public static void Start()
        {
            SceneManager.activeSceneChanged += CreateRoots;
            SceneManager.LoadScene(SceneNames.LoadingScene);
        }

        public static void CreateRoots(Scene previous, Scene loaded)
        {
            if (loaded.name == SceneNames.LoadingScene)
            {
                Placeholders.Create(typeof(SimpleUI.SimpleUI));
                Placeholders.Create(typeof(Core.SceneLoader));
                Placeholders.Create(typeof(CheatsManager));
            }
            else if (loaded.name != SceneNames.WorldMap)
            {
                // An island: where the player and the raft come in, and the camera.
                CreateTagged(null, "PlayerSpawn");
                CreateTagged(null, "RaftSpawn");
                CreateTagged(typeof(Camera), "MainCamera");
            }
        }

        private static void CreateTagged(Type componentType, string tag)
        {
            GameObject root = Placeholders.Create(componentType, tag);
            root.tag = tag;
        }
    }
}
