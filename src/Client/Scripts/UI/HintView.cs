/*
 * Shows one shared tooltip for a GameItem. ShowFor fetches or creates the view through the
 * SimpleUI singleton and writes a localized, upper-cased title, then sets the width from the title
 * text. It then appends stat lines that depend on the item's subtype, sets the height from the
 * description, and places the hint above the touch point, or beside it when it would pass the top
 * of the screen. The static _instance is shared by every call, and Hide destroys the view through
 * SimpleUI. When the view was just created, ShowFor runs once more with the original position, so
 * the whole layout is computed a second time on the existing instance.
 */
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ConcreteSharedLogic.src.Items;
using Random = UnityEngine.Random;

namespace SimpleUI.HintShower
{
    /// <summary>
    /// Hint.
    /// </summary>
    public class HintView : MonoBehaviour
    {
        // ----------------------------------
        // Class members

        private static HintView _instance;

        [SerializeField] private TextMeshProUGUI _titleText;    // title text
        [SerializeField] private TextMeshProUGUI _descriptionText;  // description text
        [SerializeField] private Image _backgroundImage; // background

        /// <summary>
        /// One "label : value" line per stat, filled by AppendFormat in the item-type branches
        /// below.
        /// </summary>
        private const string ParamFormat = "{0} : {1}";
        private static float CachedYToScale;
        /// <summary>
        /// Gap between the touch point and the hint on both axes, one tenth of screen height taken
        /// when the static fields initialize; for example, a screen 1080 high gives 108.
        /// </summary>
        private static float SizeDeltaPosX = Screen.height / 10f;
        private static float SizeDeltaPosY = Screen.height / 10f;

        // ----------------------------------

        private enum ShowVariant : int
        {
            Left = 0,
            Right = 1,
            Top = 2,
        }

        // ----------------------------------
        // FOR client item 
        public static void ShowFor(GameItem item, Vector2 position, float backgroundAlpha = 0.6f)
        {
            // position is rewritten by the placement code, so the untouched value is kept for the
            // second pass at the end.
            Vector2 savedPos = position;

            bool wasNew = false;
            // Unity's overloaded == also reports a destroyed object as null, so after Hide the
            // next call creates a fresh view.
            if (_instance == null)
            {
                _instance = SingletonMonoBehaviour<SimpleUI>.Instance.GetOrCreate<HintView>();
                wasNew = true;
            }
            SingletonMonoBehaviour<SimpleUI>.Instance.Show<HintView>();

            // Color is a struct, so it is copied, its alpha changed, and then assigned back.
            var c = SingletonMonoBehaviour<SimpleUI>.Instance.Get<HintView>()._backgroundImage.color;
            c.a = backgroundAlpha;
            SingletonMonoBehaviour<SimpleUI>.Instance.Get<HintView>()._backgroundImage.color = c;

            _instance._titleText.ForceMeshUpdate();
            _instance._descriptionText.ForceMeshUpdate();



            _instance._titleText.text = GameLocalization.Localize(item.GetNameKey()).ToUpperInvariant();

            var titleRt = _instance._titleText.GetComponent<RectTransform>();

            _instance._titleText.ForceMeshUpdate();
            _instance._descriptionText.ForceMeshUpdate();

            // Width is the title's horizontal insets plus the full text width (extents times two),
            // raised to at least _minSizeX; for example, insets 20+20 and extents.x 100 give 240,
            // which becomes 315.
            float textOffset = Mathf.Abs(titleRt.offsetMin.x) + Mathf.Abs(titleRt.offsetMax.x);
            float newX = textOffset + _instance._titleText.bounds.extents.x * 2;
            if (newX < _instance._minSizeX)
            {
                newX = _instance._minSizeX;
            }          
            Vector2 containerOldSizeDelta = _instance.GetComponent<RectTransform>().sizeDelta;
            // Only the width is applied here; the height keeps its old value until the description
            // has been measured below.
            _instance.GetComponent<RectTransform>().sizeDelta = new Vector2(newX, containerOldSizeDelta.y);


            /////////////////////////////////////////////////////////
            _instance._descriptionText.text = GameLocalization.Localize(item.GetDescriptionKey());

            var descriptionRt = _instance._descriptionText.GetComponent<RectTransform>();

            // Each branch starts with two blank lines, then adds one line per nonzero stat; the
            // last stat line gets no trailing newline.
            if (item is Consumables)
            {
                StringBuilder effectText = new StringBuilder();

                effectText.AppendLine();
                effectText.AppendLine();

                var cons = item as Consumables;
                if (cons.Thirst != 0)
                {
                    effectText.AppendFormat(ParamFormat, GameLocalization.Localize("thirst_key"), cons.Thirst);
                    effectText.AppendLine();
                }
                if (cons.Hunger != 0)
                {
                    effectText.AppendFormat(ParamFormat, GameLocalization.Localize("hunger_key"), cons.Hunger);
                    effectText.AppendLine();
                }
                if (cons.Health != 0)
                {
                    effectText.AppendFormat(ParamFormat, GameLocalization.Localize("health_key"), cons.Health);
                }

                _instance._descriptionText.text += effectText;
            }
            else if (item is ArmorDef)
            {
                StringBuilder effectText = new StringBuilder();

                effectText.AppendLine();
                effectText.AppendLine();

                var armor = item as ArmorDef;
                if (armor.MoveSpeed != 0)
                {
                    effectText.AppendFormat(ParamFormat, GameLocalization.Localize("move_speed_key"), armor.MoveSpeed);
                    effectText.AppendLine();
                }
                if (armor.Armor != 0)
                {
                    effectText.AppendFormat(ParamFormat, GameLocalization.Localize("armor_key"), armor.Armor);
                }

                _instance._descriptionText.text += effectText;
            }
            else if (item is ToolsGameItem)
            {
                StringBuilder effectText = new StringBuilder();

                effectText.AppendLine();
                effectText.AppendLine();

                var damage = item as ToolsGameItem;
                if (damage.Damage != 0)
                {
                    effectText.AppendFormat(ParamFormat, GameLocalization.Localize("damage_key"), damage.Damage);
                    effectText.AppendLine();
                }
                if (damage.Ats != 0)
                {
                    // Ats is shown as its reciprocal to one decimal, only when nonzero; for
                    // example, Ats 0.5 shows "2.0".
                    effectText.AppendFormat(ParamFormat, GameLocalization.Localize("ats_key"), (1 / damage.Ats).ToString("F1"));
                }

                _instance._descriptionText.text += effectText;
            }

            // Rebuilds the mesh so bounds include the appended stat lines before the height is
            // read.
            _instance._descriptionText.ForceMeshUpdate();

            float descrOff = Mathf.Abs(descriptionRt.offsetMin.y) + Mathf.Abs(descriptionRt.offsetMax.y);
            // Height is the description's vertical insets plus its full text height plus one more
            // rect height; GetComponentInParent checks the title's own GameObject first, so that
            // rect is the title's own RectTransform.
            float newY = descrOff + _instance._descriptionText.bounds.extents.y * 2 + titleRt.GetComponentInParent<RectTransform>().rect.height;
            Vector2 newSizeDelta = new Vector2(
                newX,
                newY);
            _instance.transform.gameObject.GetComponent<RectTransform>().sizeDelta = newSizeDelta;

            // Top is the default; if the hint's height plus the gap would pass the screen top, it
            // goes beside the point instead, toward the wider side: a point in the right half
            // gives Left. For example, with y 800, height 300 and gap 108 on a 1080 screen, 1208 >
            // 1080 picks a side.
            ShowVariant showVariant = ShowVariant.Top;
            if (position.y + newSizeDelta.y + SizeDeltaPosY > Screen.height)
            {
                showVariant = position.x > Screen.width / 2f ? ShowVariant.Left : ShowVariant.Right;
            }

            switch (showVariant)
            {
                case ShowVariant.Left: //Экран по оси Х проходит, то смещаем показ хинта в лево
                    // Centre moves half the width plus the gap left, and y is set so the hint's
                    // top edge meets the screen top.
                    position.x = position.x - newSizeDelta.x / 2 - SizeDeltaPosX;
                    position.y = Screen.height - newSizeDelta.y / 2;
                    break;
                case ShowVariant.Right:
                    position.x = position.x + newSizeDelta.x / 2 + SizeDeltaPosX;
                    position.y = Screen.height - newSizeDelta.y / 2;
                    break;
                case ShowVariant.Top:
                    // Centre is raised half the height plus the gap, then x is clamped so neither
                    // edge leaves the screen.
                    position.y = position.y + newSizeDelta.y / 2 + SizeDeltaPosY;

                    if (position.x - newSizeDelta.x / 2 < 0)
                    {
                        // This reduces to half the width, which puts the left edge at zero.
                        position.x = position.x + newSizeDelta.x / 2 - position.x;
                    }
                    //лежит по Х
                    else if (position.x + newSizeDelta.x / 2 > Screen.width)
                    {
                        // Shifts left by the overflow; for example, width 400 at x 1800 on a 1920
                        // screen overflows by 80, giving x 1720.
                        position.x = position.x - (position.x + newSizeDelta.x / 2 - Screen.width);
                    }
                    break;
            }

            _instance.transform.position = position;
            if (wasNew)
            {
                // On the recursive call _instance is already set, so wasNew stays false and the
                // recursion stops after one level.
                ShowFor(item, savedPos, backgroundAlpha);
            }
        }

        // hideing
        public static void Hide()
        {
            // The static _instance is not cleared here; the null check in ShowFor detects the
            // destroyed object.
            SingletonMonoBehaviour<SimpleUI>.Instance.Destroy<HintView>();
        }

        /// <summary>
        /// Minimum hint width, editable in the inspector, so short titles still get a usable width.
        /// </summary>
        [SerializeField]
        private float _minSizeX = 315;
    }   
}
