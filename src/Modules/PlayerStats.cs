/*
 * Serializes the player's hunger, thirst, health and name with MessagePack under keys 0 to 3.
 */
using MessagePack;
using SharedLogic;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class PlayerStats
    {
        [Key(0)]
        public SafeFloat Hunger;
        [Key(1)]
        public SafeFloat Thirst;
        [Key(2)]
        public SafeFloat Health;
        [Key(3)]
        public string Name;
    }
}
