/*
 * Shows the player's level in a TextMeshPro label by reading it from the shared-logic experience
 * module once per frame.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using TMPro;
using UnityEngine;

namespace SimpleUI.Inventory
{
    public class LevelAndNameView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _level;
        [SerializeField] private TextMeshProUGUI _playerName;

        private ExperienceModule _playerStats;
        
        void Start()
        {
            // Start runs before the first Update, so the module is fetched before Update reads it.
            _playerStats = UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>();
        }

        void Update()
        {
           _level.text = IntToStringCacher.GetString( _playerStats.GetLvl());
        }
    }
}
