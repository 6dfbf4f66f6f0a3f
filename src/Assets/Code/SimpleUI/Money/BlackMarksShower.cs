/*
 * Shows the current black mark amount as text. The module is fetched once in Start, and the label
 * is rewritten every frame through IntToStringCacher.
 */
using ConcreteSharedLogic.src;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;

namespace SimpleUI.Money
{
    public class BlackMarksShower : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _moneyCount;

        
        private BlackMarkModule _blackMarkModule; 

        void Start()
        {
            _blackMarkModule = UnitySharedLogic.Instance.SharedLogic.Get<BlackMarkModule>();
        }

        private void Update() {
            _moneyCount.text = IntToStringCacher.GetString((int)_blackMarkModule.GetMarksAmount());
        }
    }
}
