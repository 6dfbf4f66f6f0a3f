/*
 * An event with no fields; PlayerStatsModule pushes it when the health value actually changes.
 */
namespace ConcreteSharedLogic.Modules
{
    public struct PlayerStatsHealthChangedEvent
    {
    }
}
