/*
 * Fills one recipe row. The input side gets the first requirement's icon and amount, and the
 * output side gets the product's icon, output count and localized name; ReciepesView calls Setup
 * once for each row it instantiates.
 */
using System.Linq;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Items;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.Recipies
{
    public class OneReciepeView : MonoBehaviour
    {
        [SerializeField] private Image _fromImage;
        [SerializeField] private Text _fromCount;
        [SerializeField] private Image _toImage;
        [SerializeField] private Text _toCount;
        [SerializeField] private Text _resultName;

        public void Setup(FabriqueReciepes reciepe)
        {
            // Only the first requirement is shown, and First throws InvalidOperationException when
            // Requirements is empty.
            var from = reciepe.Requirements.First();
            _fromImage.sprite = Definitions.Get<GameItem>(from.Key).LoadIcon();
            _fromCount.text = IntToStringCacher.GetString(from.Value);

            var to = Definitions.Get<GameItem>(reciepe.ProductId);
            _toImage.sprite = to.LoadIcon();
            _toCount.text = IntToStringCacher.GetString(reciepe.Count);
            _resultName.text = GameLocalization.Localize(to.GetNameKey());
        }
    }
}
