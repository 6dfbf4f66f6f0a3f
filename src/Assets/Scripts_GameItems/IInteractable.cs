using UnityEngine;

namespace GameItems
{
    /// <summary>
    /// A world object the player uses by holding the use button over its icon for its interact time.
    /// </summary>
    public interface IInteractable
    {
        GameObject icon { get; set; }
        Renderer render { get; }
        string path { get; }
        bool canInteract { get; }
        float interactTime { get; }
        void Use();
        void TutorialUse();
        void SpawnIcon();
        void DespawnIcon();
    }
}
