/*
 * Fills one condition row of a quest details view with an icon, localized text, colour-coded
 * progress and a hint button bound to the condition.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestConditionUI : MonoBehaviour
{
   [SerializeField] private TextMeshProUGUI _condText;
   [SerializeField] private TextMeshProUGUI _counterText;
   [SerializeField] private SimpleUI.HintShower.QuestHintTouchHandler _tipButton;
   [SerializeField] private Image _condImage;
   
   [SerializeField] private bool _isOnHud;

   public void SetCondition(int counterHave, ConcreteSharedLogic.Modules.QuestModule.QuestConditionObj condition)
   {
      // Red below the target and white once reached, clamped to the target; 4 of 3 renders as a
      // white 3 followed by /3 in the fixed colour.
      var hexCol = "<color=#FF0000>";
      if (counterHave >= condition.Counter)
      {
         hexCol = "<color=#FFFFFF>";
         counterHave = condition.Counter;
      }
     

      var sp = ConcreteSharedLogic.src.Items.GameItem.LoadIcon(condition.IconName);
      if (!_isOnHud)
         _condImage.sprite = sp;
      _condText.text = string.Format("{0} ", GameLocalization.Localize(condition.ConditionInfo));
      _counterText.text =string.Format("{0}{1}<color=#E2DBC8>/{2}",hexCol, counterHave, condition.Counter);
      _tipButton.Setup(condition, gameObject);

      

   }
}
