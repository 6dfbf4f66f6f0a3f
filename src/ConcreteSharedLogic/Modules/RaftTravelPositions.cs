/*
 * MessagePack-serialized trip state: the departure and destination island ids, a travelling flag,
 * and the trip's start and end timestamps.
 */
using MessagePack;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class RaftTravelPositions
    {
        [Key(0)]
        public string From;
        [Key(1)]
        public string To;
        [Key(2)]
        public bool IsTravel;
        [Key(3)]
        public long StartTravelTime;
        [Key(4)]
        public long EndTravelTime;
    }
}
