using System;
using UnityEngine;

namespace Core
{
    // Marks a text field that holds an aspect's name (Core.Items.AspectID); the editor offers the names.
    [AttributeUsage(AttributeTargets.Field)]
    public class AspectAttribute : PropertyAttribute
    {
    }
}
