/*
 * An event with no fields, so only its type carries meaning to whoever handles it.
 */
namespace ConcreteSharedLogic.Modules
{
    public struct FabriqueStateChangeEvent
    {
    }
}
