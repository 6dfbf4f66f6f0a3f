using System;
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
            for (int frame = 0; frame < frames && !EngineLoop.QuitRequested; frame++)
            {
                EngineLoop.Frame();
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
            }
            else if (loaded.name == SceneNames.WorldMap)
            {
                // The global map: its UI first (the islands put their timers and pointers on it), the islands with
                // the travel manager, the raft, the energy, the random islands with the map's events, the regions, the camera.
                Placeholders.Create(typeof(GlobalMapUI));
                Placeholders.Create(typeof(DestinationTitleUI));
                GameObject.Instantiate(Resources.Load<GameObject>("GlobalMap/TravelManager"));
                Placeholders.Create(typeof(RaftMover));
                Placeholders.Create(typeof(EnergyManager));
                GameObject.Instantiate(Resources.Load<GameObject>("GlobalMap/RandomIslandGenerator"));
                Placeholders.Create(typeof(AreaManager));
                CreateTagged(typeof(Camera), "MainCamera");
            }
            else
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
