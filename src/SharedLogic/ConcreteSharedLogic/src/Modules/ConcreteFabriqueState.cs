/*
 * One fabrique's MessagePack-serialized state: its FabriqueState under key 0 and FactoryId under
 * key 1.
 */
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class ConcreteFabriqueState
    {
        [Key(0)]
        public FabriqueState StateOfFabrique;
        [Key(1)]
        public string FactoryId;
    }
}
