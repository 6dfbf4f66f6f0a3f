using System;
using System.Collections.Generic;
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
            Start(SceneNames.LoadingScene);
        }

        // Loads the given first scene: the older version's build starts at its menu, "MainMenu".
        public static void Start(string firstScene)
        {
            SceneManager.activeSceneChanged += CreateRoots;
            SceneManager.sceneLoaded -= CreateAdditiveRoots;
            SceneManager.sceneLoaded += CreateAdditiveRoots;
            SceneManager.LoadScene(firstScene);
        }

        // A scene of the older version loaded beside the active one: its roots wake in the active scene, as in Unity, and belong to it.
        public static void CreateAdditiveRoots(Scene loaded, LoadSceneMode mode)
        {
            List<GameObject> roots = mode == LoadSceneMode.Additive ? CreateOlderRoots(loaded.name) : null;
            foreach (GameObject root in roots ?? new List<GameObject>())
            {
                SceneManager.MoveGameObjectToScene(root, loaded);
            }
        }

        public static void CreateRoots(Scene previous, Scene loaded)
        {
            // A scene that holds its roots already was loaded beside another and is made the active one.
            if (loaded.rootCount > 0 || CreateOlderRoots(loaded.name) != null)
            {
                return;
            }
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
                // The camera looks down at the raft along its mover's offset, at the mover's resting field of view; the mover only moves it.
                Camera camera = CreateTagged(typeof(Camera), "MainCamera").GetComponent<Camera>();
                camera.transform.rotation = Quaternion.LookRotation(new Vector3(-10f, -102.1f, 135f));
                camera.fieldOfView = 14f;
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
                    // The tutorial's borders and its targets (the tutorial itself is a part of the HUD, beside the buttons it leads through).
                    Placeholders.Create(typeof(Tutorial.BorderManager));
                    GameObject.Instantiate(Resources.Load<GameObject>("Tutorial/TargetManager"));
                }
                else if (loaded.name == "EventIsland_1")
                {
                    // The event island has no fixed map: its island is generated. The player comes ashore near its south
                    // shore and the raft lies on the water beside it.
                    Load("Island/GeneratedIsland");
                    GameObject.FindWithTag("PlayerSpawn").transform.position = new Vector3(0f, 0f, -120f);
                    GameObject.FindWithTag("RaftSpawn").transform.position = new Vector3(0f, 0f, -132f);
                }
                else if (loaded.name == "TraderIsland")
                {
                    // The trader stands where the player comes ashore.
                    Load("Island/Trader");
                }
            }
        }

        // The older version's scenes: the menu (the two promos, the privacy policy, the ads, the save slot and the cross-promotion's banner), the loading scene, the game scene,
        // the older promo's banner, the helper's hints and the new game comics; null for another scene.
        private static List<GameObject> CreateOlderRoots(string sceneName)
        {
            switch (sceneName)
            {
                case "MainMenu":
                    return new List<GameObject>
                    {
                        Placeholders.Create(typeof(GALMEZA.Banners.BannerController)), Placeholders.Create(typeof(GALMEZA.CrossPromo.BannerController)),
                        Placeholders.Create(typeof(Core.PrivacyPolicy.PrivacyPolicyController)), Placeholders.Create(typeof(Advertise.AdvertiseService)),
                        Placeholders.Create(typeof(LevelLoader)), Load("MainMenu/SaveSlot1"), Load("MainMenu/PromoBanner")
                    };
                case "loadingScene":
                    return new List<GameObject> { Load("loadingScene/Loader") };
                case "GameScene":
                    return new List<GameObject>
                    {
                        Load("GameScene/Unloader"), Placeholders.Create(typeof(SaveController)), Placeholders.Create(typeof(MatrixManager)),
                        Load("GameScene/Player"), Load("GameScene/GameCanvas")
                    };
                case "Banner":
                    return new List<GameObject> { Load("Banner/BannerListener") };
                case "Message Helper":
                    return new List<GameObject> { Load("UI/Helper/MessageHelper") };
                case "Comics":
                    return new List<GameObject> { Placeholders.Create(typeof(GameUI.Comics.ComicsUIView)), Placeholders.Create(typeof(Comics.ComicsController)) };
                default:
                    return null;
            }
        }

        private static GameObject Load(string path)
        {
            return GameObject.Instantiate(Resources.Load<GameObject>(path));
        }

        private static GameObject CreateTagged(Type componentType, string tag)
        {
            GameObject root = Placeholders.Create(componentType, tag);
            root.tag = tag;
            return root;
        }
    }
}
