/*
 * Pairs a seed with an array of island objects, without serialization attributes.
 */
namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class SphereInfo
    {
        public int Seed;
        public IslandObject[] IslandObjects;
    }
}
