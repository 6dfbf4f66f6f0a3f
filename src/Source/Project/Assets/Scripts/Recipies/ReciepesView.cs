/*
 * Shows the recipe list for one factory inside a modal panel. On the first show, Init wires both
 * close buttons, groups every FabriqueReciepes definition by FactoryID and records the
 * background's starting size and position. Each ShowWithFabriques call then clears the old rows,
 * restores that baseline, instantiates one OneReciepeView per recipe and grows the background for
 * at most the first four rows. Finally it asks SimpleUI to show the panel.
 */
using System.Collections.Generic;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Items;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.Recipies
{
    public class ReciepesView : MonoBehaviour
    {
        [SerializeField] private Button _modalBlocker;
        [SerializeField] private Button _closeButton;
        [SerializeField] private OneReciepeView _reciepeView;
        [SerializeField] private RectTransform _backgroundRectTransform;
        [SerializeField] private Transform _contentParent;

        private Dictionary<string, List<FabriqueReciepes>> _reciepesByFabrique;
        private Vector2 _startPos;
        private Vector2 _startSize;
        private bool _inited;
        /// <summary>
        /// Number of rows that enlarge the background; later rows are added without growing it.
        /// </summary>
        private int _expandBackgroundCounter = 4;

        /// <summary>
        /// Runs lazily on the first show only, so the close listeners are added once and the
        /// definitions are grouped once.
        /// </summary>
        private void Init()
        {
            _modalBlocker.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            } );
            _closeButton.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });

            var all = Definitions.GetAll<FabriqueReciepes>();
            _reciepesByFabrique = new Dictionary<string, List<FabriqueReciepes>>();
            foreach (var fabriqueReciepes in all)
            {
                if (!_reciepesByFabrique.ContainsKey(fabriqueReciepes.FactoryID))
                {
                    _reciepesByFabrique.Add(fabriqueReciepes.FactoryID, new List<FabriqueReciepes>());
                }
                _reciepesByFabrique[fabriqueReciepes.FactoryID].Add(fabriqueReciepes);
            }

            // The baseline is captured once so each show can reset to it before growing; otherwise
            // growth would pile up across shows.
            _startSize = _backgroundRectTransform.sizeDelta;
            _startPos = _backgroundRectTransform.anchoredPosition;

            _inited = true;
        }

        public void ShowWithFabriques(string fabriqueId)
        {
            if (!_inited)
            {
                Init();
            }
            
            for (int i = _contentParent.childCount - 1; i >= 0; i--)
            {
                Destroy(_contentParent.GetChild(i).gameObject);
            }

            // Throws KeyNotFoundException when the factory has no recipe definitions.
            var list = _reciepesByFabrique[fabriqueId];
            float scale = GetComponentInParent<Canvas>().scaleFactor;
            // This is the cell height in screen units. Dividing by the canvas scale factor below
            // turns it back into canvas units for sizeDelta.
            float cellscaledSize = _contentParent.GetComponent<GridLayoutGroup>().cellSize.y * _contentParent.transform.lossyScale.y;
            
            _backgroundRectTransform.sizeDelta = _startSize;
            _backgroundRectTransform.anchoredPosition = _startPos;
            int counter = 0;
            foreach (var fabriqueReciepes in list)
            {
                var one = Instantiate(_reciepeView, _contentParent, false);
                // Example: a cell height of 100, lossy scale 1 and canvas scale 2 give 50 per row.
                // Six recipes then grow the height by 4 × 50 = 200 and move the panel down by 4 ×
                // 12.5 = 50.
                if (counter < _expandBackgroundCounter)
                {
                    _backgroundRectTransform.sizeDelta += new Vector2(0, cellscaledSize / scale);
                    _backgroundRectTransform.anchoredPosition -= new Vector2(0, cellscaledSize/4 / scale);
                    counter++;
                }
                one.Setup(fabriqueReciepes);
            }
            
            SingletonMonoBehaviour<SimpleUI>.Instance.Show<ReciepesView>();
        }
    }
}
