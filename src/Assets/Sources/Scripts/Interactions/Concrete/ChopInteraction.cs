using Core.Environments;
using UnityEngine;

namespace Core.Interactions.Concrete
{
    // A tree the player chops: the strokes of a melee weapon extract from it only while it is being chopped, each
    // a chop of its island object.
    public class ChopInteraction : AbstractInteraction, IExtractable
    {
        private bool _isChopping;

        protected override void OnEnable()
        {
            _interactionType = InteractionType.Default;

            base.OnEnable();
        }

        public override void Run(GameObject interactor)
        {
            _isChopping = true;
        }

        public override void SetSelected(bool isSelected)
        {
            base.SetSelected(isSelected);

            if (!isSelected)
            {
                _isChopping = false;
            }
        }

        public void Extract()
        {
            GetComponent<InteractableIslandObject>().Chop();
        }

        public bool IsChopping()
        {
            return _isChopping;
        }
    }
}
