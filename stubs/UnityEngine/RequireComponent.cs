// Stand-in for the Unity engine: UnityEngine.RequireComponent (AddComponent adds the required components first).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
            Types = new[] { requiredComponent };
        }

        internal Type[] Types { get; }
    }
}
