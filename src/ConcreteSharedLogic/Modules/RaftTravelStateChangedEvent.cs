/*
 * Event pushed by RaftTravelModule with true when a trip starts and false when it ends.
 */
namespace ConcreteSharedLogic.Modules
{
    public struct RaftTravelStateChangedEvent
    {
        public RaftTravelStateChangedEvent(bool isTravel)
        {
            IsTravel = isTravel;
        }

        public bool IsTravel { get; private set; }
    }
}
