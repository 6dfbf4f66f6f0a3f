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
            else if (loaded.name == SceneNames.WorldMap)
            {
                // The global map: its UI first (the islands put their timers and pointers on it), the islands with
                // the travel manager, the raft, the energy, the random islands with the map's events, the regions, the camera and its mover.
                GameObject.Instantiate(Resources.Load<GameObject>("GlobalMap/GlobalMapUI"));
                Placeholders.Create(typeof(DestinationTitleUI));
                GameObject.Instantiate(Resources.Load<GameObject>("GlobalMap/TravelManager"));
                Placeholders.Create(typeof(RaftMover));
                Placeholders.Create(typeof(EnergyManager));
                GameObject.Instantiate(Resources.Load<GameObject>("GlobalMap/RandomIslandGenerator"));
                GameObject.Instantiate(Resources.Load<GameObject>("GlobalMap/AreaManager"));
                CreateTagged(typeof(Camera), "MainCamera");
                Placeholders.Create(typeof(Core.GlobalMap.CameraMover));
            }
            else
            {
                // An island: where the player, the raft (with the saver of what is built on it) and the aggressive mobs come in, the camera, the ground,
                // the island's objects from its map, the saved furniture, and the building controls.
                CreateTagged(null, "PlayerSpawn");
                CreateTagged(typeof(Core.Building.BuildSaver), "RaftSpawn").transform.position = new Vector3(0f, 0f, -14f);
                CreateTagged(null, "AggroMobPoint").transform.position = new Vector3(15f, 0f, 15f);
                CreateTagged(null, "AggroMobPoint").transform.position = new Vector3(-15f, 0f, -15f);
                CreateTagged(typeof(Camera), "MainCamera");
                GameObject.Instantiate(Resources.Load<GameObject>("Island/Ground"));
                Placeholders.Create(typeof(IslandGeneration.IslandMapTool));
                Placeholders.Create(typeof(Core.Building.FurnSaver));
                GameObject.Instantiate(Resources.Load<GameObject>("Island/BuildingUI"));
                if (loaded.name == SceneNames.HomeScene)
                {
                    // The tutorial, with its borders and its targets.
                    Placeholders.Create(typeof(Tutorial.BorderManager));
                    GameObject.Instantiate(Resources.Load<GameObject>("Tutorial/TargetManager"));
                    GameObject.Instantiate(Resources.Load<GameObject>("Tutorial/TutorialManager"));
                }
            }
        }

        private static GameObject CreateTagged(Type componentType, string tag)
        {
            GameObject root = Placeholders.Create(componentType, tag);
            root.tag = tag;
            return root;
        }
    }
}
