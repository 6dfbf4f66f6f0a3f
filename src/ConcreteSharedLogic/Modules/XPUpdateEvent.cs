/*
 * An event with no fields; handlers react to its type alone.
 */
namespace ConcreteSharedLogic.Modules
{
    public struct XPUpdateEvent
    {
    }
}
