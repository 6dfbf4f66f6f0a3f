/*
 * MessagePack state holding LastTradeIdHashName, LastTradeId and an int-to-int Rewards dictionary,
 * with keys fixing their serialized order.
 */
using MessagePack;
using System.Collections.Generic;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class TradeIslandModuleState
    {
        [Key(0)]
        public int LastTradeIdHashName;
        [Key(1)]
        public int LastTradeId;
        [Key(2)]
        public Dictionary<int, int> Rewards;
    }
}
