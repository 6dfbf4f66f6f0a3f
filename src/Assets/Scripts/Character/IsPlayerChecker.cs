/*
 * Extension telling whether a component's root object carries the tag in PlayerTag.
 */
using UnityEngine;


namespace Core.Character
{
    public static class IsPlayerChecker
    {
        public static string PlayerTag = "Player";

        public static bool IsPlayerComponent(this Component comp)
        {
            return comp.transform.root.CompareTag(PlayerTag);
        }
    }
}
