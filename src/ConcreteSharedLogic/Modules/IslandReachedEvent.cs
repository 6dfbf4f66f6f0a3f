/*
 * Event carrying the id of the island reached; RaftTravelModule pushes it with its destination on
 * arrival.
 */
namespace ConcreteSharedLogic.Modules
{
    public struct IslandReachedEvent
    {
        public IslandReachedEvent(string islandName)
        {
            IslandName = islandName;
        }

        public string IslandName { get; private set; }
    }
}
