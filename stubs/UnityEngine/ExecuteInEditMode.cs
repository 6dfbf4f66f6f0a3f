// Stand-in for the Unity engine: UnityEngine.ExecuteInEditMode.
using System;

namespace UnityEngine
{
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
