// Stand-in for VoxelBusters Native Plugins: the namespace VoxelBusters.NativePlugins, which src/ only imports; this empty type gives it a member.
namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
    }
}
