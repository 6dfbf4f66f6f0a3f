/*
 * Builds the requirement slots of the island trade each time the component is enabled, and
 * refreshes their counters every frame. OnEnable destroys the previous clones but keeps the
 * sample. Then, only if TradeIslandModule reports an active trade, it clones one
 * TradeElementWithCount per GetInfo entry. Update matches slots to entries by enumeration order
 * and colours counters and icons by whether Added has reached Needed.
 */
using System.Collections.Generic;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
// ReSharper disable SpecifyACultureInStringConversionExplicitly

namespace SimpleUI.Inventory.Trading
{
    public class TradeRequrrementsController : MonoBehaviour
    {
        [SerializeField] private TradeElementWithCount _tradeElementWithCountSample;

        private TradeIslandModule _tradeIslandModule;
        private Dictionary<int, TradeIteInfo> _info;
        private List<TradeElementWithCount> _elements = new List<TradeElementWithCount>();

        private void OnEnable()
        {
            // Old clones are removed on every enable, so the slots reflect the trade as it was
            // when the panel opened.
            DestroyAllChildrenExcpet(_tradeElementWithCountSample.transform);
            _elements.Clear();
            _tradeIslandModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<TradeIslandModule>();

            if (_tradeIslandModule.IsActive())
            {
                _info = _tradeIslandModule.GetInfo();

                foreach (var a in _info)
                {
                    var elem =
                        Instantiate(_tradeElementWithCountSample, transform).GetComponent<TradeElementWithCount>();
                    elem.gameObject.SetActive(true);
                    elem.SetItem(Definitions.Get<GameItem>(Definitions.ItemsHashMap[a.Key]));
                    _elements.Add(elem);
                }
            }
        }

        private void Update()
        {
            // Slot a pairs with the a-th entry of GetInfo, so the entries must keep the count and
            // order seen in OnEnable.
            if (!_tradeIslandModule.IsActive())
                return;

            var a = 0;
            foreach (var info in _tradeIslandModule.GetInfo())
            {
                var countColorPrefix = "<color=#FF0000>";
                var bgColor = _elements[a].Icon.color;
                bgColor.a = 0.35f;
                // Example: Added 2, Needed 4 shows a red 2 followed by "/4" and a 0.35-alpha icon;
                // at Added 4 the count turns white and the alpha becomes 1.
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

            // Destroys the first entry each pass and drops it, stopping after 200. Destroy takes
            // effect at the end of the frame, so the new clones made in OnEnable sit beside the
            // dying ones for that frame.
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
