// Stand-in for VacuumShaders Mesh Materializer: the namespace VacuumShaders.MeshMaterializer, which src/ only imports; this empty type gives it a member.
namespace VacuumShaders.MeshMaterializer
{
    public static class MeshMaterializerNamespace
    {
    }
}
