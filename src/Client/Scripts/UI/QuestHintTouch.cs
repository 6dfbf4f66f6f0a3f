/*
 * On tap, toggles the shared quest hint panel for the condition given in Setup. The panel is
 * filled only when it is hidden, and it is moved to the front either way. If Setup has not run,
 * the null config makes SetQuestNotification throw, and the toggle lines are skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace SimpleUI.HintShower
{
    public class QuestHintTouchHandler : MonoBehaviour, IPointerDownHandler
    {
        private ConcreteSharedLogic.Modules.QuestModule.QuestConditionObj _questConditionsConfig;
        private GameObject _conditionObj;

        Vector2 _positionDown = new Vector2();

        QuestHintPanelUI _hintPanel;

        // ----------------------------------

        public void Setup(ConcreteSharedLogic.Modules.QuestModule.QuestConditionObj config, GameObject conditionObject)
        {
            _questConditionsConfig = config;
            _conditionObj = conditionObject;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _positionDown = eventData.position;

            _hintPanel = SingletonMonoBehaviour<SimpleUI>.Instance.GetOrCreate<QuestHintPanelUI>();

            // Activity is read before toggling: a hidden panel is filled, then shown; a visible
            // one is simply hidden.
            if (!_hintPanel.isActiveAndEnabled)
            {
                _hintPanel.SetQuestNotification(_questConditionsConfig, _conditionObj);
            }

            _hintPanel.gameObject.SetActive(!_hintPanel.isActiveAndEnabled);

            // Last sibling draws above the other children of the same parent.
            _hintPanel.transform.SetAsLastSibling();
        }
    }
}
