// Stand-in for the namespace `Unity` (of Unity's packages), which src/ only imports; this empty type gives it a member.
namespace Unity
{
    public static class UnityNamespace
    {
    }
}
