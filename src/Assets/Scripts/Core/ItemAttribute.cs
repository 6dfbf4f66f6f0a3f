using System;
using UnityEngine;

namespace Core
{
    // Marks a text field that holds the id of one of the game's definitions; the editor offers the ids.
    [AttributeUsage(AttributeTargets.Field)]
    public class ItemAttribute : PropertyAttribute
    {
    }
}
