using UnityEngine;

namespace GameItems
{
    /// <summary>
    /// A world object the player uses: while the player is near, its icon (the resource its path names) shows over it.
    /// </summary>
    public abstract class InteractableBase : MonoBehaviour, IInteractable
    {
        private const float ICON_HEIGHT = 1f;

        public abstract GameObject icon { get; set; }
        public abstract string path { get; }
        public abstract bool canInteract { get; }
        public abstract float interactTime { get; }
        public abstract void Use();

        public Renderer render { get; private set; }

        /// <summary>
        /// Used in the tutorial: as Use, and the tutorial learns the player picked it up.
        /// </summary>
        public void TutorialUse()
        {
            Use();
            GameEvents.EventManager.Instance.TutorialPickup();
        }

        public void SpawnIcon()
        {
            if (icon != null)
            {
                return;
            }
            icon = (GameObject)Instantiate(Resources.Load(path), transform.position + Vector3.up * ICON_HEIGHT, Quaternion.identity);
            icon.transform.SetParent(transform);
            render = icon.GetComponent<Renderer>();
        }

        public void DespawnIcon()
        {
            if (icon == null)
            {
                return;
            }
            Destroy(icon);
            icon = null;
            render = null;
        }
    }
}
