/*
 * Holds the HUD's control objects and exposes them read-only to other controllers. In Awake it
 * subscribes to shared-logic events, turning item breakage and level-ups into queued
 * notifications. It also wires the inventory button to open the inventory, report analytics and
 * play a click sound. Notify is static so any code can queue a small notification.
 * NotificationViewData groups timing and start-position values that are set in the inspector.
 */
using UnityEngine;
using System;
using Anal;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;

namespace UI.PlayerControls
{
    /// <summary>
    /// View for controllers of players.
    /// </summary>
    public class HUDView : MonoBehaviour
    {
        // ----------------------------------
        // Class members

        [SerializeField] GameObject _touchpad; // Interface for moving the camera
        [SerializeField] GameObject _joystick; // Assembly for character movement
        [SerializeField] GameObject _maincActionButtonsContainer; // A set of action buttons
        [SerializeField] GameObject _actionButton; // Interface for the weapons
        [SerializeField] GameObject _interactionButton; // Interaction interface with the NPC
        [SerializeField] NotificationViewData _notificationSettings;
        [SerializeField] UnityEngine.UI.Button _inventoryButton;
        [SerializeField] public GameObject TutorMoveHole;
        [SerializeField] public GameObject TutorEyeHole;

        [SerializeField] AimingIndicators _aimingIndicators;
        public AimingIndicators AimingIndicators => _aimingIndicators;
        public GameObject Touchpad => _touchpad;
        public GameObject Joystick => _joystick;
        public GameObject MainActionButtonsContainer => _maincActionButtonsContainer;
        public GameObject ActionButton => _actionButton;
        public GameObject InteractionButton => _interactionButton;
        // ----------------------------------

        void Awake()
        { 
            // Event subscriptions are made in Awake, so notifications start before the first frame
            // of this view.
            SetupNotifications();

            // UnityEvent calls runtime listeners in the order they were added: open inventory,
            // send analytics, then play the sound.
            _inventoryButton.onClick.AddListener
            (
                () =>
                {
                    // GetOrCreate means the first tap instantiates the inventory view; later taps
                    // reuse it.
                    SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.GetOrCreate<SimpleUI.Inventory.InventoryView>().ShowWtihPlayerDoll();
                }
            );
            _inventoryButton.onClick.AddListener(OnInventoryOpenSendAnalitick);
            _inventoryButton.onClick.AddListener(PlayGUISound);
        }
        void OnInventoryOpenSendAnalitick()
        {
            // Reports the player's current level from the experience module along with the current
            // scene name.
            AnalManager.OnInventoryOpen(ConcreteSharedLogic.src.UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(), SceneNames.CurrentScene);
        }

        // Setup events
        private void SetupNotifications()
        {
            ConcreteSharedLogic.src.UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<SomethingBrokenEvent>(SomethingBrokenEventHandler);
            ConcreteSharedLogic.src.UnitySharedLogic.Instance.SharedLogic.EventManager.SubscribeTo<LevelUpEvent>(LevelUpEventHandler);
        }

        // Handler event for the broken item
        private void SomethingBrokenEventHandler(SomethingBrokenEvent eventData)
        {
            // The event carries only an ID, so the item definition is looked up for its name and
            // icon; the text is "<name> <broken text> " with a trailing space.
            GameItem brokenItem = Definitions.Get<GameItem>(eventData.ID);
            Notify(String.Format("{0} {1} ", GameLocalization.Localize(brokenItem.GetNameKey()), GameLocalization.Localize("broken_key")), brokenItem.LoadIcon());
        }

        private void LevelUpEventHandler(LevelUpEvent eventData)
        {
            // Level-up uses the Big notification type and has no icon.
            Notifications.Add(new NotifSettings(GameLocalization.Localize("new_level"), null, NotifType.Big));
        }

        public static void Notify(string text, Sprite icon = null)
        {
            Notifications.Add(new NotifSettings(
                text,
                icon, NotifType.Small));
        }

        private void PlayGUISound()
        {
            // "GUI (1)" is the MasterAudio sound group name that is played.
            MasterAudio.PlaySound("GUI (1)");
        }

    }

    /// <summary>
    /// Inspector-editable settings for notification display: show, delay, hide and movement times,
    /// plus the position movement starts from.
    /// </summary>
    [System.Serializable]
    public class NotificationViewData
    {
        public float ShowTime;
        public float DelayTime;
        public float HideTime;
        public float MovementTime;

        public Vector3 MovementStartPos;
    }
}
