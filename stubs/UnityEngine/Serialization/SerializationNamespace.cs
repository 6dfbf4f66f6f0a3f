// Stand-in for the Unity engine: the UnityEngine.Serialization namespace (nothing from it is used; the type lets `using` compile).
namespace UnityEngine.Serialization
{
    internal static class SerializationNamespace
    {
    }
}
