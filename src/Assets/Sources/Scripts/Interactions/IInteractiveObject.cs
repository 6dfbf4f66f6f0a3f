using UnityEngine;

namespace Core.Interactions
{
    public interface IInteractiveObject
    {
        void Run(GameObject interactor);

        void SetSelected(bool isSelected);

        bool CanInteract(InteractionType interactionType);
    }
}
