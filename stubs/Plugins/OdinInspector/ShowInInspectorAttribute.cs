// Stand-in for Odin Inspector: the namespace Sirenix.OdinInspector, which src/ only imports; this attribute gives it a member.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ShowInInspectorAttribute : Attribute
    {
    }
}
