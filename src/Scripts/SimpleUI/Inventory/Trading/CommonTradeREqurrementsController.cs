/*
 * Builds and refreshes the requirement slots of one item trade. Setup clones the sample slot once
 * per entry of ItemsTradeModule.GetInfo, then SetupElementsLayout spreads the clones over one or
 * two generated HorizontalLayoutGroup rows, with padding that centres each row. Update rewrites
 * every slot's counter and icon alpha each frame from the same info, matching slots to entries by
 * enumeration order. OnDisable destroys the clones and rows and resets _tradeId to -1, which also
 * stops Update.
 */
using System.Collections.Generic;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace SimpleUI.Inventory.Trading
{
    public class CommonTradeREqurrementsController : MonoBehaviour
    {
        [SerializeField]
        private CommonTradeElementWithCount _tradeElementWithCountSample;

        private ItemsTradeModule _tradeModule;
        private Dictionary<int, TradeIteInfo> _info;
        private VerticalLayoutGroup _root;
        private List<CommonTradeElementWithCount> _elements = new List<CommonTradeElementWithCount>();
        private List<HorizontalLayoutGroup> _horizontalLayoutGroups = new List<HorizontalLayoutGroup>();
        private RectTransform _rect;
        private const int _elementsSpacing = 20;
        private float _sizeDelta;
        private float _elementSize;
        private int _tradeId = -1;

        private void Awake()
        {
            _root = GetComponent<VerticalLayoutGroup>();
            _rect = GetComponent<RectTransform>();
            // Widths are read once here, so row padding uses the container and sample sizes as
            // they were at Awake.
            _sizeDelta =_rect.sizeDelta.x;
            _elementSize = _tradeElementWithCountSample.GetComponent<RectTransform>().sizeDelta.x;
           
        }

        private void OnDisable()
        {
            DestroyAllChildrenExcpet(_tradeElementWithCountSample.transform);
            _elements.Clear();
            _tradeId = -1;
            _horizontalLayoutGroups.Clear();
        }

        private HorizontalLayoutGroup GenerateNewHorizontalLayout()
        {
            var go = new GameObject("HorizontalLayoutGroup");
            var trans = go.AddComponent<RectTransform>();

            var h = go.AddComponent<HorizontalLayoutGroup>();
        
            // The row does not resize its children, so the padding maths based on the sample width
            // holds for every slot.
            h.childControlHeight = false;
            h.childControlWidth = false;
            h.childForceExpandHeight = true;
            h.childForceExpandWidth = true;
            h.transform.SetParent(transform);
            // SetParent keeps world space by default, which can alter the new row's scale under a
            // scaled canvas, so the scale is reset to one.
            trans.localScale = Vector3.one;
            h.childAlignment = TextAnchor.MiddleCenter;
            h.spacing = _elementsSpacing;

            return h;
        }

        private int GetRowsCount(int elementsCount)
        {
            // Up to three slots fit in one row; four or more use two.
            return elementsCount > 3 ? 2 : 1;
        }

        private void SetElementGroup(CommonTradeElementWithCount element, int groupIndex)
        {
            var elementTransform = element.transform;
            var prev = _horizontalLayoutGroups[groupIndex];
            elementTransform.SetParent(prev.transform);

        }

        private void UpdateHorizontalGroup(HorizontalLayoutGroup group)
        {
            // An empty row is deactivated so the vertical layout skips it.
            var hasChildren = group.transform.childCount != 0;

            group.gameObject.SetActive(hasChildren);

            if (hasChildren)
            {
                SetGroupPadding(group);
            }
        }

        private void SetGroupPadding(HorizontalLayoutGroup group)
        {
            var childCount = group.transform.childCount;
            var need = childCount - 1;
            // Example: container width 600, slot width 100, three slots: needed 3*100 + 2*20 =
            // 340, so each side gets (600-340)/2 = 130, truncated to int.
            float needSize = _elementSize * childCount + _elementsSpacing * need;
            float padding = (_sizeDelta - needSize)/2;
            group.padding.left = (int)padding;
            group.padding.right = (int)padding;
        }

        public void SetupElementsLayout()
        {
            var elementsCount = _elements.Count;

            var rowsCount = GetRowsCount(elementsCount);
            // Rows are created only when missing and are reused afterwards; OnDisable is what
            // discards them.
            while (_horizontalLayoutGroups.Count < rowsCount)
            {
                _horizontalLayoutGroups.Add(GenerateNewHorizontalLayout());
            }

            if (rowsCount > 1)
            {
                // The first row takes the larger half: 5 slots give changeIndex 5-5/2 = 3, so rows
                // of 3 and 2; 4 slots give 2 and 2.
                var changeIndex = elementsCount - elementsCount / rowsCount;
                var groupIndex = 0;
                for (var i = 0; i != _elements.Count; i++)
                {
                    if (i == changeIndex)
                        groupIndex += 1;
                    SetElementGroup(_elements[i], groupIndex);
                }
            }
            else
            {
                foreach (var element in _elements)
                {
                    SetElementGroup(element, 0);
                }
            }
            
            foreach (var group in _horizontalLayoutGroups)
            {
                UpdateHorizontalGroup(group);
            }
        }

        public void Setup(int tradeId)
        {
            _tradeId = tradeId;
            _tradeModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ItemsTradeModule>();
            // Called before GetInfo, so the slots are built from the trade's info as it stands
            // after this step.
            _tradeModule.AutoAddItemsFromMailStorage(tradeId);
            _info = _tradeModule.GetInfo(tradeId);

            // _elements is emptied only in OnDisable, so slots from this call are appended to any
            // already present.
            foreach (var a in _info)
            {
                var elem =
                    Instantiate(_tradeElementWithCountSample, transform).GetComponent<CommonTradeElementWithCount>();
                elem.gameObject.SetActive(true);
                elem.Setup(Definitions.Get<GameItem>(Definitions.ItemsHashMap[a.Key]),_tradeId);
                _elements.Add(elem);
            }

            SetupElementsLayout();
        }

        private void Update()
        {
            if(_tradeId == -1 || !_tradeModule.Exist(_tradeId))
                return;
        
            var a = 0;
            // Slot a pairs with the a-th entry, so the info must keep the count and order it had
            // when Setup created the slots.
            foreach (var info in _tradeModule.GetInfo(_tradeId))
            {
                var countColorPrefix = "<color=#FF0000>";
                var bgColor = _elements[a].Icon.color;
                bgColor.a = 0.35f;
                // Example: Added 3, Needed 5 gives "<color=#FF0000>3<color=#E2DBC8>/5" with the
                // icon at 0.35 alpha; once Added reaches 5 the number turns white and the alpha
                // becomes 1.
                if (info.Value.Added >=
                    info.Value.Needed)
                {
                    countColorPrefix = "<color=#FFFFFF>";
                    bgColor.a = 1;
                }

                _elements[a].Icon.color = bgColor;
                _elements[a++].Counter.text =
                    $"{countColorPrefix}{info.Value.Added}<color=#E2DBC8>/{info.Value.Needed}";
            }
        }

        public void DestroyAllChildrenExcpet(Transform excpet)
        {
            var destroyingElements = new List<GameObject>();

            for (var i = 0; i < transform.childCount; i++)
            {
                var t = transform.GetChild(i).gameObject;
                if (t.gameObject != excpet.gameObject)
                    destroyingElements.Add(t);
            }

            // Each pass destroys the first entry and drops it from the list, and the counter caps
            // one call at 200 children. Destroy takes effect at the end of the frame, so these
            // children still count in childCount until then.
            for (var i = 0; destroyingElements.Count > 0; i++)
            {
                if (i >= 200)
                    break;
                var t = destroyingElements[0];
                Destroy(t);
                if (destroyingElements[0] == t)
                    destroyingElements.RemoveAt(0);
            }
        }

        public void Colorise(IGameItemReciever sender)
        {
            // Highlights only the slots that would accept the dragged sender; DeselectAll resets
            // every slot.
            foreach (var i in _elements)
            {
                if(i.CanRecieve(sender))
                    i.Colorise(Color.green);
            }
        }

        public void DeselectAll()
        {
            foreach (var i in _elements)
            {
                i.UnColorise();
            }
        }
    }
}
