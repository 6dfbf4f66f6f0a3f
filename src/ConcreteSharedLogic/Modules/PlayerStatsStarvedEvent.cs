/*
 * An empty value type with no fields, so every instance is identical.
 */
namespace ConcreteSharedLogic.Modules
{
    public struct PlayerStatsStarvedEvent
    {
    }
}
