using UnityEngine;

namespace GameItems
{
    public abstract class InteractableBase : MonoBehaviour, IInteractable
    {
        public abstract GameObject icon { get; set; }
        public abstract string path { get; }
        public abstract bool canInteract { get; }
        public abstract float interactTime { get; }
        public abstract void Use();
    }
}
