/*
 * Acts as the loading screen between scenes. The loader scene starts logging, analytics and audio,
 * waits until the shared game logic is ready and any open dialog has closed, then loads the target
 * scene in the background while a progress bar and animated dots are shown. The target is kept in
 * a static field because Load and FullReload reload the loader scene itself, and the new instance
 * reads what was stored. When the target becomes active, LoadResources spawns the player, the
 * raft, the minimap marker and any body left at a death spot, then unsubscribes so it runs once
 * per load.
 */
using System.Collections.Generic;
using Core.Character;
using Core.Settings;
using DarkTonic.MasterAudio;
using IslandGeneration;
using MiniMap;
using Networking;
using SharedLogic.Core;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using Tutorial;
using UI;
using UI.PlayerControls;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.SceneManagement;
using Anal;
using UnityEngine.Events;
using SimpleUI.Inventory;
using SimpleUI.Craft;
using SimpleUI.YesNoDialog;
using ConcreteSharedLogic;
using ConcreteSharedLogic.src;
using GALMEZA.Plugins.Splunk;
using TMPro;
using UnityEngine.UI;


namespace Core
{
    public class SceneLoader : MonoBehaviour
    {
        /// <summary>
        /// Static so it survives reloads of the loader scene; Awake creates it only while it is
        /// still null.
        /// </summary>
        public static LogManager LogManager;
        
        [SerializeField]
        private TextMeshProUGUI _versionText;
        
        [SerializeField]
        private TextMeshProUGUI _titleText;
        
        [SerializeField]
        private TextMeshProUGUI _informationText;
        [SerializeField]
        private TextMeshProUGUI _loadingText;
        
        [SerializeField]
        private Image _loadingindicator;
        
        /// <summary>
        /// The scene to open next. Load sets it and FullReload clears it; when it is empty,
        /// InitializeSharedLogic picks a scene from island progress.
        /// </summary>
        private static string _sceneToLoad;

        private const string PlayerSpawnGameStart = "PlayerSpawnGameStart";
        private const string PlayerSpawnTag = "PlayerSpawn";
        private const string RaftSpawnTag = "RaftSpawn";
        /// <summary>
        /// Paths inside a Resources folder, loaded with Resources.Load once the new scene is
        /// active.
        /// </summary>
        private const string DeadPlayerPrefab = "Player/DeadCharacter";
        private const string PlayerPrefab = "Player/Char_arms_RIG";
        private const string RaftPrefab = "Raft/island_raft";
        /// <summary>
        /// The six frames of the title animation. Update moves to the next one every 0.3 seconds,
        /// and the empty last entry makes the dots vanish before the cycle starts over.
        /// </summary>
        private readonly string[] _infoDotsVariants = {".", "..", "...", "....", ".....", ""};

        private string _infoDots;
        private int _infodotNumber;
        private float _timer;

        

        /// <summary>
        /// Each service is started only if it is not already running, because Awake runs again
        /// every time the loader scene is reloaded.
        /// </summary>
        private void Awake()
        {
            var temp = Constants.IsProVersion ? "PRO" : string.Empty;
            _versionText.text = $"v.{Application.version} {temp} {TokenManager.Token}";
            _informationText.text = string.Empty;
            _loadingText.text = string.Empty;

            if (LogManager == null)
            {
                Debug.Log($"initing log manager");
                LogManager = new LogManager();
            }
            
            if (!AnalManager.Inited)
            {
                Debug.Log($"initing analytics manager");
                AnalManager.Init();
            }

            if (!SplunkController.IsSessionStarted)
            {
                Debug.Log($"initing splunk");
                SplunkController.Init();
            }
        }

        private void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // Reads the applied FpsLock key, so a toggle takes effect only after ApplySettings.
            // True gives 60 fps, otherwise 30.
            Application.targetFrameRate = SettingsController.GetSettingsByTypeAsBool(SettingsController.SettingsType.FpsLock) ? 60 : 30;
            // Physics steps once per target frame: 1/60 ≈ 0.0167 s or 1/30 ≈ 0.033 s.
            Time.fixedDeltaTime = 1.0f / Application.targetFrameRate;

            _loadingindicator.fillAmount = 0;

            StartCoroutine(InitializeSharedLogic());

            if (MasterAudio.Instance == null)
            {
                MasterAudio.LoadSingletone();
            }

            SettingsController.UpdateVolumeLevel();
        }
        
        void ProcceedAuthenticationbOnStart(bool result)
        {
            StartCoroutine(InitializeSharedLogic());
        }
        
        private System.Collections.IEnumerator InitializeSharedLogic()
        {
            // Passing true also unloads objects that were already loaded from those bundles.
            AssetBundle.UnloadAllAssetBundles(true);
            
            var unityShared = UnitySharedLogic.Instance;

            // While a dialog is up (the server's: another version, a token it does not know), the loader waits for its button.
            while (!unityShared.IsInitialized || FindObjectOfType<YesNoDialog>() != null)
            {
                yield return null;
            }

            // Each manager is set up only when no instance exists yet, so reloading the loader
            // does not repeat the setup.
            if (!NotificationsManager.HasInstance)
            {
                NotificationsManager.Instance.Setup();
            }
            
            if (!AggroMobManager.HasInstance)
            {
                AggroMobManager.Instance.Setup();
            }
            
            // Does nothing after the first launch, because it returns early once
            // IsQualityOverrided is stored.
            SettingsController.SetDeafultOptions();
            if (string.IsNullOrEmpty(_sceneToLoad))
            {
                var sharedLogic = UnitySharedLogic.Instance.SharedLogic;
                var islandObjectsModule = sharedLogic.Get<IslandObjectsModule>();
                // The field is empty after a fresh start or FullReload. Players who have left the
                // first island go to the global map; everyone else goes to HomeLocation.
                _sceneToLoad = islandObjectsModule.IsFirstIslandExitted() ? "globalMap_1" : "HomeLocation";
            }

            StartCoroutine(LoadScseneAsync());
            // Subscribing right after starting the load is soon enough, because the coroutine
            // yields on asset unloading before the new scene can activate.
            SceneManager.activeSceneChanged += LoadResources;
        }
        
        private void LoadResources(Scene from, Scene to)
        {
            IslandMapTool.Materials.Clear();
            // The global map gets no player, raft or HUD; only the death check below applies
            // there.
            if (to.name != "globalMap_1")
            {
                SimpleUI.SimpleUI.Instance.Show<HUDView>();
                var player = Instantiate(Resources.Load(PlayerPrefab)) as GameObject;

                // The default spawn. A BorderManager in the scene may replace it with the spawn
                // point for the current tutorial step.
                var playerSpawn = GameObject.FindWithTag(PlayerSpawnTag);
                
                var borderManager = FindObjectOfType<BorderManager>();
                if (borderManager != null)
                {
                    var unityShared = UnitySharedLogic.Instance;
                    var sharedLogic = unityShared.SharedLogic;
                    var tutorialModule = sharedLogic.Get<TutorialModule>();
                    var currentTutorialStep = tutorialModule.GetStep();
                    borderManager.SetupBorders(currentTutorialStep);
                    var spawn = borderManager.GetSpawnPoint(currentTutorialStep);
                    if (spawn != null)
                    {
                        playerSpawn = spawn.gameObject;
                    }
                }
                
                player.transform.position = playerSpawn.transform.position;
                player.transform.rotation = playerSpawn.transform.rotation;
                player.gameObject.SetActive(true);

                var raft = Instantiate(Resources.Load(RaftPrefab)) as GameObject;
                var raftSpawn = GameObject.FindWithTag(RaftSpawnTag).transform;
                raft.transform.position = Vector3.zero;
                raft.transform.rotation = Quaternion.identity;
                // With worldPositionStays false, the zero local position and identity rotation are
                // kept, so the raft sits exactly on the RaftSpawn object and moves with it.
                raft.transform.SetParent(raftSpawn, false);
                raft.gameObject.SetActive(true);
                
                // The main camera carries the player's minimap marker; this check stops a second
                // receiver from being added.
                if(Camera.main.gameObject.GetComponent<MiniMapReceiver>()==null)
                {
                    var receiver = Camera.main.gameObject.AddComponent<MiniMapReceiver>();
                    receiver._isOrigin = true;
                    receiver._mapUnit._sprite = MiniMapReceiver.GetMiniMapSprite("pers");
                }                
            }

            var unitySharedLogic = UnitySharedLogic.Instance;
            var sharedLogicCore = unitySharedLogic.SharedLogic;
            var dieInfo = sharedLogicCore.Get<IslandObjectsModule>().GetDieInfo();
            // Runs for every scene, the global map included, but a body is spawned only in the
            // scene where the stored death happened.
            if (dieInfo != null && dieInfo.IslandName == to.name)
            {
                var player = Instantiate(Resources.Load(DeadPlayerPrefab)) as GameObject;
                RaycastHit result;
                result = new RaycastHit();
                var position = dieInfo.DieCoords.ToVector3();
                // Casts straight down from the death coordinates so the body lands on the ground
                // below. If nothing is hit, the raw coordinates are used.
                if (Physics.Raycast(position, - Vector3.up, out result))
                {
                    player.transform.position = result.point;
                }
                else
                {
                    player.transform.position = dieInfo.DieCoords.ToVector3();
                }

                var playerComponent = player.GetComponent<DeadPlayer>();
                // Passes the inventory id that was stored with the death.
                playerComponent.Setup(dieInfo.InventoryId);
            }

            // Removing the handler makes it run once per load; InitializeSharedLogic subscribes it
            // again for the next load.
            SceneManager.activeSceneChanged -= LoadResources;
        }

        /// <summary>
        /// Runs once, after the first scene loads at startup. If play began in any other scene, it
        /// is sent through the loader so the services above start first.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void SceneLoadHandler()
        {
            var sceneName = SceneManager.GetActiveScene().name;

            if (string.IsNullOrEmpty(sceneName) || sceneName == nameof(SceneLoader) ||
                sceneName == "PrivacyPolicy")
            {
                return;
            }

            Load(sceneName);
        }

        public static void Load(string sceneName)
        {
            // Stored before the loader scene is requested so the fresh SceneLoader can find it.
            // LoadScene completes on the next frame, so the lines after it still run here.
            _sceneToLoad = sceneName;
            // Progress is saved before the current scene is left.
            UnitySharedLogic.Instance.Save();
            SceneManager.LoadScene(nameof(SceneLoader));
            var core = UnitySharedLogic.Instance.SharedLogic;
            if (core == null)
            {
                return;
            }

            var statisticModule = core.Get<StatisticModule>();
            // Counts one Travel action for the target scene.
            statisticModule.StoreStatitic(ActionType.Travel, sceneName, 1);
        }

        private System.Collections.IEnumerator LoadScseneAsync()
        {
            var asunc = Resources.UnloadUnusedAssets();
            while (!asunc.isDone)
            {
                yield return null;
            }
            _loadingText.text = string.Empty;
            _loadingindicator.fillAmount = 0;

            // While activation is held back, Unity stops progress at 0.9, which is why the loop
            // below ends there and not at 1.
            var async = SceneManager.LoadSceneAsync(_sceneToLoad);
            async.allowSceneActivation = false;
            
            while (async.progress < 0.9f)
            {
                _loadingindicator.fillAmount = async.progress;
                yield return null;
            }

            // The bar shows as nearly full while the UI is prepared and before activation is
            // allowed.
            _loadingindicator.fillAmount = 0.98f;
                        
            // All views are closed and the common ones preloaded before the new scene activates.
            SimpleUI.SimpleUI.Instance.CloseAll();
            SimpleUI.SimpleUI.Instance.Preload<InventoryView>();
            SimpleUI.SimpleUI.Instance.Preload<CraftView>();
            SimpleUI.SimpleUI.Instance.Preload<ShopManagerUI>();
            SimpleUI.SimpleUI.Instance.Preload<CoinsShopUI>();
            SimpleUI.SimpleUI.Instance.Preload<ShowDamageUI>();

            var fadeView = SimpleUI.SimpleUI.Instance.GetOrCreate<FadeView>();
            // Fades out over two seconds, then deactivates the fade view.
            fadeView.Show(2f, () =>
            {
                fadeView.gameObject.SetActive(false);
            }, FadeView.FadeType.FadeOut);

            // Island scenes only: records entry in the shared logic and sends analytics with the
            // player's level.
            if (_sceneToLoad != "globalMap_1")
            {
                SimpleUI.SimpleUI.Instance.Preload<HUDView>();
                var unityShared = UnitySharedLogic.Instance;
                var sharedLogic = unityShared.SharedLogic;
                var islandObjectsModule = sharedLogic.Get<IslandObjectsModule>();
                islandObjectsModule.EnterIsland(_sceneToLoad);
                var experienceModule = UnitySharedLogic.Instance.SharedLogic.Get<ConcreteSharedLogic.Modules.ExperienceModule>();
                var lvl = experienceModule.GetLvl();
                AnalManager.OnEnterIsland(_sceneToLoad, lvl);
            }

            // The scene switches once loading has finished, which raises activeSceneChanged and so
            // runs LoadResources.
            async.allowSceneActivation = true;
            
            if (Constants.IsProVersion)
            {
                var unityShared = UnitySharedLogic.Instance;
                var sharedLogic = unityShared.SharedLogic;
                var tutorialModule = sharedLogic.Get<TutorialModule>();
                var pro = sharedLogic.Get<ProVersionModule>();
                var tutorialCompleted = tutorialModule.IsTutorialCompleted();
                // The gift dialog appears only in the pro build, after the tutorial is done, and
                // only when GetStartGift returns true.
                if (tutorialCompleted
                    && pro.GetStartGift())
                {
                    
                    YesNoDialog.Show(GameLocalization.Localize("start_gift_title"), 
                        GameLocalization.Localize("start_gift_description"), GameLocalization.Localize("ok_key"));
                }
            }
        }

        /// <summary>
        /// Tears down networking, singletons and the token, then reopens the loader from scratch.
        /// Clearing _sceneToLoad after LoadScene still works because the switch happens on the next
        /// frame, and the empty value makes InitializeSharedLogic choose the scene again.
        /// </summary>
        public static void FullReload()
        {
            UnitySharedLogic.Instance.StopNetwork();
            SingletonMonoBehaviours.DestroyAll();
            TokenManager.Reset();
            SceneManager.LoadScene(nameof(SceneLoader));
            _sceneToLoad = string.Empty;
            Character.FirstPersonHands.FirstPersonControl.IsLockMove = false;
        }

        private void Update()
        {
            // Example: with _infodotNumber at 5 the title ends with no dots, and the next tick
            // wraps to 0, which shows one dot.
            _infoDots = _infoDotsVariants[_infodotNumber];
            _timer += Time.deltaTime;
            if (_timer > 0.3f)
            {
                if (_infodotNumber == _infoDotsVariants.Length - 1)
                {
                    _infodotNumber = 0;
                }
                else
                {
                    _infodotNumber++;
                }

                _timer = 0;
            }

            _titleText.text = GameLocalization.Localize("loading_islands_key") + _infoDots;
            var unityShared = UnitySharedLogic.Instance;
            // Shows the shared logic's own status text until it is initialized.
            _informationText.text = unityShared.IsInitialized ? GameLocalization.Localize("generate_island_objects_key") : unityShared.InfoStatus;
        }
    }
}
