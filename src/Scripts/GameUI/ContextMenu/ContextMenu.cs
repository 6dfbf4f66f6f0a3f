using UnityEngine;

namespace GameItems
{
    /// <summary>
    /// The menu that opens beside the item slot the player taps, for that item.
    /// </summary>
    public class ContextMenu : MonoBehaviour
    {
        public static ContextMenu Instance;

        [SerializeField] private GameObject panel;

        private void Awake()
        {
            Instance = this;
        }

        public void SetActive(Transform slot, ItemTypes itemType, int itemId)
        {
            panel.transform.position = slot.position;
            panel.SetActive(true);
        }

        public void DisableAndClear()
        {
            panel.SetActive(false);
        }
    }
}
