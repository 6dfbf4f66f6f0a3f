// Stand-in for the Unity engine: UnityEngine.SerializeField.
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }
}
