// Stand-in for the Unity engine: UnityEngine.ContextMenu (an editor menu entry; nothing shows it here).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}
