/*
 * A destroy-type interaction. Run finds the furniture unit under this object, even an inactive
 * one, and removes it only if the unit allows removal. With no unit or a refusal, nothing happens.
 */
using Core.Building;
using UnityEngine;

namespace Core.Interactions.Concrete
{
    public class FurnRemoveInteraction : AbstractInteraction
    {
        protected override void OnEnable()
        {
            _interactionType = InteractionType.Destroy;

            base.OnEnable();
        }

        public override void Run(GameObject interactor)
        {
            var furnUnit = GetComponentInChildren<FurnUnit>(true);
            if (furnUnit != null && furnUnit.CanRemove())
            {
                furnUnit.Remove();
            }
        }
    }
}
