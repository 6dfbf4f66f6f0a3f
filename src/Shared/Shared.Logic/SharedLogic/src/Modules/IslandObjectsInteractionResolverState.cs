/*
 * Empty MessagePack-serializable state object for the interaction resolver module.
 */
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class IslandObjectsInteractionResolverState
    {
    }
}
