/*
 * Runs one fishing session as a chain of coroutines, started when the event manager raises
 * onStartFishing and skipped when it raises onEquip. A cork is spawned and arcs forward until it
 * meets water, then the code waits a random 3 to 9 seconds for a bite and gives the player one
 * second to call Pull before the session fails. After Pull, a swipe meter is moved by player input
 * and by the pull of a randomly chosen fish; reaching +15 catches the fish and falling below -15
 * loses it. The fields pulled, isDeep and isSkiped are shared between the coroutines and
 * Pull/SkipFishing, and each session resets them when it starts. While the tutorial flag in
 * PlayerPrefs is positive, the bite never times out and the meter cannot fall below 5, so a
 * tutorial session ends only in a catch or a skip.
 */
using System;
using GALMEZA.Patterns;
using UnityEngine;
using System.Collections;

namespace Fishing
{
    public class FishingSystem : Singleton<FishingSystem>
    {
        /// <summary>
        /// PlayerPrefs key under which FishEdu stores the tutorial flag.
        /// </summary>
        public const string FISH_EDU_KEY = "fedu";

        [Header("Skip button:")]
        [SerializeField] private GameObject skipBtn;
        [Header("Панель для подсекания:")]
        [SerializeField] private GameObject panelPull;

        [Header("Панель для свайпа и индикации:")]
        [SerializeField] private GameObject panelSwipe;

        [Header("Обучающая панель для подсекания:")]
        [SerializeField] private GameObject panelEduPull;

        [Header("Обучающая панель для свайпа:")]
        [SerializeField] private GameObject panelEduSwipe;

        [Header("Движущаяся часть индикации:")]
        [SerializeField] private RectTransform panelIndicator;

        [Header("Префаб поплавка:")]
        [SerializeField] private GameObject corkPref;

        /// <summary>
        /// Copied from IsFishTutorualActive when a session starts, so clearing FishEdu mid-session
        /// only affects the next session.
        /// </summary>
        private bool isEdu;
        private Transform corkTrans;
        private Transform player;
        /// <summary>
        /// Set by Pull; switches CorckOnWater from the bite phase to the swipe phase.
        /// </summary>
        private bool pulled;
        /// <summary>
        /// Loop flag for CorckOnWater, set true by either end-of-fishing method.
        /// </summary>
        private bool isDeep;
        private LineRenderer trailCork;

        [Header("Вероятность потери крючка:")]    
        [Range(0f, 1f)]
        [SerializeField] private float chanseToLoseHook = 0.3f;
        /// <summary>
        /// Catch candidates, one picked uniformly per session. On a catch, the mass is passed on to
        /// the inventory, and the speed is how many meter units per second the fish drags the meter
        /// down.
        /// </summary>
        [SerializeField] [Header("Варианты рыб:")]
        private FishType[] fishTypes =
        {
            new FishType("Smallest", 1, 4.0f),
            new FishType("Small", 2, 7.0f),
            new FishType("Middle", 3, 10.0f),
            new FishType("Big", 4, 16.0f),
            new FishType("Huge", 5, 22.0f),
        };

        /// <summary>
        /// Scales the vertical touch axis before it is multiplied by frame time.
        /// </summary>
        [SerializeField] [Header("Чувствительность свайпа:")]
        private float swipeSens = 10.0f;
        /// <summary>
        /// Number of ancestors above the line renderer that BendFunc rotates.
        /// </summary>
        [SerializeField] [Header("Сегменты удочки (гнущиеся):")]
        private int bendNum = 4;
        [Header("Сила изгиба удочки:")]
        [SerializeField] private float bendForce = 1.0f;

        /// <summary>
        /// Set by SkipFishing; WaitForFish checks it every frame, and CorckOnWater checks it once
        /// when it starts.
        /// </summary>
        private bool isSkiped;

        /// <summary>
        /// The running session, null when idle; SetFishing uses it to refuse a second session.
        /// </summary>
        private IEnumerator startFishing;
        /// <summary>
        /// Cork flight coroutine, kept so Flying can stop itself.
        /// </summary>
        private IEnumerator _flying;

        [Serializable]
        public struct FishType
        {
            [Header("Имя рыбы:")]
            public string fishName;
            [Header("Масса рыбы:")]
            public int fishMass;
            [Header("Скорость рыбы:")]
            public float fishSpeed;

            public FishType(string name, int mass, float speed)
            {
                fishName = name;
                fishMass = mass;
                fishSpeed = speed;
            }
        }

        [Header("Обучающие подсказки")]
        [SerializeField] private static readonly string[] eduStrings =
        {
            "Wait for a bite",
            "Biting, hooking",
            "Caught now pull",
            "fish caught",
        };

        /// <summary>
        /// While enabled, a start request begins a session and an equip event skips the running
        /// one.
        /// </summary>
        private void OnEnable()
        {
            GameEvents.EventManager.Instance.onStartFishing += SetFishing;
            GameEvents.EventManager.Instance.onEquip += SkipFishing;
        }

        private void OnDisable()
        {
            GameEvents.EventManager.Instance.onStartFishing -= SetFishing;
            GameEvents.EventManager.Instance.onEquip -= SkipFishing;
        }

        /// <summary>
        /// Defaults to 1 when the key is absent, so a fresh install starts with the tutorial
        /// active; it is written as 0 after the first tutorial catch.
        /// </summary>
        public float FishEdu
        {
            get { return PlayerPrefs.GetFloat(FISH_EDU_KEY, 1f); }
            set { PlayerPrefs.SetFloat(FISH_EDU_KEY, value); }
        }

        public bool IsFishTutorualActive
        {
            get { return FishEdu > 0f; }
        }

        /// <summary>
        /// Tutorial hooks: the wait event is raised every bite-phase frame in the tutorial, the tap
        /// event on every Pull, and the swipe event on the tutorial catch.
        /// </summary>
        public static event Action OnTutorialWaitTap;
        public static event Action OnTutorialCompleteTap;
        public static event Action OnTutorialCompleteSwipe;

        /// <summary>
        /// Starts only when no session is running, and looks up the object tagged "Player", which
        /// CorkCreating and the animator wait need.
        /// </summary>
        private void SetFishing()
        {
            if (startFishing == null)
            {
                if (IsFishTutorualActive) {
                    isEdu = true;
                }
                else
                {
                    isEdu = false;
                }
                player = GameObject.FindGameObjectWithTag("Player").transform;
                startFishing = StartFishing();
                StartCoroutine(startFishing);
            }
        }

        /// <summary>
        /// Marks the running session as skipped; with no session it clears the flag, so a later
        /// session does not start already skipped.
        /// </summary>
        public void SkipFishing(int id = 0)
        {
            GoogleAnalyticsService.SendEvent("System", "Fishing Skip", "Fishing", 1);
            if (startFishing != null)
            {
                isSkiped = true;
            }
            else {
                isSkiped = false;
            }
        }

        /// <summary>
        /// Order: reset the shared flags, spawn the cork and start its flight, wait until animator
        /// layer 1 reaches "FishingIdle", show the skip button only during the bite wait, then run
        /// the bite and swipe phases. Destroying the cork at the end also ends Flying, whose loop
        /// runs while the cork exists, and clearing startFishing lets the next session start.
        /// </summary>
        private IEnumerator StartFishing()
        {
            GoogleAnalyticsService.SendEvent("System", "Fishing Start", "Fishing", 1);
            DevToDev.CustomEventParams eventParams = new DevToDev.CustomEventParams();
            eventParams.AddParam("level", PlayerStats.CurrentLevel);
            DevToDev.DevToDevOneTimeEvent singleEvent = new DevToDev.DevToDevOneTimeEvent("fishing_dtd", "First fishing complete", eventParams).Send();
            DevToDev.Analytics.CustomEvent("Rod throwing");
            pulled = false;
            isDeep = false;
            isSkiped = false;
            Animator anim = player.GetComponent<Animator>();
            CorkCreating();
            _flying = Flying();
            StartCoroutine(_flying);
            while (!anim.GetCurrentAnimatorStateInfo(1).IsName("FishingIdle")) {
                yield return null;
            }
            skipBtn.SetActive(true);

            yield return WaitForFish();
            skipBtn.SetActive(false);
            if (isEdu) {
                panelEduPull.SetActive(true);
                panelEduSwipe.SetActive(true);
            }
            panelPull.SetActive(true);
            yield return CorckOnWater();
            panelPull.SetActive(false);
            panelSwipe.SetActive(false);
            Destroy(corkTrans.gameObject);
            startFishing = null;
        }

        private IEnumerator CorckOnWater()
        {
            // A skip during the wait ends the session here as a failure, without the hook-loss
            // roll in EndOfFishingBad.
            if (isSkiped)
            {
                isSkiped = false;
                panelEduPull.SetActive(false);
                panelEduSwipe.SetActive(false);
                StartCoroutine(PlayerAttack.instance.FishingDelay());
                GameEvents.EventManager.Instance.OnFinishFishing(false);
                yield break;
            }
            // vertAxis is the meter value, biteTime counts seconds since the bite, and swipeDelay
            // holds the time of the last frame before Pull.
            float vertAxis = 0f;
            float biteTime = 0f;
            // The int overload of Random.Range excludes its maximum, so every index of fishTypes
            // can be chosen.
            int fishNum = UnityEngine.Random.Range(0, fishTypes.Length);
            float swipeDelay = 0f;
            while (!isDeep)
            {
                yield return null;
                float deltaTime = Time.deltaTime;

                if (pulled)
                {
                    panelSwipe.SetActive(true);
                    panelPull.SetActive(false);
                    // With bendForce 1, the rod angle swings between -3.5 and 6.5 degrees during
                    // the fight.
                    BendFunc(bendForce * 1.5f + Mathf.Sin(Time.time)*5f);
                    // Input and fish drag start only 1.5 seconds after Pull, because swipeDelay
                    // was last set on the final bite-phase frame. For example, with no input,
                    // Smallest at speed 4 drags the meter from 0 to -15 in 3.75 seconds, and Huge
                    // at 22 does it in about 0.68 seconds.
                    if (Time.time - swipeDelay > 1.5f)
                    {
                        vertAxis -= CnControls.CnInputManager.GetAxis("MouseTouchY") * swipeSens * deltaTime;
                        vertAxis -= deltaTime * fishTypes[fishNum].fishSpeed;
                    }
                    // In the tutorial the fish drag is applied a second time, but the clamp keeps
                    // the meter at 5 or above. The meter therefore jumps to 5 on the first pulled
                    // frame, and the -15 loss cannot be reached.
                    if (isEdu)
                    {
                        vertAxis -= deltaTime * fishTypes[fishNum].fishSpeed;
                        if (vertAxis < 5)
                        {
                            vertAxis = 5f;
                        }
                    }
                    // Crossing +15 catches the fish, and the true returned from EndOfFishingGood
                    // ends the loop. In the tutorial it also clears FishEdu, so later sessions run
                    // without the tutorial.
                    if (vertAxis > 15f)
                    {
                            Debug.Log(fishTypes[fishNum].fishName);
                        isDeep = EndOfFishingGood(fishTypes[fishNum].fishMass);
                        if (isEdu)
                        {
                            panelEduPull.SetActive(false);
                            panelEduSwipe.SetActive(false);
                            FishEdu = 0.0f;
                            if (OnTutorialCompleteSwipe != null)
                            {
                                OnTutorialCompleteSwipe();
                            }
                        }
                    }
                    else if (vertAxis < -15f)
                    {
                            Debug.Log(fishTypes[fishNum].fishName);
                            isDeep = EndOfFishingBad();
                    }
                    // Maps -15..15 onto a scale of 0..1; for example, 0 gives 0.5, 5 gives about
                    // 0.67 and 15 gives 1.
                    panelIndicator.localScale = new Vector3(1f, (vertAxis + 15f) / 30f, 1f);
                }
                else
                {
                    // biteTime grows by frame time, so the player has one second to Pull before
                    // the session fails; the tutorial subtracts the same amount back, which keeps
                    // it at 0.
                    biteTime += deltaTime;
                    // Bobs the cork with a vertical velocity of 1.5 units per second following a
                    // cosine.
                    corkTrans.position += Vector3.up * Mathf.Cos(Time.time * 20f) * 1.5f * deltaTime;
                    BendFunc(bendForce * 1.2f + Mathf.Sin(Time.time * 5f) * 2.5f);
                    if (isEdu)
                    {
                        biteTime -= deltaTime;
                        if (OnTutorialWaitTap != null)
                        {
                            OnTutorialWaitTap();
                        }
                    }
                    if (biteTime > 1f)
                    {
                        isDeep = EndOfFishingBad();
                    }
                    // Records the last bite-phase frame time, which sets the start of the
                    // 1.5-second delay above.
                    swipeDelay = Time.time;
                }
            }
        }

        /// <summary>
        /// Waits a random whole number of seconds from 3 to 9, ending early once isSkiped is set.
        /// </summary>
        private IEnumerator WaitForFish()
        {
            int waitForFish = UnityEngine.Random.Range(3, 10);
            for (float waitTimer = 0; waitTimer < waitForFish && !isSkiped; waitTimer += Time.deltaTime)
            {
                yield return null;
            }
        }

        /// <summary>
        /// At each end of frame, moves the cork 0.75 along its forward plus 0.1 down and turns it
        /// to face the new point, so its forward tilts further down every step and the path curves
        /// into an arc. A raycast over the step length stops the cork on an object with GameWater;
        /// any other hit is passed through. Until the cork is destroyed, the line runs from the
        /// line renderer's own transform to the cork; afterwards it collapses to the origin and the
        /// rod is straightened.
        /// </summary>
        private IEnumerator Flying()
        {
            bool isFlying = true;
            BendFunc(bendForce);
            while (corkTrans)
            {
                yield return new WaitForEndOfFrame();
                if (isFlying && corkTrans)
                {
                    Vector3 deltaPos = corkTrans.forward * 0.75f + Vector3.down * 0.1f;
                    Vector3 newPos = corkTrans.position + deltaPos;
                    corkTrans.LookAt(newPos);
                    float speed = Vector3.Distance(corkTrans.position, newPos);
                    RaycastHit hit;
                    if (Physics.Raycast(corkTrans.position, corkTrans.forward, out hit, speed))
                    {
                        if (hit.transform.GetComponent<GameWater>())
                        {
                            // Keeps the hit's x and z and sets y to 10, since hit.point.y minus
                            // (hit.point.y - 10) is always 10.
                            corkTrans.position = hit.point - Vector3.up * (hit.point.y - 10);
                            isFlying = false;
                        } 
                        else
                        {
                            corkTrans.position += deltaPos;
                        }
                    }
                    else
                    {
                        corkTrans.position += deltaPos;
                    }
                }
                if (corkTrans)
                {
                    trailCork.SetPosition(1, corkTrans.position);
                    trailCork.SetPosition(0, trailCork.transform.position);
                }
            }
            trailCork.SetPosition(1, Vector3.zero);
            trailCork.SetPosition(0, Vector3.zero);
            BendFunc(0f);
            StopCoroutine(_flying);
        }

        /// <summary>
        /// Starting at the line renderer's parent, sets the z rotation of bendNum successive
        /// ancestors to the same angle; the hierarchy needs at least that many ancestors above the
        /// line renderer.
        /// </summary>
        private void BendFunc(float bendForce)
        {
            Transform childRot = trailCork.transform.parent;
            for (int i = 0; i < bendNum; i++)
            {
                childRot.localEulerAngles = Vector3.forward * bendForce;
                childRot = childRot.parent;
            }
        }

        /// <summary>
        /// Spawns the cork 5 units above the player with the player's rotation, so Flying launches
        /// it along the player's forward. The trail uses world space because Flying writes world
        /// coordinates into it.
        /// </summary>
        private void CorkCreating()
        {
            corkTrans = Instantiate(corkPref).transform;
            corkTrans.rotation = player.rotation;
            trailCork = player.GetComponentInChildren<LineRenderer>();
            trailCork.useWorldSpace = true;
            corkTrans.position = player.position + Vector3.up * 5.0f;
        }

        /// <summary>
        /// Moves the session to the swipe phase and raises the tutorial tap event; pulled is reset
        /// when each session starts, so a call made before a session has no lasting effect.
        /// </summary>
        public void Pull()
        {
            pulled = true;
            DevToDev.Analytics.CustomEvent("Biting");
            if (OnTutorialCompleteTap != null)
            {
                OnTutorialCompleteTap();
            }
        }

        /// <summary>
        /// Reports the failure, removes one of item 16 with probability chanseToLoseHook, starts
        /// the player's fishing delay and returns true, which ends the caller's loop.
        /// </summary>
        private bool EndOfFishingBad()
        {
            GoogleAnalyticsService.SendEvent("System", "Fishing Fail", "Fishing", 1);
            GameEvents.EventManager.Instance.OnFinishFishing(false);
            if (chanseToLoseHook > UnityEngine.Random.Range(0f, 1f))
            {
                InventoryDB.inventoryDB.RemoveItem(16, 1);
                ItemsLogManager.instance.AddLog(16, 0);
            }

            StartCoroutine(PlayerAttack.instance.FishingDelay());
            return true;
        }

        /// <summary>
        /// The parameter receives the fish mass, which becomes the second argument of AddItem and
        /// AddLog for item 11; for example, Huge passes 5. Returns true to end the loop.
        /// </summary>
        private bool EndOfFishingGood(int fishNum)
        {
            GoogleAnalyticsService.SendEvent("System", "Fishing Complete", "Fishing", 1);
            GameEvents.EventManager.Instance.OnFinishFishing(true);
            InventoryDB.inventoryDB.AddItem(11, fishNum, true);
            ItemsLogManager.instance.AddLog(11, fishNum);
            StartCoroutine(PlayerAttack.instance.FishingDelay());
            DevToDev.Analytics.CustomEvent("Fish hooking");
            return true;
		}
	}
}
