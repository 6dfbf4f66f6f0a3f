// Stand-in for the Unity engine: UnityEngine.ContextMenu (an editor menu entry; nothing shows it here, a test may choose it by its name).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;

        /// <summary>
        /// Only the item name is taken here; Unity also has constructors with a validate flag and a
        /// priority.
        /// </summary>
        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }
    }
}
