// Stand-in for DevToDev: the namespace `devtodev`, which src/ only imports; this empty type gives it a member.
namespace devtodev
{
    public static class DevToDevNamespace
    {
    }
}
