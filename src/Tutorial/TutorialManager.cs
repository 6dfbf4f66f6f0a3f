/*
 * Drives the home-location tutorial as a state machine keyed by TutorialStep. On Start it reads
 * the saved step. If the tutorial is complete or the scene is not HomeLocation, it removes itself.
 * Otherwise it registers one state object for each concrete FSMState subclass found by reflection
 * and resumes at the saved step. States get this component and reach shared helpers through its
 * getters, several of which find or create their object on first use.
 */
using ConcreteSharedLogic.src;
using FSM;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Tutorial
{
    public class TutorialManager : MonoBehaviour
    {
        private FiniteStateMachine<TutorialManager, TutorialStep> FSM;
        public Sprite SmallCircle;
        public Sprite BigCircle;
        public RectTransform BuildButtonRect;
        public RectTransform CloseBuildButtonRect;
        public RectTransform AccessBuildButtonRect;
        public RectTransform BuildingRect;
        public RectTransform BuildingScrollViewRect;
        public RectTransform FurnRect;
        public RectTransform FurnScrollViewRect;
        public RectTransform AttackButtonRect;

        [SerializeField]
        private SimpleUI.BuildingShower _buildingShower;
        [SerializeField]
        private TutorialButtonsManager _tutButtonsManager;
        [SerializeField]
        private GestureManager _tutGestureManager;

        private TargetManager _tutTargetManager;
        private BorderManager _tutBorderManager;
        private TutorialMessage _tutMessageManager;

        private GameObject _playerObj; 

        /// <summary>
        /// The step is reported through Anal.AnalManager, saved in TutorialModule and used to set
        /// up borders before the machine switches state.
        /// </summary>
        public void ChangeStep(TutorialStep newState)
        {
            Anal.AnalManager.TutorialSteps(newState);

            UnitySharedLogic.Instance.SharedLogic.Get<TutorialModule>().SetStep(newState);
            GetBorderManager().SetupBorders(newState);
            FSM.ChangeState(newState);
        }

        public TutorialButtonsManager GetButtonsManager()
        {
            return _tutButtonsManager;
        }

        public GestureManager GetGestureManager()
        {
            return _tutGestureManager;
        }

        /// <summary>
        /// Looked up once and cached. Unity's null check makes it search again if the cached object
        /// was destroyed.
        /// </summary>
        public TargetManager GetTargetManager()
        {
            if (_tutTargetManager == null)
            {
                _tutTargetManager = GameObject.FindObjectOfType<TargetManager>();
            }
            return _tutTargetManager;
        }

        public BorderManager GetBorderManager()
        {
            if (_tutBorderManager == null)
            {
                _tutBorderManager = GameObject.FindObjectOfType<BorderManager>();
            }
            return _tutBorderManager;
        }

        public TutorialMessage GetTutMessageManager()
        {
            if (_tutMessageManager == null)
            {
                // The first call instantiates the prefab from Resources and keeps its
                // TutorialMessage component.
                _tutMessageManager = GameObject.Instantiate(Resources.Load<GameObject>("Singletones/TutorialMessage")).GetComponent<TutorialMessage>();
            }
            return _tutMessageManager;
        }

        public void DestroyObj(GameObject objToDestroy)
        {
            GameObject.Destroy(objToDestroy);
        }

        public GameObject GetPlayerObj()
        {
            return _playerObj;
        }

        public SimpleUI.BuildingShower GetBuildingShower()
        {
            return _buildingShower;
        }

        private void Start()
        {
            var state = UnitySharedLogic.Instance.SharedLogic.Get<TutorialModule>().GetStep();

            if (state == TutorialStep.Completed || SceneNames.CurrentScene != "HomeLocation")
            {
                // Destroy takes effect only at the end of the frame, so disabling first keeps
                // Update from running while FSM is still null.
                enabled = false;
                GameObject.Destroy(this);
                return;
            }

            FSM = new FiniteStateMachine<TutorialManager, TutorialStep>(this);
            // Picks only non-abstract classes in this assembly that derive from
            // FSMState<TutorialManager, TutorialStep>. Activator needs each one to have a public
            // parameterless constructor.
            var types = Assembly.GetExecutingAssembly().GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.IsSubclassOf(typeof(FSMState<TutorialManager, TutorialStep>))).ToArray();

            foreach (var type in types)
            {
                FSM.RegisterState(Activator.CreateInstance(type) as FSMState<TutorialManager, TutorialStep>);
            }

            // Resumes at the saved step, which also applies its borders again.
            ChangeStep(state);

        }

        private void Update()
        {
            FSM.Update();
        }

        public void DestroyThis()
        {
            GameObject.Destroy(this);
        }
    }
}
