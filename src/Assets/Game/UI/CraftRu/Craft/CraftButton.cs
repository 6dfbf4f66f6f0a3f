/*
 * Main-screen button that opens the craft view and shows a badge with the player's current
 * skill-point count. Start wires three click handlers in order (show the craft view, send
 * analytics, play a sound), caches the skillpoints module and subscribes to point-update events.
 * Update then redraws the badge every frame from the cached count.
 */
using Anal;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using Unity;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
    public class CraftButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _countOfNotif;
        [SerializeField] private GameObject _notifyGameObject;
        [SerializeField] private Button _button;
        
        private SkillpointsModule _skillPoints;
        private CraftModule _craftModule;
        /// <summary>
        /// Cached point total, written only by Start and SkillPointsUpdateHandler, so Update never
        /// queries the module itself.
        /// </summary>
        private int _skillPointsCount;
        
        private void Start()
        {
            _button.onClick.AddListener(SimpleUI.Instance.Show<global::SimpleUI.Craft.CraftView>);
            _button.onClick.AddListener(OnCraftOpenSendAnalitick);
            _button.onClick.AddListener(PlayGUISound);
            _craftModule = UnitySharedLogic.Instance.SharedLogic.Get<CraftModule>();
            _skillPoints = UnitySharedLogic.Instance.SharedLogic.Get<SkillpointsModule>();
            // Seeds the count before any update event arrives, so the badge is right from the
            // first frame.
            _skillPointsCount = (int) _skillPoints.GetPoints();
            UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<SkillPointsUpdateEvent>(SkillPointsUpdateHandler);
        }

        private void OnCraftOpenSendAnalitick()
        {
            AnalManager.OnCraftOpen(UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(), SceneNames.CurrentScene);
        }

        private void SkillPointsUpdateHandler(SkillPointsUpdateEvent eventData)
        {
            _skillPointsCount = (int)_skillPoints.GetPoints();
        }
        
        private void Update()
        {
            // Zero points hides the badge; any other value, negative included, shows it with the
            // number.
            if (_skillPointsCount == 0)
            {
                _notifyGameObject.SetActive(false);
                return;
            }
            _notifyGameObject.SetActive(true);
            _countOfNotif.text = IntToStringCacher.GetString(_skillPointsCount);
        }

        private void PlayGUISound()
        {
            MasterAudio.PlaySound("GUI (1)");
        }
    }
}
