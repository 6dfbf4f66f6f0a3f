/*
 * An event with no fields; PlayerStatsModule pushes it when thirst first reaches zero.
 */
namespace ConcreteSharedLogic.Modules
{
    public struct PlayerStatsDehydratedEvent
    {
    }
}
